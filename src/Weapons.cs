/*
 * Tracks the selected weapon by item name, stored under one SecurePrefs key, and answers rank
 * queries over the weapons in ItemsAttrs that report available.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class Weapons : SaveLoad {

    public static Weapons instance;

    [System.NonSerialized]
    public string actual;
    private bool loaded;

    public void Awake()
    {
        instance = this;
    }

    public override void Start()
    {
        base.Start();
    }

    public void select(string name)
    {
        actual = name;
    }

    public Weapon get()
    {
        // The explicit cast throws InvalidCastException if actual names an item that is not a
        // Weapon.
        return (Weapon)ItemsAttrs.instance.get(actual);
    }

    public int getMax()
    {
        if (TimeSystem.isNight())
            return get().nightMax;
        else
            return get().dayMax;
    }

    public int maxRank()
    {
        // Starting at 0 means the result is 0 when no weapon is available.
        int r = 0;
        List<ItemValues> weps = ItemsAttrs.instance.getItems(ItemType.Weapon);
        foreach(ItemValues i in weps)
        {
            Weapon w = (Weapon)i;
            
            if(w.isAvailable())
                r = Mathf.Max(r, w.rank);
        }

        return r;
    }

    public bool hasRank(int rank)
    {
        List<ItemValues> weps = ItemsAttrs.instance.getItems(ItemType.Weapon);
        foreach (ItemValues i in weps)
        {
            Weapon w = (Weapon)i;

            if (w.isAvailable() && w.rank == rank)
                return true;
        }

        return false;
    }

    public override void save()
    {
        // Guarded until load has run, so an early save cannot replace the stored choice.
        if (!loaded)
            return;

        SecurePrefs.instance.set("aw=", actual);
    }

    public override void load()
    {
        actual = SecurePrefs.instance.getString("aw=");
        loaded = true;
    }
}
