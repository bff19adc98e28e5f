/*
 * Plays effect objects picked by name from the effects array. get builds a name-to-object
 * dictionary on first use. Play restarts an effect on its "Start" state for the level and
 * remembers it. end sets the Animator "End" flag on a named effect or on the last one played, and
 * start resets all effects.
 */
using System.Collections.Generic;
using UnityEngine;



public class BattleEffect : MonoBehaviour {

	public GameObject[] effects;

	private Dictionary<string, GameObject> hash;

	private GameObject actual;

	public void Play(string n, int level) {
		GameObject o = get(n);
		if (o != null) {
			actual = o;
			// Turning the object off and on restarts it even if it was already active.
			actual.SetActive(false);
			actual.SetActive(true);
			if (actual.GetComponent<Animator>() != null) {
				actual.GetComponent<Animator>().SetBool("End", false);
				print("Start" + level );
				actual.GetComponent<Animator>().Play("Start" + level);
			}
			// Moves the effect to the end of its sibling order.
			actual.transform.SetSiblingIndex(transform.childCount);
		}
	}

	private GameObject get(string n) {
		if (hash == null) {
			hash = new Dictionary<string, GameObject>();
			foreach(GameObject g in effects) {
				// Built once: two effects with the same name keep the later one, and later changes
				// to effects aren't seen.
				hash[g.name] = g;
			}
		}
		if (hash.ContainsKey(n)) return hash[n];
		return null;
	}

	public void end(string n) {
		GameObject o = get(n);
		if (o != null)  {
			if (o.GetComponent<Animator>() != null) {
				o.GetComponent<Animator>().SetBool("End", true);
			}
		}
	}

	public void end() {
		if (actual != null)  {
			if (actual.GetComponent<Animator>() != null) {
				actual.GetComponent<Animator>().SetBool("End", true);
			}
		}
	}
	
	public void start() {
		foreach (GameObject n in effects) {
			n.SetActive (false);

			if (n.GetComponent<Animator> () != null) {
				n.GetComponent<Animator> ().SetBool ("End", false);
			}
			if (n.GetComponent<PlaySound>() != null) {
				n.GetComponent<PlaySound> ().stop ();
			}
		}

	}

}
