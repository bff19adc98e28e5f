/*
 * Runs a bar whose value drifts randomly between a minimum and maximum until stop freezes it.
 * start sets the range, width, labels and base fill colour, then calls play. While running, Update
 * picks a new random target speed after each random delay and moves the value. At either end the
 * value reverses direction. fixedUpdate eases the speed toward its target and the bar width toward
 * maxValue times barSizeFactor. stop flashes the fill colour and shows the final value.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCrazyBar : MonoBehaviour {

	public BarView bar;

	public float minSpeedDelay;
	public float maxSpeedDelay;

	public float minSpeed;
	public float maxSpeed;




	public Text barValueText;
	public Text minText;
	public Text maxText;

	public float resizeSmooth;

	public float speedSmooth;

	public float barSizeFactor;
	[HideInInspector]
	public float value;
	[HideInInspector]
	public float minValue;
	[HideInInspector]
	public float maxValue;





	private float speedTime;
	private float toSpeed;
	private float speed;

	private float fixedTime;
	private float speedFactor;

	private bool stoped;

	private float t;
	private Color startColor;
	private Color toColor;

	void Update () {
		if (toColor.a > 0) {
			t += Time.unscaledDeltaTime;
			// Sin over t from 0 to 0.5 goes 0 to 1 and back to 0, so the colour peaks at t 0.25
			// and is back at startColor by 0.5, when alpha 0 ends the flash.
			bar.fill.color = Color.Lerp(startColor, toColor, Mathf.Sin(t * 2 * Mathf.PI));

			if (t > 0.5f) toColor.a = 0f;
		}
		
		
		if (!stoped) {
			speedTime -= Time.unscaledDeltaTime;
			if (speedTime < 0f) {
				speedTime = Random.Range (minSpeedDelay, maxSpeedDelay);
				// The int overload of Random.Range(-1, 1) gives -1 or 0, and Mathf.Sign(0) is 1,
				// so the new direction is -1 or +1.
				toSpeed = Random.Range (minSpeed * speedFactor, maxSpeed * speedFactor) * 
					Mathf.Sign (Random.Range (-1, 1));
			}


			value += speed * Time.unscaledDeltaTime;

			// Hitting an end while moving toward it zeroes speed and reverses the target, so the
			// value accelerates back the other way.
			if (value >= maxValue && speed > 0) {
				toSpeed = -toSpeed;
				speed = 0;
			}
			if (value <= minValue && speed < 0) {
				toSpeed = -toSpeed;
				speed = 0;
			}
			value = Mathf.Clamp (value, minValue, maxValue);


			if (minText != null) {
				minText.text = Mathf.FloorToInt (minValue).ToString ();
			}
			if (maxText != null) {
				maxText.text = Mathf.FloorToInt (maxValue).ToString ();
			}

			// Fill fraction is value over maxValue, not relative to minValue.
			bar.Build(value / maxValue);
		}

		fixedTime += Time.unscaledDeltaTime;
		while (fixedTime > Time.fixedDeltaTime) {
			fixedUpdate();
			fixedTime -= Time.fixedDeltaTime;
		}
	}

	void fixedUpdate() {
		RectTransform r = bar.GetComponent<RectTransform>();
		// Closes 1/speedSmooth of the gap per step: speedSmooth 4, target 8, speed 0 gives 2, then
		// 3.5.
		speed += (toSpeed - speed) / speedSmooth;
		r.sizeDelta += (new Vector2(maxValue * barSizeFactor - r.sizeDelta.x, 0) ) / resizeSmooth;
	}

	public void stop(int dt) {

		// A dt of 3 flashes to full white; any other value flashes halfway between startColor and
		// white.
		if (dt == 3) toColor = Color.white;
		else toColor = Color.Lerp(startColor, Color.white, 0.5f);
		t = 0f;


		if (barValueText != null) {
			barValueText.gameObject.SetActive(true);
			barValueText.GetComponent<Animator>().Play("Anim");
			barValueText.text = value.ToString("0.0");
		}
		stoped = true;
	}

	public void play(float startValue = 0.5f, float startSpeedFactor = 1f) {
		value = Mathf.Clamp (startValue, minValue, maxValue);
		bar.Build (value / maxValue);

		// With startSpeedFactor 0 the target speed is 0, so the bar rests until the first delay
		// runs out.
		toSpeed = Random.Range (minSpeed * speedFactor, maxSpeed * speedFactor) * startSpeedFactor;
		speed = 0f;

		speedTime = Random.Range (minSpeedDelay, maxSpeedDelay);

		bar.fill.color = startColor;
		toColor.a = 0f;

		stoped = false;
	}

	public void start(float minValue, float maxValue, float speedFactor = 1f) {
		this.minValue = minValue;
		this.maxValue = maxValue;
		this.speedFactor = speedFactor;

		RectTransform r = bar.GetComponent<RectTransform>();
		r.sizeDelta = new Vector2(maxValue * barSizeFactor, r.sizeDelta.y);

		if (barValueText != null) {
			barValueText.gameObject.SetActive(false);
		}
		if (minText != null) {
			minText.text = Mathf.FloorToInt (minValue).ToString ();
		}
		if (maxText != null) {
			maxText.text = Mathf.FloorToInt (maxValue).ToString ();
		}

		// Zero alpha means no base colour is recorded yet. The first call records the fill colour,
		// and later calls restore it, so a flash colour is never kept as the base.
		if (startColor.a == 0) {
			startColor = bar.fill.color;
		} else {
			bar.fill.color = startColor;
		}
		toColor.a = 0;
		// Starts at minValue, because 0 is clamped up to it, with no initial motion.
		play(0f, 0f);
	}
}
