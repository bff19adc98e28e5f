/*
 * Animates a change in a Text by sliding the new string down into place while the old one slides
 * down and out, leaving a fading ghost trail. Start clones text into a pool of n trail copies plus
 * newText and oldText. Update watches text for changes and runs the animation. Each animation
 * frame, blur stamps copies of both moving labels into the pool, and every pool copy loses alpha
 * until it is hidden. n must be at least 1, because getFree reads texts[0].
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TextSwapAnim : MonoBehaviour
{

    public int n;
    public Text text;
    public float height;
    public float duration;

    Text[] texts;

    Text newText;
    Text oldText;

    string lastText;

    float t;
    bool anim;

    // Use this for initialization
    void Start()
    {
        texts = new Text[n];
        for (int i = 0; i < n; i++)
        {
            texts[i] = Instantiate(text.gameObject).GetComponent<Text>();
            // Passing false keeps the clone's local layout instead of preserving its world
            // position under this parent.
            texts[i].transform.SetParent(transform, false);
            texts[i].enabled = true;
            texts[i].gameObject.SetActive(false);
        }

        newText = Instantiate(text.gameObject).GetComponent<Text>();
        newText.transform.SetParent(transform, false);
        newText.enabled = true;

        newText.gameObject.SetActive(false);

        oldText = Instantiate(text.gameObject).GetComponent<Text>();
        oldText.transform.SetParent(transform, false);
        oldText.enabled = true;

        oldText.gameObject.SetActive(false);

        // Seeding lastText with the current string prevents an animation on the first frame.
        lastText = text.text;
    }

    // Update is called once per frame
    void Update()
    {
        // When the source Text component is disabled, everything is hidden and lastText is
        // emptied. On re-enable the current string then animates in, with an empty string as the
        // old one.
        if (!text.enabled)
        {
            if (newText.gameObject.activeSelf)
            {
                newText.gameObject.SetActive(false);
            }

            if (oldText.gameObject.activeSelf)
            {
                oldText.gameObject.SetActive(false);
            }

            foreach (Text t in texts)
            {
                if (t.gameObject.activeSelf)
                {
                    t.gameObject.SetActive(false);
                }
            }

            lastText = string.Empty;
            anim = false;
        }
        else if (!text.text.Equals(lastText))
        {
            newText.text = text.text;
            oldText.text = lastText;
            lastText = text.text;
            // The source GameObject is hidden during the animation, but text.enabled stays true,
            // so the disabled branch above is not triggered.
            text.gameObject.SetActive(false);

            newText.gameObject.SetActive(true);
            oldText.gameObject.SetActive(true);

            t = 0;
            anim = true;
        }

        if (anim)
        {
            t += Time.unscaledDeltaTime;
            // For example, with duration 0.5 and t = 0.25, k = 0.5: each label is halfway along
            // its path at alpha 0.5.
            float k = t / duration;
            newText.transform.position = Vector3.Lerp(text.transform.position + Vector3.up * height, text.transform.position, k);
            newText.color = new Color(text.color.r, text.color.g, text.color.b, k);

            oldText.transform.position = Vector3.Lerp(text.transform.position, text.transform.position - Vector3.up * height, k);
            oldText.color = new Color(text.color.r, text.color.g, text.color.b, 1 - k);

            blur(newText);
            blur(oldText);

            // The animation ends on the first frame k passes 1, and the real label is shown again.
            if (k > 1)
            {
                anim = false;
                text.gameObject.SetActive(true);
                newText.gameObject.SetActive(false);
                oldText.gameObject.SetActive(false);
            }
        }

        foreach (Text t in texts)
        {
            Color c = t.color;

            // A copy stamped at alpha 1 fades to 0 after duration seconds.
            c.a -= Time.unscaledDeltaTime / duration;
            t.color = c;

            if (c.a <= 0)
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first inactive pool copy. If all are active, it reuses the faintest one.
    /// </summary>
    Text getFree()
    {
        float a = texts[0].color.a;
        Text free = texts[0];
        foreach (Text t in texts)
        {
            if (!t.gameObject.activeSelf)
            {
                return t;
            }
            else
            {
                if (t.color.a < a)
                {
                    a = t.color.a;
                    free = t;
                }
            }
        }

        return free;
    }

    void blur(Text t)
    {
        Text it = getFree();
        it.transform.position = t.transform.position;
        it.transform.localScale = t.transform.localScale;
        it.color = t.color;
        it.text = t.text;
        it.gameObject.SetActive(true);
    }
}
