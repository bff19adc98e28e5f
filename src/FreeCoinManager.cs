/*
 * Offers free coins for watching a rewarded ad through a button that cycles between a wait and a
 * show period. The button appears only in the show period, when show has allowed it, the tutorial
 * is finished and an ad is loaded. The coin amount comes from remote config, with a one-time
 * special amount before the normal one. press asks the player, plays the ad and grants credits
 * when the ad pays out.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinManager : MonoBehaviour
{
    public GameObject button;
    /// <summary>
    /// interval is the wait and showDuration the show period, both in unscaled seconds.
    /// </summary>
    public float interval;
    public float showDuration;
    public Text valueText;

    private bool canShow;
    private int mode; //0-show , 1-delay

    /// <summary>
    /// The instance that the static show and hide methods change, set in Awake.
    /// </summary>
    private static FreeCoinManager f;

    private int coins;
    /// <summary>
    /// True while the offered amount is the one-time special amount, so press can mark it as used.
    /// </summary>
    private bool isSpecial;

    private float t;


    // Use this for initialization
    void Awake()
    {
        f = this;
        // Starting in the wait mode with t at 0 makes the first Update switch at once to a show
        // period.
        mode = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (mode == 0)
        {
            if(Time.unscaledTime > t)
            {
                mode = 1;
                t = Time.unscaledTime + interval;
            }
        }
        else
        {
            if(Time.unscaledTime > t)
            {
                mode = 0;
                // An ad is reloaded at the start of each show period, so adLoaded can become true
                // while the period lasts.
                AdsManager.forceReload(AdType.Rewarded);
                t = Time.unscaledTime + showDuration;
            }
        }

        bool show = canShow && TutorialManager.isFinish() && AdsManager.adLoaded(AdType.Rewarded) && mode == 0;
        // The amount is only recalculated when visibility changes, so a changed remote value shows
        // on the next appearance.
        if (show != button.activeSelf)
        {
            int coinsSpecial = RemoteConfig.instance.getInt("rewarded_video_special", 0);
            int coinsNormal = RemoteConfig.instance.getInt("rewarded_video", 10);
            // The special amount is offered until it has been rewarded once and only if remote
            // config gives it as non-zero. For example, special 50 and normal 10 show 50 first and
            // 10 after the first reward.
            if (SecurePrefs.instance.getInt("RewardedVideoSpecial", 0) == 0 && coinsSpecial != 0)
            {
                coins = coinsSpecial;
                isSpecial = true;
            }
            else
            {
                coins = coinsNormal;
                isSpecial = false;
            }
            valueText.text = coins + " " + TextLang.get("free");

            button.SetActive(show);
            // The "Special" animator trigger plays for the special offer and is reset otherwise.
            if (isSpecial)
                button.GetComponent<Animator>().SetTrigger("Special");
            else
                button.GetComponent<Animator>().ResetTrigger("Special");
        }
    }

    public static void show()
    {
        // Not allowed while the multiplayer view is open.
        f.canShow = !MultiplayerSocial.instance.isView();
    }

    public static void hide()
    {
        f.canShow = false;
    }

    /// <summary>
    /// The ad callback reads coins and isSpecial when the ad finishes, not when the button is
    /// pressed.
    /// </summary>
    public void press()
    {
        
        MsgManager.show(string.Format(TextLang.get("ask_rewarded_video"), coins), MsgMode.Ask, null, (yes) =>
        {
            if (yes)
                AdsManager.Show(AdType.Rewarded, (reward) =>
                {
                    if (reward)
                    {
                        RewardAttr attr = RewardAttr.build("credits=" + coins);
                        RewardScreen.show(attr);
                        Analytics.LogEvent("Rewarded_Video");
                        if(isSpecial)
                            SecurePrefs.instance.set("RewardedVideoSpecial", 1);
                    }
                });
        });
    }
}
