/*
 * Keeps the names of defeated bosses in a set and persists them through SecurePrefs, using one key
 * per name in the bosses array.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bosses : SaveLoad
{
    public static Bosses instance;
    public string[] bosses;

    HashSet<string> defeated = new HashSet<string>();
    bool loaded;

    void Awake()
    {
        instance = this;
    }

    public void defeat(string name)
    {
        if (!string.IsNullOrEmpty(name))
            defeated.Add(name);
    }

    public bool isDefeated(string name)
    {
        return defeated.Contains(name);
    }

    /// <summary>
    /// Saving waits until load has run. Only names listed in bosses are written, so a defeated name
    /// that is missing from that array is never stored.
    /// </summary>
    public override void save()
    {
        if (!loaded)
            return;
        foreach(var b in bosses)
        {
            if (isDefeated(b))
                SecurePrefs.instance.set("b" + b + ".d=", 1, false);
        }
    }

    public override void load()
    {
        defeated = new HashSet<string>();
        foreach (var b in bosses)
        {
            // A boss counts as defeated when its key exists; the stored value is not read.
            if (SecurePrefs.instance.hasKey("b" + b + ".d=", false))
                defeated.Add(b);
        }
        loaded = true;
    }
}
