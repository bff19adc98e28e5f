/*
 * Shows a damage number and one hit-type marker. Code 1 marks critical, 2 miss, 3 fatal, and 4 and
 * 5 mark super and under effectiveness. start hides everything and stops each object's sound
 * before a new hit is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleDamage : MonoBehaviour {

	public Text text;

	public GameObject miss;
	public GameObject critical;
	public GameObject fatal;
	public GameObject superEffective;
	public GameObject underEffective;

	public void damage(int d, int t) {
		text.text = d.ToString ();
		// The number stays hidden for codes 2 and 3 and for damage of 0 or less.
		text.gameObject.SetActive (t != 2 && 
		                          t != 3 && 
		                          d > 0);
	}

	public void show(int t) {
		// Each marker is set from the code, so at most one is active and unknown codes hide all of
		// them.
		fatal.SetActive(t == 3);
		miss.SetActive(t == 2);
		critical.SetActive(t == 1);
		superEffective.SetActive (t == 4);
		underEffective.SetActive (t == 5);
	}

	public void start() {
		fatal.SetActive(false);
		miss.SetActive(false);
		critical.SetActive(false);
		text.gameObject.SetActive (false);

		superEffective.gameObject.SetActive (false);
		underEffective.gameObject.SetActive (false);

		text.GetComponent<PlaySound> ().stop ();
		fatal.GetComponent<PlaySound> ().stop ();
		miss.GetComponent<PlaySound> ().stop ();
		critical.GetComponent<PlaySound> ().stop ();
		superEffective.GetComponent<PlaySound> ().stop ();
		underEffective.GetComponent<PlaySound> ().stop ();
	}
}
