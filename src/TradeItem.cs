/*
 * Trades a fixed amount of credits for coins, by default 15 credits for 10000 coins.
 */
using UnityEngine;

using UnityEngine.UI;

public class TradeItem : MonoBehaviour
{

    public Text creditsText;
    public Text coinsText;

    public int credits = 15;
    public int coins = 10000;


    void Start()
    {

    }

    void OnEnable()
    {

        creditsText.text = Money.instance.getFormated(credits);
        coinsText.text = Money.instance.getFormated(coins);
    }

    public void trade()
    {
        // Both checks pass before any change; coins are added first, then the credits are removed
        // under the "Trade" reason.
        if (PremiumMoney.instance.canRemove(credits) && Money.instance.canAdd(coins))
        {
            Analytics.LogEvent("Trade");
            Money.instance.add(coins);
            PremiumMoney.instance.remove(credits,"Trade");
            Sounds.PlayBuySellSucess();

        }
        else
        {
            // Nothing changes when either check fails.
            Sounds.PlayBuySellFailed();
        }

    }

}
