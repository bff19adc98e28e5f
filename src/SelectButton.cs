/*
 * Makes buttons that share a groupName act as a single choice. Each button registers in a static
 * map keyed by group on Awake and leaves it on destroy. select turns off every border in the group
 * before turning on its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectButton : MonoBehaviour {

    /// <summary>
    /// Shared by all instances; a group's list stays in the map, possibly empty, after its buttons
    /// are destroyed.
    /// </summary>
    static Dictionary<string, List<SelectButton>> hash = new Dictionary<string, List<SelectButton>>();

    public string groupName;

    public GameObject borderImage;

	// Use this for initialization
	void Awake () {
        if (!hash.ContainsKey(groupName))
        {
            hash[groupName] = new List<SelectButton>();
        }

        hash[groupName].Add(this);
    }
	
    public void select()
    {
        if (hash.ContainsKey(groupName))
        {
            foreach (var b in hash[groupName])
            {
                b.borderImage.SetActive(false);
            }
        }
        borderImage.SetActive(true);
    }

    void OnDestroy()
    {
        hash[groupName].Remove(this);
    }

}
