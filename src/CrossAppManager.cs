/*
 * Cross-promotes other apps by turning two promo buttons on and off in turn. A button appears
 * every interval minutes for showDuration seconds, but only while the feature is still on, the
 * tutorial is finished and the subscription screen is closed. Pressing one turns the feature off
 * for good and asks before opening the store page.
 */
using UnityEngine;

public class CrossAppManager : MonoBehaviour
{
    public GameObject[] button;
    public string[] app;
    public float interval;
    public float showDuration;

    /// <summary>
    /// On until the player presses a button; kept off by the stored "CrossApp" flag.
    /// </summary>
    private bool featureOn;
    private static CrossAppManager f;

    /// <summary>
    /// t is when the last button was hidden or pressed, and t2 is when the current button was
    /// shown, both in unscaled seconds.
    /// </summary>
    private float t;
    private float t2;
    /// <summary>
    /// Index of the current button; it switches between 0 and 1, so button and app need at least
    /// two entries.
    /// </summary>
    private int mode;

    // Use this for initialization
    void Awake()
    {
        f = this;
    }

    void Start()
    {
        featureOn = SecurePrefs.instance.getInt("CrossApp", 0, true) == 0;
    }

    // Update is called once per frame
    void Update()
    {
        bool show =  featureOn && TutorialManager.isFinish() && !SubscribeManager.instance.isShow();
        // interval is in minutes, hence the multiplication by 60, while showDuration is compared
        // directly in seconds.
        if (show && !button[mode].activeSelf && Time.unscaledTime - t > interval * 60)
        {
            button[mode].SetActive(true);
            t2 = Time.unscaledTime;
        }
        // A button hidden because the conditions failed hands over to the other button but keeps
        // the old t, so it can reappear as soon as the conditions pass again.
        if (!show && button[mode].activeSelf)
        {
            button[mode].SetActive(false);
            mode = (mode + 1) % 2;
        }

        if (button[mode].activeSelf && Time.unscaledTime - t2 > showDuration)
        {
            t = Time.unscaledTime;
            button[mode].SetActive(false);
            mode = (mode + 1) % 2;
        }
    }

    public void press()
    {
        t = Time.unscaledTime;
        button[mode].SetActive(false);
        featureOn = false;
        // Stores the choice, so after a restart Start reads 1 and keeps the feature off.
        SecurePrefs.instance.set("CrossApp", 1, true);

        // The lambda reads mode when the player answers, which matches the pressed button because
        // Update only changes mode while a button is active.
        MsgManager.show(TextLang.get("cross_app_" + app[mode]), MsgMode.Ask, null, (yes) =>
        {
            if (yes)
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.solrilia." + app[mode]);
        });
    }
}
