/*
 * Drives a bar whose value moves by -pullForce per unscaled second, is shifted by addValue, and is
 * bounded at ±floor(resistance / subResistance). Update moves and shows the value, and a
 * fixed-step loop eases the bar width and the value marker. start must run first, since it sets
 * resistance and subResistance. Reaching either bound stops the drift until the next start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleValue : MonoBehaviour {

    public Text valueText;
	public Text minText;
	public Text maxText;
	public GameObject valueView;

    public float resizeSmooth;
	public float valueMoveSmooth;

    [HideInInspector]
    public float value;

	[HideInInspector]
	public float pullForce;

	[HideInInspector]
	public float subResistance;

	private float lastValue;

	private float resistance;

	private bool stoped;

	private float fixedTime;

	private bool end;

	private Vector2 startBarSize;

    void Start() {
        
    }

	void Update(){
        if(!stoped && !end) {
            updateValue( -pullForce * Time.unscaledDeltaTime );
            if(Mathf.Abs(lastValue - value) >= 0.1f) {
                valueText.text = ((value > 0)?"+":string.Empty) + value.ToString("0.0");
                lastValue = value;
            }
        }

        // Fixed steps on unscaled time keep the easing running at any timeScale. For example, with
        // fixedDeltaTime 0.02, a 0.05 s frame runs two steps and carries 0.01.
        fixedTime += Time.unscaledDeltaTime;
		while (fixedTime > Time.fixedDeltaTime) {
			fixedUpdate();
			fixedTime -= Time.fixedDeltaTime;
		}
    }

    void fixedUpdate() {
		RectTransform barTransform = GetComponent<RectTransform>();
		// Each step closes 1/resizeSmooth of the gap to the target width. For example, start width
		// 400, subResistance 2 and resizeSmooth 4 move the width from 400 to 350.
		barTransform.sizeDelta += new Vector2((startBarSize.x / subResistance) - barTransform.sizeDelta.x, 0) / resizeSmooth;

		Vector3 newValuePosition = new Vector3(barTransform.sizeDelta.x * (value / getResistence()) * 0.5f, valueView.transform.localPosition.y, valueView.transform.localPosition.z);
        valueView.transform.localPosition += (newValuePosition - valueView.transform.localPosition)/ valueMoveSmooth;
    }

	/// <summary>
	/// The bound is floored; for example, resistance 10 and subResistance 3 give 3.
	/// </summary>
	float getResistence() {
		return Mathf.Floor(resistance / subResistance);
	}

	public void stop() {
		this.stoped = true;
	}

	public void play() {
		this.stoped = false;
	}

	private void updateValue(float d) {
		// end is set as soon as a change would reach either bound. Update then stops drifting
		// until start clears it.
		end = value + d >= getResistence() || value + d <= -getResistence();
		this.value = Mathf.Clamp(value + d, -getResistence(), getResistence());
	}

	public void addValue(float d) {
		updateValue(d);
		valueText.GetComponent<Animator>().Play(d > 0 ? "Good" : d < 0 ? "Bad" : "Idle");
		valueText.text = ((value > 0) ? "+" : string.Empty) + value.ToString("0.0");
	}

	public void updateSubResistance() {
		minText.text = "-" + Mathf.FloorToInt(getResistence()).ToString();
		maxText.text = "+" + Mathf.FloorToInt(getResistence()).ToString();
		
		if(value <= -getResistence()) {
			// A value on or past the new bound is pulled one unit inside; for example, bound 3 and
			// value 5 give 2.
			value = -getResistence() + 1;
		}

		if(value >= getResistence()) {
			value = getResistence() - 1;
		}
		valueText.text = ((value > 0) ? "+" : string.Empty) + value.ToString("0.0");
	}

	public void start(float resistance, float pullForce) {
		this.pullForce = pullForce;
		this.resistance = resistance;
		lastValue = 0;
        value = 0;
        subResistance = 1;
        end = false;
		RectTransform barTransform = GetComponent<RectTransform>();
		// The width is captured only on the first start, so later starts restore the original
		// width after subResistance has shrunk it.
		if(startBarSize == Vector2.zero) {
			startBarSize = barTransform.sizeDelta;
		}
		barTransform.sizeDelta = startBarSize;
		valueView.transform.localPosition = new Vector3(0, valueView.transform.localPosition.y, valueView.transform.localPosition.z);
		valueText.text = value.ToString("0.0");
		valueText.GetComponent<Animator>().SetFloat("Speed", 0);

		updateSubResistance();

		play();
    }

    public bool lose() {
        return value <= -getResistence() + 0.1f;
    }

    public bool win() {
        return value >= getResistence() - 0.1f;
    }

}
