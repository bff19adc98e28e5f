/*
 * Reveals a Text one character at a time. The real Text is hidden, and a sibling clone shows the
 * growing prefix. The reveal restarts whenever the original string changes or this object is
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TypeWriter : MonoBehaviour
{

    Text original;
    Text text;

    CanvasGroup c;

    public bool sound = true;

    string lastText;

    public float charSpeed = 1;

    float t;

    // Use this for initialization
    void Start()
    {
        original = GetComponent<Text>();

        if (text == null)
        {
            text = Instantiate(original.gameObject, transform.parent).GetComponent<Text>();
            // The clone's own TypeWriter is removed so the clone does not start another
            // typewriter.
            Destroy(text.GetComponent<TypeWriter>());
        }

        c = GetComponentInParent<CanvasGroup>();
        original.enabled = false;
    }

    private void OnEnable()
    {
        // Clearing lastText makes the next Update restart the reveal.
        lastText = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (original.text != lastText)
        {
            text.text = string.Empty;
            lastText = original.text;
            t = 0;
        }

        // Typing pauses while a parent CanvasGroup is not fully opaque, for example while it fades
        // in.
        if (c == null || c.alpha == 1)
        {
            t += Time.unscaledDeltaTime;

            // One character is added every 1 / (2 * charSpeed) seconds. For example, charSpeed 1
            // adds one every 0.5 s.
            if (t > 1.0f / (charSpeed * 2) && text.text.Length < original.text.Length)
            {
                // The typing sound plays only for characters that are not spaces.
                if (original.text[text.text.Length] != ' ' && sound)
                {
                    Sounds.PlayTypeWrite();
                }
                text.text += original.text[text.text.Length];
                t = 0;
            }
        }
    }
}
