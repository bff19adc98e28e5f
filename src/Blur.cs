/*
 * Draws a fading trail behind o0. Start clones it n times into a hidden pool under this object.
 * Each frame one pooled copy is stamped with o0's current sprites, colours, position and scale at
 * full alpha, then every copy fades out over duration unscaled seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blur : MonoBehaviour {

    public int n = 0;
    public GameObject o0;
    public float duration;

    CanvasGroup[] os;

    /// <summary>
    /// n must be at least 1, because getFree reads os[0].
    /// </summary>
    void Start () {
        os = new CanvasGroup[n];
        for (int i = 0; i < n; i++) {
            os[i] = GameObject.Instantiate(o0.gameObject).AddComponent<CanvasGroup>();
            os[i].transform.SetParent(transform, false);
            os[i].gameObject.SetActive(false);
        }
	}
	
	void Update () {
        // The stamp comes before the fade, so the new copy already loses one frame of alpha. At 60
        // fps with duration 0.5, each copy fades in about 30 frames.
        blur(o0);

        foreach(CanvasGroup cg in os) {
            cg.alpha -= Time.unscaledDeltaTime / duration;
            if(cg.alpha <= 0) {
                cg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Prefers any hidden copy. Otherwise it reuses the most faded one.
    /// </summary>
    CanvasGroup getFree() {
        float min = os[0].alpha;
        CanvasGroup res = os[0]; 
        foreach(CanvasGroup i in os) {
            if (!i.gameObject.activeSelf) {
                return i;
            }
            if (i.alpha < min) {
                min = i.alpha;
                res = i;
            }
        }
        return res;
    }

    void blur(GameObject o) {
        CanvasGroup t = getFree();
        Image[] ti = t.GetComponentsInChildren<Image>();
        Image[] to = o.GetComponentsInChildren<Image>();
        // Images are paired by index, which relies on the clone keeping o0's child order.
        for (int i = 0; i < ti.Length; i++) {
            ti[i].sprite = to[i].sprite;
            ti[i].color = to[i].color;
        }
        t.transform.position = o.transform.position;
        t.transform.localScale = o.transform.localScale;
        t.alpha = 1;
        t.gameObject.SetActive(true);
    }
}
