/*
 * Base for list entries keyed by an item name; the sort order is MoneyView's price-based value
 * plus the item's orderOffset, lowest first.
 */
using UnityEngine;
using System;

public class BaseItem : MonoBehaviour, IComparable<BaseItem>
{
    /// <summary>
    /// Hides the inherited Object.name, so through a BaseItem reference this is the item key.
    /// </summary>
    public string name;
    public string section;
    public ShowHideArea area;

    public virtual bool visible()
    {
        return true;
    }

    public virtual int getOrder()
    {
        ItemValues v = ItemsAttrs.instance.get(name);
        return MoneyView.getValueOrder(v.moneyType, v.getValue(), v.getOff()) + v.orderOffset;
    }

    public int CompareTo(BaseItem item)
    {
        return getOrder() - item.getOrder();
    }
}
