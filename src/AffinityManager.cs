/*
 * Shows the affinity selection screen while the player's affinity is Neutral. get stores the
 * callback first, so that set can write the chosen element to Player and pass it on. Otherwise get
 * calls back at once.
 */
using System;
using UnityEngine;

//If player has no affinity show the affinity selection screen.
public class AffinityManager : MonoBehaviour {

	public static AffinityManager instance;
	public GameObject screen;

	private Action<Element> action;

	void Awake() {
		instance = this;
	}

	public void show() {
		screen.SetActive(true);
	}

	public void hide() {
		screen.SetActive(false);
	}

	public void set(Element e) {
		hide();
		Player.instance.affinity = e;
       if(action != null) {
            action(Player.instance.affinity);
        }
	}

	public void get(Action<Element> action) {
		this.action = action;
		if(Player.instance.affinity == Element.Neutral) {
			show();
		} else {
			if(action != null) {
				action(Player.instance.affinity);
			}
		}
	}
}
