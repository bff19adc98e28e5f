/*
 * Shows an integer value out of a maximum as "value/max" text and a bar whose fill eases toward
 * the value. build sets the range and, when resize is on, the bar width. Update rewrites the text
 * only when value or maxValue changes. Easing steps run on a fixed step counted in unscaled time,
 * so the bar keeps moving when the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleBar : MonoBehaviour {

	public BarView bar;

	public Text text;

	[System.NonSerialized]
	public int minValue;
	[System.NonSerialized]
	public int maxValue;
	private int _value;

	

	private float toValue;
	public float barSizeFactor;
	public float resizeSmooth;

	public bool resize = true;

	public float minWidth = 25;
	public float maxWidth = 425;

	private int lastValue;
	private int lastMaxValue;

	public int value {

		get{ return _value; }
		// Clamped to the range from build; before build both bounds are 0, so any value becomes 0.
		set{ _value = Mathf.Clamp(value, minValue, maxValue); }
	}


	private float fixedTime;
	void Update () {


		if (lastValue != value || lastMaxValue != maxValue) {

			text.text = value + "/" + maxValue;

			lastValue = value;
			lastMaxValue = maxValue;
		}

		// Fill fraction ignores minValue: toValue 30 with maxValue 120 fills 0.25.
		bar.Build(toValue / maxValue);

		fixedTime += Time.unscaledDeltaTime;
		// Runs one easing step per whole fixedDeltaTime elapsed, so speed doesn't depend on frame
		// rate.
		while (fixedTime > Time.fixedDeltaTime) {
			fixedUpdate();
			fixedTime -= Time.fixedDeltaTime;
		}
	}
	void fixedUpdate() {
		// Each step closes a third of the gap: 0 toward 90 gives 30, 50, 63.3.
		toValue += (value - toValue) / 3;
	}

	public void build(int minValue, int maxValue) {

		// -1 forces the text to refresh on the next Update.
		lastValue = -1;
		lastMaxValue = -1;
		
		this.minValue = minValue;
		this.maxValue = maxValue;
		if (resize) {
			RectTransform r = bar.GetComponent<RectTransform> ();
			r.sizeDelta = new Vector2 (maxValue * barSizeFactor, r.sizeDelta.y);

			// Width is maxValue times barSizeFactor kept within minWidth..maxWidth: max 100 with
			// factor 2 gives 200.
			r.sizeDelta = new Vector2 (Mathf.Clamp (r.sizeDelta.x, minWidth, maxWidth), r.sizeDelta.y);
		}

	}

	public float factor() {
		// Position within the range: min 0, max 200, value 50 gives 0.25.
		return (float)(_value - minValue) / (float)(maxValue - minValue);
	}
}
