/*
 * Toggles every direct child when this rect's sizeDelta width crosses minWidth.
 */
using UnityEngine;

public class AutoHideChilds : MonoBehaviour {

    public float minWidth;

    bool lastHide = false;

	void Start () {
        
	}

    void Update() {
        RectTransform rt = GetComponent<RectTransform>();
        bool hide = rt.sizeDelta.x < minWidth;
        // Children are switched only on a change. lastHide starts false, so nothing is touched
        // while the width stays at or above minWidth.
        if(lastHide != hide) {
            for(int i = 0; i < rt.childCount; i++) {
                rt.GetChild(i).gameObject.SetActive(!hide);
            }
            lastHide = hide;
        }
    }
}
