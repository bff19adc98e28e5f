/*
 * An entry of an NPC's shop: the item and its price in coins.
 */
using System;

[Serializable]
public class ShopItem
{
    public string itemName;
    public int value;
}
