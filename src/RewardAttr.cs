/*
 * Parses one mission reward in the form "kind = count" and applies it. The kind can be coins,
 * credits, pvp_coins, event_points, xp, card, event, or any item name. A count of "*" derives the
 * amount from the mission's award value, converted into the reward's unit. The rest of the class
 * picks a layout kind and a sprite for the UI, and gives the reward to the right store in process.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RewardAttr {
    public RewardType type;
    public int count;
    public string itemName;

    private static Dictionary<string, int> ta;

    public RewardAttr() {
    }

    public RewardAttr(string str, float award = 0) {
        string[] s = str.Split('=');

        // A string without exactly one '=' leaves the default type and count.
        if (s.Length == 2) {
            string tipo = s[0].Trim().ToLower();
            string countStr = s[1].Trim();

            switch (tipo) {
                case "coins":
                    type = RewardType.Coins;
                    // The award is converted to this currency. Example: MissionAttrs passes 2 × 20
                    // = 40, and an awardToCoin of 10 gives 400 coins for "coins = *".
                    award *= Values.instance.awardToCoin;
                    break;
                case "credits":
                    type = RewardType.Credits;
                    award *= Values.instance.awardToCredit;
                    break;
                case "pvp_coins":
                    type = RewardType.PvPCoins;
                    award *= Values.instance.awardToPvPCoin;
                    break;
                case "event_points":
                    type = RewardType.EventPoints;
                    award *= Values.instance.awardToEventPt;
                    break;
                case "xp":
                    type = RewardType.XP;
                    award *= Values.instance.awardToXP;
                    break;
                case "card":
                    type = RewardType.Card;
                    // The value of a card reward is an area number, not an amount.
                    award = 1;
                    break;
                case "event":
                    type = RewardType.Event;
                    itemName = countStr;
                    award = 1;
                    // For event rewards the value is the event name, so the count is fixed at 1.
                    countStr = "1";
                    break;
                default:
                    type = RewardType.Item;
                    // Any other kind is read as an item name with its original case; the award is
                    // divided by one item's award value, which gives an item count. An unknown item
                    // is skipped below and in process.
                    itemName = s[0].Trim();
                    if (ItemsAttrs.instance.get(itemName) != null) {
                        award /= ItemsAttrs.instance.get(itemName).getAward();
                    }
                    break;
            }

            // "*" uses the derived award rounded to the nearest whole number; any other value must
            // parse as an integer.
            if (countStr.Equals("*")) {
                count = Mathf.RoundToInt(award);
            } else {
                count = int.Parse(countStr);
            }

            switch (type) {
                case RewardType.Coins:
                    MonoBehaviour.print("Coins = " + count);
                    break;
                case RewardType.Credits:
                    MonoBehaviour.print("Credits = " + count);
                    break;
                case RewardType.PvPCoins:
                    MonoBehaviour.print("PvPCoins = " + count);
                    break;
                case RewardType.EventPoints:
                    MonoBehaviour.print("EventPoints = " + count);
                    break;
                case RewardType.XP:
                    MonoBehaviour.print("XP = " + count);
                    break;
                case RewardType.Card:
                    MonoBehaviour.print("Card = " + count);
                    break;
                case RewardType.Event:
                    MonoBehaviour.print("Event = " + itemName);
                    break;
                default:
                    if (ItemsAttrs.instance.get(itemName) != null) {
                        MonoBehaviour.print("Item " + itemName + " = " + count);
                    }
                    break;
            }
        }
    }

    public static RewardAttr build(string str) {
        return new RewardAttr(str);
    }

    public int layoutType() {
        switch (type) {
            case RewardType.Coins:
            case RewardType.Credits:
            case RewardType.PvPCoins:
            case RewardType.EventPoints:
            case RewardType.XP:
                return 0;
            case RewardType.Card:
                return 1;
            default:
                if (ItemsAttrs.instance.get(itemName) != null) {
                    return 1;
                }
                break;
        }
        // -1 for event rewards and unknown items, which have no layout.
        return -1;
    }

    public Sprite getSprite() {
        switch (type) {
            case RewardType.Coins:
                return Money.instance.getSprite();
            case RewardType.Credits:
                return PremiumMoney.instance.getSprite();
            case RewardType.PvPCoins:
                return PVPMoney.instance.getSprite();
            case RewardType.EventPoints:
                return null;
            case RewardType.XP:
                return Stars.instance.sprite;
            case RewardType.Card:
                // A card count is 1-based, so card 1 uses the first sprite.
                return Maps.instance.cards[count - 1];
            default:
                ItemValues i = ItemsAttrs.instance.get(itemName);
                if (i != null) {
                    return i.getSprite();
                }
                break;
        }
        return null;
    }

    public void process() {
        switch (type) {
            case RewardType.Coins:
                Money.instance.add(count);
                break;
            case RewardType.Credits:
                PremiumMoney.instance.add(count);
                break;
            case RewardType.PvPCoins:
                PVPMoney.instance.add(count);
                break;
            case RewardType.EventPoints:
                BattleEventManager.instance.addPoints(count);
                break;
            case RewardType.XP:
                Stars.instance.addStars(count, "Mission");
                break;
            case RewardType.Card:
                // Unlocks the area whose number is stored in count on the current map.
                Maps.instance.getMap().unlockArea(count);
                break;
            case RewardType.Event:
                EventManager.instance.set(itemName);
                break;
            default:
                ItemValues i = ItemsAttrs.instance.get(itemName);
                if (i != null) {
                    // Unknown item names are skipped without an error.
                    i.add(count, true, false);
                }
                break;
        }
    }

    public bool isHide() {
        return type == RewardType.Event;
    }
}
