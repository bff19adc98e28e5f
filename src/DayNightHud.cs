/*
 * Drives a day/night HUD from TimeSystem's day fraction. Each frame it tints an image from a
 * gradient, slides a roller sideways, and relabels the hour when it changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNightHud : MonoBehaviour
{

    public float timeOffset;
    public float rollerWidth = 200;
    public GameObject roller;
    public Image image;

    public Image dayImage;
    public Image nightImage;

    public Gradient colors;

    public Text text;

    float lastT;

    // Use this for initialization
    void Start()
    {

    }

    int lastHour = -1;
    // Update is called once per frame
    void Update()
    {
        float t = TimeSystem.getTimeFactor();

        image.color = colors.Evaluate(t);

        float t2 = (0.5f - Mathf.Abs(t - 0.5f)) * 2.0f;

        RectTransform r = roller.GetComponent<RectTransform>();

        Vector3 p = r.localPosition;

        // Keeps y and z and sets x to (t - timeOffset) * rollerWidth. For example, t 0.5, offset
        // 0.25 and width 200 give x = 50.
        r.localPosition = p.y * Vector3.up + p.z * Vector3.forward + (t - timeOffset) * rollerWidth * Vector3.right;

        bool am;
        int h = TimeSystem.getHour(TimeSystem.getTimeFactor(), out am);

        // lastHour starts at -1, so the label is written on the first frame and after that only
        // when the hour changes.
        if (h != lastHour)
        {
            text.text = h + (am ? "am" : "pm");
            lastHour = h;
        }
    }
}
