/*
 * The battle's text line: who did what ("X used Y" or "X attacks"), how it went (critical, miss,
 * fatal, super or under effective) and the damage dealt. It hides again after a while.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLog : MonoBehaviour {

	public Text text;
	public float duration = 3f;

	private float hideAt;

	void Update () {
		if (Time.unscaledTime > hideAt) {
			gameObject.SetActive(false);
		}
	}

	// effectName comes already translated; type is BattleAction.type (1 critical, 2 miss,
	// 3 fatal, 4 super effective, 5 under effective).
	public void show(string selfName, string effectName, int type, int pd) {
		string line = selfName + " ";
		if (string.IsNullOrEmpty(effectName)) {
			line += TextLang.get("log_attack");
		}
		else {
			line += TextLang.get("log_used") + " " + effectName;
		}
		switch (type) {
			case 1: line += ", " + TextLang.get("log_critical"); break;
			case 2: line += ", " + TextLang.get("log_miss"); break;
			case 3: line += ", " + TextLang.get("log_fatal"); break;
			case 4: line += ", " + TextLang.get("log_super"); break;
			case 5: line += ", " + TextLang.get("log_under"); break;
		}
		if (pd > 0 && type != 2 && type != 3) {
			line += ": " + pd + " " + TextLang.get("log_damage");
		}
		text.text = line;
		gameObject.SetActive(true);
		hideAt = Time.unscaledTime + duration;
	}
}
