/*
 * Keeps one stack of notice items. noticeItem and noticeMonster look up an item or a monster and
 * forward its sprite, count and max flag to notice. notice clones the template, appends the clone
 * and restacks. Each NoticeItem calls back removeItem and updateItems as it is destroyed, so the
 * remaining items slide up into the freed slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoticeList : MonoBehaviour
{
    static public NoticeList instance;
    public NoticeItem noticeBase;
    List<NoticeItem> items = new List<NoticeItem>();
    static int delay = 3;
    public int maxChilds;
    int delayIteration;
    public float space = 5;
    // Use this for initialization
    void Awake()
    {
        NoticeList.instance = this;
    }

    void Start()
    {
        
    }

    public void noticeItem(string name)
    {
        var v = ItemsAttrs.instance.get(name);
        if (v != null)
        {
            notice(v.getSprite(), v.count, v.isMax());
        }
    }

    public void noticeMonster(string name)
    {
        var v = MonsterAttrs.instance.get(name);

        if (v != null)
        {
            notice(v.sprite, v.quantity, v.isMax());
        }
    }

    public void removeItem(NoticeItem item)
    {
        items.Remove(item);
    }

    public void notice(Sprite s, int q, bool limit)
    {
        NoticeItem o = Instantiate(noticeBase);
        var n = o.GetComponent<NoticeItem>();
        n.transform.SetParent(transform, true);
        n.gameObject.SetActive(true);
        n.build(this, s, q, items.Count, limit);
        items.Add(n);
        // Beyond maxChilds+1 entries the oldest is dropped. DestroyImmediate runs its OnDestroy
        // right away, which removes it from the list before the restack.
        if (items.Count > maxChilds + 1)
        {
            DestroyImmediate(items[0].gameObject);
        }
        updateItems();
    }

    public void updateItems()
    {
        for(var i = 0; i < items.Count; i++)
        {
            var r = noticeBase.GetComponent<RectTransform>();
            // Uses the template's height for every slot, the same formula as NoticeItem.build.
            items[i].targetPos = new Vector2(0, -(r.sizeDelta.y + space) * (i + 0.5f));

        }
    }

}
