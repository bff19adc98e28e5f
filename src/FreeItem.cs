/*
 * Offers free credits for watching a rewarded ad: asks first, shows the ad only on yes, and grants
 * a credits reward only if the ad reports it was earned.
 */
using UnityEngine;
using SpaceLife;

public class FreeItem : MonoBehaviour
{
    public int credits = 2;

    public void press()
    {
        MsgManager.show(string.Format(TextLang.get("ask_rewarded_video"), credits), MsgMode.Ask, null, yes =>
        {
            if (yes)
            {
                AdsManager.Show(AdType.Rewarded, delegate (bool reward)
                {
                    if (reward)
                    {
                        RewardAttr r = RewardAttr.build("credits=" + credits);
                        RewardScreen.show(r, true);
                    }
                });
            }
        }, 0);
    }
}
