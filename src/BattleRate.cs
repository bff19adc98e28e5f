/*
 * Shows how well the attack bar was stopped: one view per slice (0 miss ... 4 perfect) with its
 * text, for a short while.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRate : MonoBehaviour {

	public GameObject[] rates;
	public Text text;
	public string[] keys = { "rate_miss", "rate_good", "rate_great", "rate_excellent", "rate_perfect" };
	public float duration = 1f;

	private float hideAt;
	private bool showing;

	void Update () {
		if (showing && Time.unscaledTime > hideAt) {
			start();
		}
	}

	public void start() {
		showing = false;
		foreach (var r in rates) {
			if (r != null) r.SetActive(false);
		}
		if (text != null) text.gameObject.SetActive(false);
	}

	public void show(int slice) {
		start();
		if (slice >= 0 && slice < rates.Length && rates[slice] != null) {
			rates[slice].SetActive(true);
		}
		if (text != null && slice >= 0 && slice < keys.Length) {
			text.text = TextLang.get(keys[slice]);
			text.gameObject.SetActive(true);
		}
		showing = true;
		hideAt = Time.unscaledTime + duration;
	}
}
