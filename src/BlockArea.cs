/*
 * While enabled, makes every Button whose position lies inside this rect's world bounds
 * non-interactable. It restores them on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlockArea : MonoBehaviour {

    List<Button> buttons = new List<Button>();

	void OnEnable () {
        RectTransform t = GetComponent<RectTransform>();

        Vector3[] corners = new Vector3[4];

        // Negative-infinite extents make the first Encapsulate start the bounds exactly at a
        // corner.
        Bounds r = new Bounds (Vector3.zero, Vector3.one * float.NegativeInfinity);
        t.GetWorldCorners (corners);
        r.Encapsulate (corners[0]);
        r.Encapsulate (corners[1]);
        r.Encapsulate (corners[2]);
        r.Encapsulate (corners[3]);
        buttons.Clear ();
        Button[] buts = GameObject.FindObjectsOfType<Button>();
        foreach(Button b in buts){
            // A button's transform position, not its rect, is tested. Only buttons that were
            // interactable are recorded, so ones already disabled stay disabled afterwards.
            if(r.Contains(b.transform.position) && b.interactable){
                buttons.Add(b);
                b.interactable = false;
            }
        }
	}

    private void OnDisable() {
        foreach (Button b in buttons) {
            b.interactable = true;
        }
    }
}
