using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps a set of named world event flags. A flag is off until set, and get returns false for an
/// unknown name. Only flag names are saved, in order under "e0", "e1" and so on, and load marks
/// each stored name as set.
/// </summary>
public class EventManager : SaveLoad {

    public static EventManager instance;
    
    private bool loaded;

    private Dictionary<string, bool> events = new Dictionary<string, bool>();
	// Use this for initialization
	void Awake ()
    {
        instance = this;
	}

    /// <summary>
    /// An unknown name returns false rather than throwing.
    /// </summary>
    public bool get(string name)
    {
        if (events.ContainsKey(name))
        {
            return events[name];
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Sets the flag to true, and there is no method to clear it.
    /// </summary>
    public void set(string name)
    {
        events[name] = true;
    }




    public override void save()
    {
        // Skipped until load runs, so stored flags cannot be replaced by an empty list.
        if (!loaded) return;

        // c numbers the keys in dictionary order, so their positions may change between saves,
        // which load does not depend on.
        int c = 0;
        SecurePrefs.instance.set("en=", events.Count);
        foreach (KeyValuePair<string, bool> pair in events)
            SecurePrefs.instance.set("e" + c++, pair.Key);
    }

    public override void load()
    {
        int count = SecurePrefs.instance.getInt("en=", 0);
        for(int i = 0; i < count; i++)
        {
            set(SecurePrefs.instance.getString("e" + i, string.Empty));
        }
        loaded = true;
    }
}
