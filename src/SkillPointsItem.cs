/*
 * Sells a fixed number of skill points for credits and shows the player's unspent spell points.
 * Update redraws the badge only when that count changes. OnEnable builds the price, and its -1
 * cache value forces the first redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPointsItem : MonoBehaviour
{
    public int value;
    public int points;
    public Text pointsText;
    public MoneyView moneyView;
    public GameObject quantityView;
    public Text quantityText;
    int lastPoints;

    void Update()
    {
        if (lastPoints != Player.instance.spellPoints)
        {
            // The badge is hidden when no points remain.
            quantityView.SetActive(Player.instance.spellPoints>0);
            quantityText.text = Player.instance.spellPoints.ToString();
            lastPoints = Player.instance.spellPoints;
        }

    }

    void OnEnable()
    {
        moneyView.Build(MoneyType.Credit, value, 0);
        pointsText.text = points.ToString();
        lastPoints = -1;
    }

    public void trade()
    {
        if (moneyView.buy(MoneyType.Credit, value, 0, "SkillPoints"))
        {
            Analytics.LogEvent("BuySkillPoints");

            // Points are granted only after moneyView.buy succeeds.
            Player.instance.addSkillPoints(points);
        }

    }
}
