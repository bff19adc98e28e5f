/*
 * Builds one copy of a template entry per name and lays the visible ones out in a horizontal row.
 * With load 0 all copies are made and sorted in Awake; with load above 0, Update makes that many
 * per frame, then sorts and shows them once all exist. After that, every frame re-checks each
 * entry's visible(), toggles it and, with autoLayout, repositions the row and resizes this rect to
 * fit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class DynamicList : MonoBehaviour
{
    public BaseItem itemBase;
    public string[] names;
    public float space;
    /// <summary>
    /// Copies made per frame; 0 means build everything in Awake. It is set back to 0 once batched
    /// loading ends.
    /// </summary>
    public int load = 0;
    public ShowHideArea area;
    public bool autoLayout = true;
    private List<BaseItem> items;
    /// <summary>
    /// Index of the next name to copy during batched loading.
    /// </summary>
    private int loaded;

    void Awake()
    {
        items = new List<BaseItem>();
        if (load == 0)
        {
            foreach (string name in names)
            {
                BaseItem t = Instantiate<BaseItem>(itemBase).GetComponent<BaseItem>();
                t.transform.SetParent(itemBase.transform.parent, false);
                t.transform.localScale = itemBase.transform.localScale;
                t.name = name;
                t.area = area;
                t.gameObject.SetActive(true);
                // Appending the item name keeps each copy's tutorial buttons distinct.
                foreach (TutorialButton tb in t.GetComponentsInChildren<TutorialButton>(true))
                {
                    tb.name = tb.name + name;
                }
                items.Add(t);
            }
            // Sorts through BaseItem.CompareTo, lowest order first.
            items.Sort();
        }
    }

    void Update()
    {
        if (load > 0)
        {
            int i = loaded;
            for (; i < names.Length && i < loaded + load; i++)
            {
                string name = names[i];
                BaseItem t = Instantiate<BaseItem>(itemBase).GetComponent<BaseItem>();
                t.transform.SetParent(itemBase.transform.parent, false);
                t.transform.localScale = itemBase.transform.localScale;
                t.name = name;
                t.area = area;
                foreach (TutorialButton tb in t.GetComponentsInChildren<TutorialButton>(true))
                {
                    tb.name = tb.name + name;
                }
                items.Add(t);
                // Copies stay hidden until all are made and sorted.
                t.gameObject.SetActive(false);
            }
            loaded = i;
            if (loaded == names.Length)
            {
                items.Sort();
                for (int i2 = 0; i2 < items.Count; i2++)
                {
                    items[i2].gameObject.SetActive(items[i2].visible());
                }
                load = 0;
            }
        }
        else
        {
            // Example: with space 10 and two visible entries 100 wide at scale 1, they sit at 10
            // and 120 and the width becomes 230.
            float x = space;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].visible())
                {
                    if (!items[i].gameObject.activeSelf)
                    {
                        items[i].gameObject.SetActive(true);
                    }
                    if (autoLayout)
                    {
                        RectTransform r = items[i].GetComponent<RectTransform>();
                        r.localPosition = new Vector3(x, r.localPosition.y, r.localPosition.z);
                        x += r.rect.width * r.localScale.x + space;
                    }
                }
                else if (items[i].gameObject.activeSelf)
                {
                    items[i].gameObject.SetActive(false);
                }
            }
            if (autoLayout)
            {
                RectTransform rt = GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(x, rt.sizeDelta.y);
            }
        }
    }
}
