/*
 * Builds one UI entry per name by cloning the itemBase template under group, then keeps those
 * entries in sorted order and shows or hides each one every frame. Awake fills the items list
 * through generate, so OnEnable and Update rely on that list already existing. Sorting uses
 * BaseItem's own ordering, and each entry's sibling index is set to its place in the sorted list
 * so that layout order matches. When multiple is positive, empty "Space" objects pad the group so
 * the entry count is a whole multiple of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemGenerator : MonoBehaviour
{
    public BaseItem itemBase;
    public Transform group;
    public string[] names;
    public string section;
    /// <summary>
    /// Row size used for padding; the default of -1, or any value of zero or below, turns padding
    /// off.
    /// </summary>
    public int multiple = -1;

    private List<BaseItem> items;

    private void Awake()
    {
        generate(names);
    }

    private void OnEnable()
    {
        // Re-sorts on every enable and re-applies sibling indices so display order follows the
        // current sort result.
        items.Sort();
        for(int i = 0; i < items.Count; i++)
            items[i].transform.SetSiblingIndex(i);
    }

    public void generate(string[] names)
    {
        items = new List<BaseItem>();
        foreach (string name in names)
        {
            BaseItem baseItem = Instantiate(itemBase).GetComponent<BaseItem>();
            // Passing true keeps the world position, so the local scale is copied from the
            // template straight after.
            baseItem.transform.SetParent(group, true);
            baseItem.transform.localScale = itemBase.transform.localScale;
            baseItem.name = name;
            baseItem.section = section;

            TutorialButton[] buttons = baseItem.GetComponentsInChildren<TutorialButton>(true);
            foreach(TutorialButton tutorialButton in buttons)
            {
                // Appends the entry name to each tutorial button, including inactive ones, so
                // every entry's buttons end up with different names.
                tutorialButton.name += name;
            }

            // Clones copy the template's active state, so each one is activated explicitly.
            baseItem.gameObject.SetActive(true);

            items.Add(baseItem);
        }

        items.Sort();
        for (int i = 0; i < items.Count; i++)
            items[i].transform.SetSiblingIndex(i);

        if (multiple > 0)
        {
            // Number of fillers needed to reach the next multiple. For example, 7 items with
            // multiple 3 gives 3 - 1 = 2 spaces, making 9 slots. For 6 items the result is 3,
            // which equals multiple, so nothing is added.
            int count = multiple - ((items.Count) % multiple);
            if (count != multiple)
            {
                for (int i = 0; i < count; i++)
                {
                    GameObject go = new GameObject("Space");
                    go.transform.SetParent(group);
                    go.transform.localScale = Vector3.one;
                }
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < items.Count; i++)
        {
            // SetActive is only called when visible() disagrees with the current state, so
            // unchanged entries are not touched each frame.
            if(items[i].visible())
            {
                if (!items[i].gameObject.activeSelf)
                    items[i].gameObject.SetActive(true);
            }
            else
            {
                if (items[i].gameObject.activeSelf)
                    items[i].gameObject.SetActive(false);
            }
        }
    }
}
