/*
 * Adds up experience from three sources: every object loaded from the Resources "Objects/Objects/"
 * folder times its item count, every item saved in secure prefs under the floor and map prefixes,
 * and every spaceship that is available.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataProcess : MonoBehaviour
{

    public static DataProcess instance;

    public string[] floorsPreNames;
    public string[] mapsPreNames;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    public int countXP()
    {
        int xp = 0;

        // Each resource object's name is looked up as an item name, so a resource without a
        // matching item entry would break the sum.
        Object[] objs = Resources.LoadAll("Objects/Objects/");
        foreach (Object o in objs)
        {
            ItemValues item = ItemsAttrs.instance.get(o.name);
            xp += item.getXP() * item.count;
        }

        List<string> names = getPreNames();
        foreach (string name in names)
        {
            // For each prefix, "<prefix>.n=" holds the saved item count, and each item's name sits
            // under "<prefix>,<index>.name=".
            int c = SecurePrefs.instance.getInt(name + ".n=", 0);
            for (int i = 0; i < c; i++)
            {
                string itemName = SecurePrefs.instance.getString(name + "," + i + ".name=", string.Empty);
                xp += ItemsAttrs.instance.get(itemName).getXP();
            }
        }

        List<ItemValues> spaceships = ItemsAttrs.instance.getItems(ItemType.Spaceship);
        foreach(ItemValues item in spaceships)
        {
            if (item.isAvailable())
            {
                xp += item.getXP();
            }
        }


        return xp;
    }

    /// <summary>
    /// Returns a new list, with floor prefixes first and then map prefixes.
    /// </summary>
    public List<string> getPreNames()
    {
        List<string> all = new List<string>(floorsPreNames);
        all.AddRange(mapsPreNames);
        return all;
    }
}
