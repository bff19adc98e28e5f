/*
 * Shows a value change as coloured text that rises from a source toward endPos and fades. After
 * that, animText pulses in colour and scale and the Animator plays a state chosen by the value's
 * sign. Animate with a transform starts the floating text after startDelay. When the text's time
 * passes duration it hides and the pulse starts. Animate with a null transform skips straight to
 * the pulse. OnEnable hides the text and captures the pulse's base scale and colour once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValueChangeAnim : MonoBehaviour {

	public Text text;

	public Transform endPos;
	public float startDelay = 1f;
	public float duration = 2f;



	public Animator anim;

	public float animDuration = 2f;
	public Text animText;

	public bool moneyFormat;

	public bool positiveChar = true;
	public Color positiveColor = Color.green;
	public Color negativeColor = Color.red;
	private Color startColor;
	public float animScale = 2f;
	private Vector3 startScale;
	
	private Vector3 startPos;
	private float t;
	private float hit_t;
	private float value;

	private bool hit;

		
	void Start () {
	}
	
	void Update () {
		if (text != null) {

			if (text.gameObject.activeSelf) {
				t += Time.unscaledDeltaTime;

				// During the delay t is negative, so factor stays 0 and the text sits opaque at
				// startPos.
				float factor = Mathf.Clamp01(t / duration);

				// Cubic easing keeps the start slow: halfway through the duration factor is 0.125.
				factor = factor * factor * factor;
				if (t > duration) {
					text.gameObject.SetActive(false);

					if (anim != null) {
						anim.Play(value > 0 ? "Good" : (value < 0 ? "Bad" : "Idle"));
					}
					hit = true;
					hit_t = 0;
				}

				if (endPos != null) {
					text.transform.position = Vector3.Lerp(startPos, endPos.transform.position, factor);
				}

				Color c = text.color;
				c.a = Mathf.Lerp(1, 0, factor);
				text.color = c;
			}
		}
		if (animText != null && hit) {
			hit_t += Time.unscaledDeltaTime;
			float factor = Mathf.Clamp01(hit_t / animDuration);
			// The first half of the pulse moves toward the sign colour and animScale times the
			// size, and the second half moves back. Zero uses negativeColor. With animDuration 2
			// and hit_t 0.5, factor is 0.25 and the pulse is halfway to its peak.
			Color c = value > 0 ? positiveColor : negativeColor;

			if (factor < 0.5f) {
				
				animText.color = Color.Lerp(startColor, c, factor * 2);
				animText.transform.localScale = Vector3.Lerp(startScale, startScale * animScale, factor * 2);
			} else if (factor < 1f) {
				
				animText.color = Color.Lerp(c, startColor, (factor - 0.5f) * 2);
				animText.transform.localScale = Vector3.Lerp(startScale * animScale, startScale, (factor - 0.5f) * 2);
			} else {
				hit = false;
			}
		}
	}

	public void Animate(float value, Transform trans) {
		this.value = value;
		if (trans == null) {
			if (anim != null) {
				anim.Play(value > 0 ? "Good" : value < 0 ? "Bad" : "Idle");
			}
			hit = true;
			hit_t = 0;
		} else {

			// Objects without a RectTransform are world objects, so they are projected to screen
			// space through the main camera. UI elements use their position directly.
			startPos = trans.GetComponent<RectTransform>() == null ? Camera.main.WorldToScreenPoint(trans.transform.position) : trans.transform.position;
			
			text.gameObject.SetActive(true);
			text.color = value > 0 ? positiveColor : negativeColor;
			text.transform.position = startPos;
			// Money format truncates to int first; "+" is added only for positive values when
			// positiveChar is set.
			text.text = (value > 0 && positiveChar ? "+" : string.Empty) + (moneyFormat ? Money.instance.getFormated((int) value) : value.ToString("0.0"));

			t = -startDelay;
			hit = false;
		}
	}

	public bool isEnd() {
		// Returns true while the floating text is still showing.
		return text != null && text.gameObject.activeSelf;
	}

	void OnEnable() {
		if (text != null) {
			text.gameObject.SetActive(false);
		}

		if (animText != null) {
			// A zero scale means the base values aren't captured yet, so they are taken on the
			// first enable only.
			if (startScale == Vector3.zero) {
				startScale = animText.transform.localScale;
				startColor = animText.color;
			}
			animText.color = startColor;
			animText.transform.localScale = startScale;
		}
		hit = false;
	}
}
