/*
 * Rotates subscribe promotion buttons. Only the index in actual can show, and only if it is not
 * yet subscribed. It appears once interval minutes have passed since the last timeout, stays for
 * showDuration seconds, then hides and rotates to the next unsubscribed index. Accepting the
 * prompt opens the link, grants the reward named in itemName, stores a flag under key and rotates.
 * button, link, key and itemName are indexed in parallel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SubscribeManager : MonoBehaviour
{
    public static SubscribeManager instance;

    public GameObject[] button;
    public float interval;
    public float showDuration;
    public string[] itemName;
    public string[] link;
    public string[] key;
    float t;
    float t2;
    bool[] s;
    int actual;
    int k;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // s is sized by link.Length, but Update indexes it by button index, so the arrays must
        // match.
        s = new bool[link.Length];
        for (int i = 0; i < s.Length; ++i)
            s[i] = SecurePrefs.instance.getInt(key[i], 0) == 1;

        // The search starts after actual, so index 0 is chosen only by wrapping around. If every
        // entry is subscribed, actual stays unchanged.
        next();
    }

    public void subscribe(int i)
    {
        k = i;
        // k keeps the index so the Yes callback acts on the same entry. The prompt text key is the
        // lowercased key followed by "_text".
        MsgManager.show(TextLang.get(key[k].ToLower() + "_text"), MsgMode.Ask, null, (bool yes) => { if (yes) Yes(); });
    }

    void next()
    {
        // For example, with s = {false, true, false}, actual 0 moves to 2, and actual 2 wraps back
        // to 0.
        for (int i = actual + 1; i < s.Length; ++i)
            if (!s[i])
            {
                actual = i;
                return;
            }

        for (int i = 0; i < actual; ++i)
            if (!s[i])
            {
                actual = i;
                return;
            }
    }

    public int subscribeID(string name)
    {
        for (int i = 0; i < itemName.Length; ++i)
            if (itemName[i].Equals(name))
                return i;
        // Returns -1 when the name is not listed.
        return -1;
    }
    public bool isSubscribe(int i)
    {
        return s[i];
    }

    void Yes()
    {
        Application.OpenURL(link[k]);
        RewardAttr ra = RewardAttr.build(itemName[k] + "=1");
        RewardScreen.show(ra, true);
        SecurePrefs.instance.set(key[k], 1);
        s[k] = true;
        next();
    }

    void No()
    {

    }

    public bool isShow()
    {
        for (int i = 0; i < button.Length; ++i)
            if (button[i].activeSelf)
                return true;
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < button.Length; ++i)
        {
            bool canShow = !isSubscribe(i) && TutorialManager.isFinish() && !MultiplayerSocial.instance.isView() && (actual == i);
            // The interval is in minutes, measured from t, which is the last time a button timed
            // out. Because t starts at 0, the first button appears after interval minutes of
            // unscaled time.
            if (canShow && !button[i].activeSelf && (Time.unscaledTime - t > interval * 60))
            {
                button[i].SetActive(true);
                // t2 marks when the button appeared, which drives the showDuration timeout.
                t2 = Time.unscaledTime;
            }
            // A button whose conditions lapse, for example after subscribing or during multiplayer
            // view, hides without rotating.
            if (!canShow && button[i].activeSelf)
            {
                button[i].SetActive(false);
            }
            if (button[i].activeSelf && Time.unscaledTime - t2 > showDuration)
            {
                // Restarts the interval and rotates to the next unsubscribed index.
                t = Time.unscaledTime;
                button[i].SetActive(false);
                next();
            }
        }
    }
}
