/*
 * Sells a reset of the player's element affinity for credits.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetElementItem : MonoBehaviour
{
    public int value;
    public MoneyView moneyView;


    void Start()
    {

    }

    void OnEnable()
    {
        moneyView.Build(MoneyType.Credit, value, 0);
    }

    public void buy()
    {
        // If the affinity is already None, an error is shown and nothing is charged.
        if (Player.instance.affinity == Element.None)
        {
            MsgManager.showError(TextLang.get("already_reset"));
            return;
        }

        // The affinity is cleared only after the credit payment succeeds; AffinityManager is then
        // called with null.
        if (moneyView.buy(MoneyType.Credit, value, 0, "ResetElement"))
        {
            Analytics.LogEvent("BuyResetElement");

            Player.instance.affinity = Element.None;
            AffinityManager.instance.get(null);
        }



    }
}
