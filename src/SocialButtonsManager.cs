/*
 * Switches between a button bar and menu panels: opening a panel hides the bar, and the bar comes
 * back once no panel is active.
 */
using UnityEngine;
public class SocialButtonsManager : MonoBehaviour {

    public GameObject buttons;
    public GameObject[] menus;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(!buttons.activeSelf) {
            bool active = false;
            // This runs every frame, so a panel closed by any means, not only through hide(),
            // still brings the bar back.
            foreach (GameObject g in menus) { active |= g.activeSelf; }
            if (!active) {
                buttons.SetActive(true);
            }
        }
   }
    void OnEnable() {
        foreach (GameObject g in menus) { g.SetActive(false); }
        buttons.SetActive(true);
    }
    public void show(int i) {
        menus[i].SetActive(true);
        buttons.SetActive(false);
    }
    public void hide(int i) {
        menus[i].SetActive(false);
        buttons.SetActive(true);
    }
}
