/*
 * Fills one row of a battle event's reward track: points threshold, reward, greyed when obtained
 * and tinted when it is the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using SpaceLife;

public class BattleEventRewardItem : MonoBehaviour
{
    public Text pointsText, pointsStrText, text;
    public Reward reward;
    public Color normalColor, nextColor;

    public void build(BattleEventReward er, bool isObtained, bool isNext)
    {
        if(isObtained)
        {
            GetComponent<BlackWhiteGroup>().set();
        }
        else
        {
            GetComponent<BlackWhiteGroup>().reset();
        }
        Color c = isNext ? nextColor : normalColor;
        pointsStrText.color = c;
        pointsText.color = c;
        text.color = c;
        pointsText.text = er.points.ToString();
        text.gameObject.SetActive(isObtained || isNext);
        // Obtained wins over next for the label, and rows that are neither hide it.
        text.text = isObtained ? TextLang.get("obtained") : isNext ? TextLang.get("next") : "";
        reward.build(er.reward);
    }
}
