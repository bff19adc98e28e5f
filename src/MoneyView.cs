/*
 * Shows prices and carries out buys and sells in three currencies (Money, PremiumMoney, PVPMoney)
 * chosen by MoneyType. Every entry point first runs preProcess, which turns Free and Promo into
 * None with value 0. Buying applies the discount fraction off to get the amount charged. The
 * instance buy and sell pick the icon transform matching the currency and forward to the static
 * versions. These check the balance, play a sound, then remove or add money, or report an error
 * through MsgManager. None always succeeds without touching any balance.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyView : MonoBehaviour
{
    public Image normalImage;
    public Image specialImage;
    public Image pvpImage;
    public Text text;
    public GameObject offView;
    public Text offText;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Uses ref so the caller's type and value are rewritten in place.
    /// </summary>
    private static void preProcess(ref MoneyType type, ref int value)
    {
        if (type == MoneyType.Free || type == MoneyType.Promo)
        {
            type = MoneyType.None;
            value = 0;
        }
    }

    public void Build(MoneyType type = MoneyType.Coins, int value = 0, float off = 0)
    {
        preProcess(ref type, ref value);

        if (normalImage != null)
            normalImage.gameObject.SetActive(type == MoneyType.Coins);

        if (specialImage != null)
            specialImage.gameObject.SetActive(type == MoneyType.Credit);

        if (pvpImage != null)
            pvpImage.gameObject.SetActive(type == MoneyType.PVPCoins);

        // Charged price, with a floor of 1. For example, 200 with off 0.25 gives 150, and 1 with
        // off 0.9 rounds to 0 and becomes 1.
        int fValue = Mathf.Max(1, Mathf.RoundToInt(value * (1f - off)));

        if(offView != null)
        {
            // The discount badge is hidden when rounding leaves the price unchanged; for example,
            // 1 with off 0.1 rounds back to 1.
            offView.gameObject.SetActive(off > 0 && fValue != value);
            offText.text = Mathf.RoundToInt(off * 100) + "% Off";
        }

        text.text = type == MoneyType.None ? "FREE" : Money.instance.getFormated(fValue);
    }

    /// <summary>
    /// Returns a sort key: discounted offers first, then Coins by value, then PVPCoins offset by
    /// 999999, then Credit offset by 999999999, while None returns 0. For example, Coins 500 gives
    /// 500, PVP 10 gives 1000009, Credit 5 gives 1000000004, and discounted Coins 500 gives
    /// -999499.
    /// </summary>
    public static int getValueOrder(MoneyType type = MoneyType.Coins, int value = 0, float off = 0)
    {
        preProcess(ref type, ref value);

        if(off > 0)
        {
            return value - 999999;
        }

        if (type == MoneyType.Coins)
        {
            return value;
        }
        else if (type == MoneyType.Credit)
        {
            return value + 999999999;
        }
        else if (type == MoneyType.PVPCoins)
        {
            return value + 999999;
        }
        return 0;
    }

    public bool buy(MoneyType type = MoneyType.Coins, int value = 0, float off = 0, string name = "")
    {
        // t is passed on only to Money.remove; the premium and PVP branches take no transform.
        Transform t = normalImage.transform;
        if (type == MoneyType.Credit)
            t = specialImage.transform;
        else if(type == MoneyType.PVPCoins)
            t = pvpImage.transform;

        return buy(type, value, off, t, name);
    }

    public static bool buy(MoneyType type = MoneyType.Coins, int value = 0, float off = 0, Transform t = null, string name = "")
    {
        preProcess(ref type, ref value);

        int fValue = Mathf.Max(1, Mathf.RoundToInt(value * (1f - off)));

        if (type == MoneyType.Coins)
        {
            if (Money.instance.canRemove(fValue))
            {
                Sounds.PlayBuySellSucess();
                Money.instance.remove(fValue, t, name, false);
                return true;
            }
            else
            {
                MsgManager.showError(TextLang.get("no_money"));
            }
        }
        else if (type == MoneyType.Credit)
        {
            if (PremiumMoney.instance.canRemove(fValue))
            {
                Sounds.PlayBuySellSucess();
                PremiumMoney.instance.remove(fValue, name);
                return true;
            }
            else
            {
                MsgManager.showError(TextLang.get("no_coins"));
            }
        }
        else if (type == MoneyType.PVPCoins)
        {
            if (PVPMoney.instance.canRemove(fValue))
            {
                Sounds.PlayBuySellSucess();
                PVPMoney.instance.remove(fValue, name);
                return true;
            }
            else
            {
                MsgManager.showError(TextLang.get("no_pvp_coins"));
            }
        }
        else
        {
            // Reached for None, which includes Free and Promo after preProcess: it succeeds with
            // the sound and charges nothing.
            Sounds.PlayBuySellSucess();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same price calculation as buy, but with no sound, error or charge; None returns true.
    /// </summary>
    public static bool canBuy(MoneyType type = MoneyType.Coins, int value = 0, float off = 0)
    {
        preProcess(ref type, ref value);
        int fValue = Mathf.Max(1, Mathf.RoundToInt(value * (1f - off)));

        if (type == MoneyType.Coins)
        {
            return Money.instance.canRemove(fValue);
        }
        else if (type == MoneyType.Credit)
        {
            return PremiumMoney.instance.canRemove(fValue);
        }
        else if (type == MoneyType.PVPCoins)
        {
            return PVPMoney.instance.canRemove(fValue);
        }

        return true;
    }

    /// <summary>
    /// Charges straight away with no balance check, sound or message, so pair it with canBuy.
    /// </summary>
    public static void process(MoneyType type = MoneyType.Coins, int value = 0, float off = 0, Transform t = null, string name = "")
    {
        preProcess(ref type, ref value);
        int fValue = Mathf.Max(1, Mathf.RoundToInt(value * (1f - off)));

        if (type == MoneyType.Coins)
        {
            Money.instance.remove(fValue, t, name, false);
        }
        else if (type == MoneyType.Credit)
        {
            PremiumMoney.instance.remove(fValue, name);
        }
        else if (type == MoneyType.PVPCoins)
        {
            PVPMoney.instance.remove(fValue, name);
        }
    }

    public bool sell(MoneyType type = MoneyType.Coins, int value = 0)
    {
        Transform t = normalImage.transform;
        if (type == MoneyType.Credit)
            t = specialImage.transform;
        else if (type == MoneyType.PVPCoins)
            t = pvpImage.transform;

        return sell(type, value, t);
    }

    /// <summary>
    /// Sales add the full value with no discount, and a refused add shows the same message keys
    /// used for failed purchases.
    /// </summary>
    public static bool sell(MoneyType type = MoneyType.Coins, int value = 0, Transform t = null)
    {
        preProcess(ref type, ref value);

        if (type == MoneyType.Coins)
        {
            if (Money.instance.canAdd(value))
            {
                Sounds.PlayBuySellSucess();
                Money.instance.add(value, t, false);
                return true;
            }
            else
            {
                MsgManager.showError(TextLang.get("no_money"));
            }
        }
        else if (type == MoneyType.Credit)
        {
            if (PremiumMoney.instance.canAdd(value))
            {
                Sounds.PlayBuySellSucess();
                PremiumMoney.instance.add(value);
                return true;
            }
            else
            {
                MsgManager.showError(TextLang.get("no_coins"));
            }
        }
        else if (type == MoneyType.PVPCoins)
        {
            if (PVPMoney.instance.canAdd(value))
            {
                Sounds.PlayBuySellSucess();
                PVPMoney.instance.add(value);
                return true;
            }
            else
            {
                MsgManager.showError(TextLang.get("no_pvp_coins"));
            }
        }
        else
        {
            Sounds.PlayBuySellSucess();
            return true;
        }

        return false;
    }
}
