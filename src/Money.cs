/*
 * Holds the coin balance and shows it. The stored field keeps the balance plus a fixed offset, and
 * the money property removes it. Each frame, Update logs milestones the first time they are
 * reached, posts the score, and steps the displayed number toward the real balance with comma
 * grouping. add and remove animate the change, clamp the balance and log it. The balance and the
 * highest value reached are saved and loaded through SecurePrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Money : SaveLoad {
    public int max = 99999999;
    public Text text;
    public ValueChangeAnim valuechange;
    public DropsAnim dropsAnim;
    /// <summary>
    /// Balance plus a fixed offset; read and write it only through the money property.
    /// </summary>
    private int _money;
    public float moneyPerCoin;
    public Sprite sprite;

    public static Money instance;
    private bool loaded;
    private int showMoney;
    private int lastMoney;
    private int reached;
    private int lastShowMoney = -1;

    public int money {
        get {
            return _money - 29828934;
        }
        set {
            // An out-of-range value is logged and sets the balance to 0 instead of being clamped.
            if (value < 0 || value > max) {
                Analytics.LogException("Inconsistent data, coins count out of range!", false);
                _money = 29828934;
            } else {
                value = Mathf.Clamp(value, 0, max);
                _money = value + 29828934;
            }
        }
    }

    private void Awake() {
        instance = this;
        // Starting balance used until load replaces it with the saved value.
        money = 2000;
        showMoney = money;
    }

    public override void Update() {
        base.Update();
        if (lastMoney != money) {
            // reached keeps the highest balance seen, so each milestone is logged only once, even
            // after coins are spent and earned again.
            if (money >= 10000 && reached < 10000) {
                Analytics.LogEvent("Money_Reached", "10000", 1);
            }
            if (money >= 100000 && reached < 100000) {
                Analytics.LogEvent("Money_Reached", "100000", 1);
            }
            if (money >= 1000000 && reached < 1000000) {
                Analytics.LogEvent("Money_Reached", "1000000", 1);
            }
            if (money >= 10000000 && reached < 10000000) {
                Analytics.LogEvent("Money_Reached", "10000000", 1);
            }
            if (money > reached) {
                reached = money;
            }
            lastMoney = money;
        }
        SocialController.instance.PostScore(0, money);

        if (lastShowMoney != showMoney) {
            string moneyStr = showMoney.ToString();
            text.text = moneyStr;
            // Commas go in every three digits from the right. Example: "1234567" becomes
            // "1234,567" and then "1,234,567".
            for (int i = moneyStr.Length - 3; i >= 1; i -= 3) {
                text.text = text.text.Insert(i, ",");
            }
            lastShowMoney = showMoney;
        }

        int diff = 1;
        // The counter's step grows with the gap to the real balance. Example: a gap of 3000 gives
        // steps of 200 per frame; within one step it snaps to the exact value.
        if (Mathf.Abs(money - showMoney) >= 10) {
            diff = 2;
        }
        if (Mathf.Abs(money - showMoney) >= 100) {
            diff = 20;
        }
        if (Mathf.Abs(money - showMoney) >= 1000) {
            diff = 200;
        }
        if (Mathf.Abs(money - showMoney) >= 10000) {
            diff = 2000;
        }

        if (money > showMoney + diff) {
            showMoney += diff;
        } else if (money < showMoney - diff) {
            showMoney -= diff;
        } else {
            showMoney = money;
        }
    }

    public override void save() {
        // Nothing is saved before load runs, so the default balance of 2000 cannot overwrite a
        // stored one.
        if (!loaded) {
            return;
        }
        SecurePrefs.instance.set("m=", money, true);
        SecurePrefs.instance.set("mr=", reached, true);
    }

    public override void load() {
        money = SecurePrefs.instance.getInt("m=", money, true);
        reached = SecurePrefs.instance.getInt("mr=", 0, true);
        // The display jumps to the loaded value instead of counting up from the default.
        showMoney = money;
        loaded = true;
    }

    public string getFormated(int value) {
        string valueStr = value.ToString();
        for (int i = valueStr.Length - 3; i >= 1; i -= 3) {
            valueStr = valueStr.Insert(i, ",");
        }
        return valueStr;
    }

    public int normalize(float v) {
        // Rounds up to a multiple of 250. Example: 260 becomes 500, and 250 stays 250.
        return Mathf.CeilToInt(v / 250f) * 250;
    }

    public void add(int total, Transform t = null, bool animTotal = false) {
        instance.valuechange.Animate(total, animTotal ? t : null);
        // One coin drop per started thousand. Example: 2500 coins give 3 drops.
        instance.dropsAnim.play(total / 1000 + 1, t, false);
        // Adding is capped at max and removing is floored at 0, so the setter's range check is
        // never reached from these methods.
        instance.money = Mathf.Min(instance.max, instance.money + total);
        Analytics.logEarnCoins(total);
    }

    public void remove(int total, Transform t = null, string name = "", bool animTotal = false) {
        instance.valuechange.Animate(-total, animTotal ? t : null);
        instance.dropsAnim.play(total / 1000 + 1, t, true);
        instance.money = Mathf.Max(0, instance.money - total);
        Analytics.logSpentCoins(name, total);
    }

    public bool canAdd(int total) {
        // Callers check this before add to avoid losing the amount above max.
        return instance.money + total <= instance.max;
    }

    public bool canRemove(int total) {
        return instance.money - total >= 0;
    }

    public Sprite getSprite() {
        return instance.sprite;
    }

    public float get() {
        return instance.money;
    }

    public int getReached() {
        return instance.reached;
    }

    public float getCoins(int value) {
        // Converts a coin value using moneyPerCoin; getFromCoins does the opposite.
        return value / instance.moneyPerCoin;
    }

    public float getFromCoins(int coins) {
        return coins * instance.moneyPerCoin;
    }

    public void click() {
        // If the global moneyHack flag is set, a click adds 100000 coins; otherwise it opens a
        // menu page, unless a multiplayer view is showing.
        if (Globals.get().moneyHack) {
            add(100000);
        } else if (!MultiplayerSocial.instance.isView()) {
            MenuManager.instance.goDirect("2,7,0");
        }
    }
}
