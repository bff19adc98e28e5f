/*
 * Checks and applies consumable items using the ConsumableValues component on each item's object.
 * canUse refuses a day item by day, a night item at night, and any item whose group slot is
 * already taken. use adds a countdown counter for timed items, switches the time of day for day
 * and night items, and logs an analytics event.
 */
using UnityEngine;

public class ConsumableManager : MonoBehaviour {

    /// <summary>
    /// One slot per consumable group, so a ConsumableValues group must be in the range 0 to 9.
    /// </summary>
    public static ConsumableValues[] useGroup = new ConsumableValues[10];

    public ConsumableCounter counterBase;
    public GameObject view;

    /// <summary>
    /// The instance that the static use method builds counters with, set in Awake.
    /// </summary>
    private static ConsumableManager b;

    private System.DateTime t0;

    // Use this for initialization
    void Awake ()
    {
        b = this;
    }


    public static bool canUse(string name)
    {
        ConsumableValues val = ItemsAttrs.instance.get(name).o.GetComponent<ConsumableValues>();

        if (val.type == ConsumableType.Night && TimeSystem.isNight()) return false;
        if (val.type == ConsumableType.Day && !TimeSystem.isNight()) return false;

        return useGroup[val.group] == null;
    }

    public static void use(string name)
    {
        ConsumableValues val = ItemsAttrs.instance.get(name).o.GetComponent<ConsumableValues>();

        //Counter
        if (val.duration > 0)
        {
            GameObject o = Instantiate(b.counterBase.gameObject);
            o.transform.SetParent(b.view.transform, false);
            o.transform.localScale = Vector3.one;
            o.transform.localRotation = Quaternion.identity;

            ConsumableCounter counter = o.GetComponent<ConsumableCounter>();
            counter.build(name);
            o.SetActive(true);
        }

        //Day/Night
        if(val.type == ConsumableType.Day)
        {
            TimeSystem.setToDay();
        }
        if (val.type == ConsumableType.Night)
        {
            TimeSystem.setToNight();
        }

        //Analytics
        if(val.type == ConsumableType.Bait)
        {
            Analytics.LogEvent("Use_Consumable", val.rarity.ToString(), 1);
        }
        else
        {
            Analytics.LogEvent("Use_Consumable", val.type.ToString(), 1);
        }
    }

    public static ConsumableValues inUse(int group)
    {
        return useGroup[group];
    }

}
