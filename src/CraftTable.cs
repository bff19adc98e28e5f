/*
 * Runs one timed craft on a tile object. startCraft records the item and an end time, isDone and
 * getProgress compare that time with the clock, and endCraft shows a one-item reward and clears
 * the slot. The item name and end time persist through SecurePrefs under keys built from the save
 * prefix. Update tells the tutorial each time the done state flips.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CraftTable : TileObjectSaveLoad
{
    [NonSerialized]
    public string crafting;
    [NonSerialized]
    public DateTime t;

    private bool lastDone = false;

    public void startCraft(string item)
    {
        ItemValues v = ItemsAttrs.instance.get(item);

        crafting = item;
        // With the tutorial's FastCrafting trigger set, a craft takes three seconds instead of the
        // item's craftDuration; getProgress checks the same trigger so the bar matches.
        if (TutorialManager.instance.hasTrigger("FastCrafting"))
        {
            t = System.DateTime.Now.AddSeconds(3);
        }
        else
        {
            t = System.DateTime.Now.AddSeconds(v.craftDuration);
        }

        lastDone = false;
    }

    public void endCraft()
    {
        // The reward string has the form item=count, here with a count of one.
        RewardAttr att = RewardAttr.build(crafting + "=" + 1);
        RewardScreen.show(att, true);

        crafting = string.Empty;
    }

    public bool isCrafting()
    {
        return !string.IsNullOrEmpty(crafting);
    }

    public bool isCrafting(string itemName)
    {
        return crafting != null && crafting.Equals(itemName); 
    }

    public TimeSpan getRemainingTime()
    {
        return t.Subtract(System.DateTime.Now);
    }

    public bool isDone()
    {
        return isCrafting() && !(System.DateTime.Now.CompareTo(t) < 0);
    }

    public bool isDone(string itamName)
    {
        return isCrafting(itamName) && !(System.DateTime.Now.CompareTo(t) < 0);
    }

    public float getProgress()
    {
        ItemValues v = ItemsAttrs.instance.get(crafting);

        if (v == null)
        {
            return 0;
        }
        // This is the fraction of the duration already elapsed, clamped to 0..1; a 60 second craft
        // with 15 seconds left gives 1 - 15/60 = 0.75.
        return Mathf.Clamp01(1 - (float)t.Subtract(System.DateTime.Now).TotalSeconds / (TutorialManager.instance.hasTrigger("FastCrafting") ? 3 : v.craftDuration));
    }

    public override void load(string preName , DataHash d)
    {
        crafting = SecurePrefs.instance.getString(preName + ".c" , string.Empty);
        // The end time is stored as DateTime.ToBinary text, and a missing value defaults to the
        // current time.
        t = System.DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString(preName + ".t", System.DateTime.Now.ToBinary().ToString())));

        print("load: " + crafting + " " + t.ToString());
    }

    public override DataHash save(string preName)
    {
        DataHash d = new DataHash();

        SecurePrefs.instance.set(preName + ".c", crafting);
        SecurePrefs.instance.set(preName + ".t", t.ToBinary().ToString());

        print("save: " + crafting + " " + t.ToString());

        return d;
    }

    private void Update()
    {
        // lastDone is false after startCraft and after a fresh load, so a craft that is already
        // finished when loaded also fires CraftingDone.
        if(isCrafting() && lastDone != isDone())
        {
            TutorialManager.instance.set("CraftingDone");
            lastDone = isDone();
        }
    }
}
