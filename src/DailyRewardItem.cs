/*
 * One day in the daily reward strip, labelled from a zero-based index, so i 0 shows the day text
 * followed by 1; the next day gets the black-white group set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItem : MonoBehaviour
{
    public Text dayText;
    public BlackWhiteGroup blackWhite;
    public SpaceLife.Reward reward;

    public void build(int i, RewardAttr r, bool isNext)
    {
        dayText.text = TextLang.get("day") + " " + (i + 1);
        reward.build(r);
        if (isNext)
        {
            blackWhite.set();
        }
        else
        {
            blackWhite.reset();
        }
    }
}
