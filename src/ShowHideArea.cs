/*
 * Slides a UI panel between its start position and the start plus offset. OnEnable snaps it back
 * to the start and marks it shown, and setActive chooses the target. FixedUpdate moves it by a
 * 1/smooth fraction of the remaining distance each physics step.
 */
using UnityEngine;

public class ShowHideArea : MonoBehaviour {

	public Vector2 offset;
	public float smooth;
	bool active;
	Vector2 startPos;

	// Use this for initialization
	void Awake () {
		var r = GetComponent<RectTransform>();
		startPos = r.anchoredPosition;
	}
	
    
    void OnEnable()
    {
        var r = GetComponent<RectTransform>();
        r.anchoredPosition = startPos;
        this.active = true;
    }

	public void setActive(bool a)
	{
		this.active = a;
	}

	void FixedUpdate () {
			var r = GetComponent<RectTransform>();
		if(active)
		{
			// With smooth at 4, each step covers a quarter of the gap, so the panel eases in and
			// does not overshoot while smooth is at least 1.
			r.anchoredPosition += (startPos - r.anchoredPosition) / smooth;    
		}
		else
		{
			r.anchoredPosition += (startPos + offset - r.anchoredPosition) / smooth;
		}
	}
}
