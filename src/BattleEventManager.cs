/*
 * Runs a timed battle event that the player can join. The event's name, color, length, daily
 * battle limit and point-threshold rewards are read from online data. show builds the event screen
 * and offers either joining or fighting, and enterEvent copies the offered event into the active
 * one. Update resets the daily battle count and ends the event when it expires, and addPoints
 * grants each reward whose threshold is crossed. Event progress is written to and read back from
 * secure prefs through save and load.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleEventManager : SaveLoad
{
    /// <summary>
    /// Set in Awake so other code reaches the manager through this static field.
    /// </summary>
    public static BattleEventManager instance;

    public GameObject screen;

    public Image titleImage;
    public Text titleText;
    public Text pointsText;
    public Text battlesText;
    public Text expireText;
    public BattleEventRewardItem baseItem;

    public Transform rewardsView;

    public GameObject enterButton;
    public GameObject battleButton;
    public GameObject exitButton;

    /// <summary>
    /// Total event points; kept after exitEvent's callback until the next enterEvent resets them.
    /// </summary>
    [NonSerialized]
    public int points;
    /// <summary>
    /// Battles started today, counted against the active event's dayBattles limit.
    /// </summary>
    [NonSerialized]
    public int dayBattles;
    /// <summary>
    /// Whole days left until expiry at the last day reset; Update compares the live remaining days
    /// against it to detect a new day.
    /// </summary>
    private int lastBattleDay;

    /// <summary>
    /// The event the player has joined, or null when none is active.
    /// </summary>
    private BattleEventInfo actual;
    /// <summary>
    /// The event offered on the screen, refreshed by each show call; enterEvent makes it the active
    /// one.
    /// </summary>
    private BattleEventInfo cloud;

    /// <summary>
    /// Callback passed to show and invoked with true on enter or exit, or with false on cancel or
    /// when no event exists.
    /// </summary>
    private Action<bool> enterAction;


    /// <summary>
    /// Stays false until load runs, so save cannot overwrite stored progress with empty values.
    /// </summary>
    private bool loaded;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (actual != null)
        {
            // days is the fractional time left until expiry, so a "day" here ends on the expiry
            // clock time rather than at midnight.
            double days = getDays();
            if (days < 0)
            {
                MsgManager.show(TextLang.get("battle_event_end"), MsgMode.Msg);
                points = 0;
                dayBattles = 0;
                actual = null;
            } else if (days < lastBattleDay)
            {
                lastBattleDay = (int)days;
                dayBattles = 0;
                print("reset day battles: " + days);
            }
        }
    }

    /// <summary>
    /// Returns the days left until the active event expires, negative once it has passed, and 0
    /// when no event is active.
    /// </summary>
    private double getDays()
    {
        if (actual != null)
        {
            return actual.expireDate.Subtract(System.DateTime.Now).TotalDays;
        }
        return 0;
    }

    private System.DateTime addDays(long days)
    {
        return System.DateTime.Now.AddDays(days);
    }


    /// <summary>
    /// Builds an event from the online data, or returns null when there is no data or the event is
    /// disabled, except in debug mode. The expiry is set to now plus the given days, so each call
    /// moves it forward. The daily limit defaults to 10.
    /// </summary>
    private BattleEventInfo getCloudEvent()
    {
        JToken data = MultiplayerSocial.instance.getData("BattleEvent/.json");
        if (data == null)
        {
            return null;
        }

        bool enable = data.Value<bool>("enable");
        if (!enable && !Globals.get().debug)
        {
            return null;
        }

        BattleEventInfo info = new BattleEventInfo();
        
        long days = data.Value<long>("days");
        info.expireDate = addDays(days);
        info.dayBattles = (int)(data.Value<long?>("day_battles") ?? 10);
        info.name = data.Value<string>("name");
        info.rewards = new List<BattleEventReward>();
        ColorUtility.TryParseHtmlString(data.Value<string>("color"), out info.color);


        // "rewards" holds the reward count, and each reward sits under "reward_0", "reward_1" and
        // so on, with points, type and item.
        long size = data.Value<long>("rewards");
        print(size);

        for (int i = 0; i < size; i++)
        {
            // A reward entry that is missing or malformed is skipped, and its message is printed,
            // so the remaining rewards still load.
            try{
                BattleEventReward reward = new BattleEventReward();
                reward.points = (int)data["reward_" + i].Value<long>("points");
                // Each reward is built from the text "type=item" ("coins=500", "<item name>=2").
                reward.reward = RewardAttr.build(data["reward_" + i].Value<string>("type") + "=" + data["reward_" + i].Value<string>("item"));
                info.rewards.Add(reward);
            }catch(Exception e) { print(e.Message); }
        }

        return info;
    }

    /// <summary>
    /// If an event is already joined, the callback gets true at once without opening the screen;
    /// otherwise the screen decides the result.
    /// </summary>
    public void getEvent(Action<bool> action)
    {
        if (actual != null)
        {
            if (action != null) action.Invoke(true);
            return;
        }
        show(action);
    }



    public void show()
    {
        show(null);
    }
    /// <summary>
    /// Chooses the screen mode. A joined event shows the battle button, with exit offered only in
    /// debug mode. Otherwise the online event, if any, shows the enter button. With no event, an
    /// error appears and the callback gets false.
    /// </summary>
    public void show(Action<bool> action)
    {
        enterAction = action;
        if (actual != null)
        {
            _show(actual);

            enterButton.SetActive(false);
            battleButton.SetActive(true);
            exitButton.SetActive(Globals.get().debug);
            return;
        }

        cloud = getCloudEvent();
        if (cloud != null)
        {
            _show(cloud);

            enterButton.SetActive(true);
            battleButton.SetActive(false);
            exitButton.SetActive(false);
            return;
        }

        MsgManager.showError(TextLang.get("no_battle_event"));
        if (enterAction != null) enterAction.Invoke(false);
    }



    /// <summary>
    /// Fills the screen from the given event and rebuilds the reward list, marking the rewards
    /// already reached and the next one to reach.
    /// </summary>
    private void _show(BattleEventInfo info)
    {
        screen.SetActive(true);
        int actualReward = getActualReward(info);

        titleImage.color = info.color;
        titleText.text = info.name;
        pointsText.text = points.ToString();
        battlesText.text = battlesLeft().ToString();
        expireText.text = TextLang.get("util") + " " + info.expireDate.ToShortDateString() + " " + info.expireDate.ToShortTimeString();

        int i = 0;
        // Clears the old reward items first. The 999 cap only bounds the loop and is never reached
        // by a normal list.
        while(rewardsView.childCount > 0 && i++ < 999)
        {
            DestroyImmediate(rewardsView.GetChild(0).gameObject);
        }

        for (int i2 = 0; i2 < info.rewards.Count; i2++)
        {
            BattleEventReward reward = info.rewards[i2];
            GameObject o = Instantiate(baseItem.gameObject, rewardsView);
            BattleEventRewardItem b = o.GetComponent<BattleEventRewardItem>();
            // With thresholds 10, 25 and 50 and 30 points, actualReward is 2, so items 0 and 1
            // show as reached and item 2 as the next one.
            b.build(reward, i2 < actualReward, i2 == actualReward);

            o.SetActive(true);
        }
    }

    /// <summary>
    /// Depends on show having set cloud first. actual is assigned before getDays, because getDays
    /// returns 0 while no event is active.
    /// </summary>
    public void enterEvent()
    {
        hide();
        actual = cloud;
        dayBattles = 0;
        points = 0;
        lastBattleDay = (int)getDays();

        if (enterAction != null) enterAction.Invoke(true);
    }

    public void battle()
    {
        hide();
        MultiplayerBattleManager.instance.StartBattle(true);
    }

    public void cancel()
    {
        hide();
        if (enterAction != null) enterAction.Invoke(false);
    }

    public void exitEvent()
    {
        hide();
        actual = null;
        points = 0;
        if (enterAction != null) enterAction.Invoke(true);
    }

    /// <summary>
    /// Returns 0 with no active event; the value goes negative if startBattleEvent is called past
    /// the limit.
    /// </summary>
    public int battlesLeft()
    {
        return actual == null ? 0 : actual.dayBattles - dayBattles;
    }

    public bool hasBattles()
    {
        return battlesLeft() > 0;
    }

    /// <summary>
    /// Returns the index of the first reward whose threshold is above the current points, or the
    /// reward count when all are reached. Thresholds are read in list order.
    /// </summary>
    private int getActualReward(BattleEventInfo info)
    {
        for(int i = 0; i < info.rewards.Count; i++)
        {
            BattleEventReward reward = info.rewards[i];
            if (points < reward.points) return i;
        }
        return info.rewards.Count;
    }

    /// <summary>
    /// Counts one battle against today's limit.
    /// </summary>
    public void startBattleEvent()
    {
        dayBattles++;
        print("day battles: " + dayBattles);
    }

    /// <summary>
    /// Takes the reward index before adding points and then shows every reward crossed. For
    /// example, with 20 points and thresholds 10, 25 and 50, adding 40 shows rewards 1 and 2. Needs
    /// an active event.
    /// </summary>
    public void addPoints(int p)
    {
        int actualReward = getActualReward(actual);

        points += p;
        while(actualReward < actual.rewards.Count && actualReward >= 0 && points >= actual.rewards[actualReward].points)
        {
            RewardAttr r = actual.rewards[actualReward].reward;
            RewardScreen.show(r);
            actualReward++;
        }
    }


    public void hide()
    {
        screen.SetActive(false);
    }

    /// <summary>
    /// Each reward is stored as its kind, item name and count, and the expiry as a DateTime binary
    /// value kept as text.
    /// </summary>
    public override void save()
    {
        if (!loaded) return;
        SecurePrefs.instance.set("bep=", points);
        SecurePrefs.instance.set("be=", actual != null ? 1 : 0);

        if (actual != null)
        {
            SecurePrefs.instance.set("ben=", actual.name);
            SecurePrefs.instance.set("becr=", actual.color.r);
            SecurePrefs.instance.set("becg=", actual.color.g);
            SecurePrefs.instance.set("becb=", actual.color.b);
            SecurePrefs.instance.set("bedb=", actual.dayBattles);
            SecurePrefs.instance.set("bern=", actual.rewards.Count);
            for (int i = 0; i < actual.rewards.Count; i++)
            {
                SecurePrefs.instance.set("ber" + i + ".p=", actual.rewards[i].points);
                SecurePrefs.instance.set("ber" + i + ".c=", actual.rewards[i].reward.count);
                SecurePrefs.instance.set("ber" + i + ".n=", actual.rewards[i].reward.itemName);
                SecurePrefs.instance.set("ber" + i + ".t=", (int)actual.rewards[i].reward.type);
            }

            SecurePrefs.instance.set("bee=", actual.expireDate.ToBinary().ToString());
            SecurePrefs.instance.set("beb=", dayBattles);
            SecurePrefs.instance.set("bel=", lastBattleDay);
        }
    }
    public override void load()
    {
        // Points are read even when no event is stored, so they survive on their own key.
        bool have = SecurePrefs.instance.getInt("be=", 0) == 1;
        points = SecurePrefs.instance.getInt("bep=", 0);

        if (have)
        {
            actual = new BattleEventInfo();
            actual.name = SecurePrefs.instance.getString("ben=", string.Empty);
            actual.color = new Color(SecurePrefs.instance.getFloat("becr=", 0), SecurePrefs.instance.getFloat("becg=", 0), SecurePrefs.instance.getFloat("becb=", 0));
            actual.dayBattles = SecurePrefs.instance.getInt("bedb=", 10);
            actual.rewards = new List<BattleEventReward>();
            int rewards = SecurePrefs.instance.getInt("bern=", 0);
            for (int i = 0; i < rewards; i++)
            {
                BattleEventReward reward = new BattleEventReward();
                reward.points = SecurePrefs.instance.getInt("ber" + i + ".p=", 0);
                reward.reward = new RewardAttr { type = (RewardType)SecurePrefs.instance.getInt("ber" + i + ".t=", 0), itemName = SecurePrefs.instance.getString("ber" + i + ".n=", string.Empty), count = SecurePrefs.instance.getInt("ber" + i + ".c=", 1) };
                actual.rewards.Add(reward);
            }

            // A missing expiry falls back to the current time, so the event runs out on the next
            // Update.
            actual.expireDate = DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString("bee=", System.DateTime.Now.ToBinary().ToString())));

            dayBattles = SecurePrefs.instance.getInt("beb=", 0);
            lastBattleDay = SecurePrefs.instance.getInt("bel=", 0);
        }
        else
        {
            actual = null;
        }
        loaded = true;
    }
}
