/*
 * On click, plays the button sound and either the Animator's "Pressed" state or a scale pulse. The
 * pulse lerps to toSize over duration and back over another duration.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnim : MonoBehaviour, IPointerClickHandler {

    public float toSize;
    public float duration;
    public bool sound = true;

    bool anim;
    float t;
    Vector3 startScale;

    Animator animator;

	void Start () {
        animator = GetComponent<Animator>();
	}
	
	void Update () {
		if (anim) {
            t += Time.unscaledDeltaTime;
            float x = t / duration;
            // This folds time into a triangle. With duration 0.1 and t 0.15, x is 1.5, becomes
            // 0.5, and the scale sits halfway.
            if (x > 1)
                x = 2 - x;
            transform.localScale = Vector3.Lerp(startScale, Vector3.one * toSize, x);
            // On the last frame x is negative, and Lerp clamps it, so the scale ends exactly at
            // startScale.
            if (t / duration > 2) {
                anim = false;
            }
        }
    }

    public void OnPointerClick(PointerEventData e) {
        if (sound)
            Sounds.PlayButton();
        if (animator != null) {
            animator.StopPlayback();
            animator.Play("Pressed");
        } else {
            anim = true;
            t = 0;
            // The first click captures the resting scale. Later clicks snap back to it, so a pulse
            // that restarts mid-way does not grow.
            if(startScale == Vector3.zero) {
                startScale = transform.localScale;
            } else {
                transform.localScale = startScale;
            }
        }
    }
}
