/*
 * Parses one mission requirement from text and then answers questions about it. It can check
 * whether the player meets it, consume it, and work out the shortfall. It also supplies the layout
 * kind, description and sprite for the UI, and estimates an award value. Supported forms:
 * "oneofeach", "name > size", "allrarity = rarity", "BossName = n-Name, d-x, p-x, hp-x",
 * "Available... = item", and "name = count" for a monster or item. A string that matches none of
 * these leaves the fields at their defaults.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionRequireAttr {
    public RequireType type;
    [Space]
    public string name;
    public int count;
    [Space]
    public MonsterRarity rarity;
    [Space]
    public MissionBossInfo boss;
    [Space]
    public float minSize = -1;

    public MissionRequireAttr() { }

    public MissionRequireAttr(string str) {
        str = str.Trim();
        // This check ignores case, and it is made before any split, so the keyword takes no value.
        if (str.ToLower() == "oneofeach") {
            type = RequireType.OneOfEach;
            MonoBehaviour.print("OneOfEach");
            return;
        } else if (str.Contains(">")) {
            string[] s = str.Split('>');
            // A string with more than one '>' fails this test and leaves the fields unset.
            if (s.Length == 2) {
                type = RequireType.MonsterSize;
                name = s[0].Trim();
                minSize = float.Parse(s[1].Trim());
                MonoBehaviour.print("Monster Size " + name + " > " + minSize);
                return;
            }
        } else {
            string[] split = str.Split('=');
            // The string needs exactly one '='; otherwise nothing is parsed.
            if (split.Length == 2) {
                string tipo = split[0].Trim();
                string details = split[1].Trim();
                // This prefix check ignores case, but the Boss and Available checks below are
                // case-sensitive.
                if (tipo.ToLower().StartsWith("allrarity")) {
                    type = RequireType.AllRarity;
                    details = details.ToLower();
                    // Rarity names are matched in lowercase; an unknown name keeps the default
                    // rarity.
                    switch (details) {
                        case "alpha":
                            rarity = MonsterRarity.Alpha;
                            break;
                        case "beta":
                            rarity = MonsterRarity.Beta;
                            break;
                        case "delta":
                            rarity = MonsterRarity.Delta;
                            break;
                        case "gamma":
                            rarity = MonsterRarity.Gamma;
                            break;
                        case "omega":
                            rarity = MonsterRarity.Omega;
                            break;
                        case "lendary":
                            rarity = MonsterRarity.Lendary;
                            break;
                    }
                    MonoBehaviour.print("AllRarity " + rarity.ToString());
                } else if (tipo.StartsWith("Boss")) {
                    type = RequireType.Boss;
                    boss = new MissionBossInfo();
                    // The boss name is the key with the "Boss" text removed. Example: "Boss Dragon
                    // = n-Fire Dragon, d-1.5" gives name "Dragon", showName "Fire Dragon" and
                    // damageFactor 1.5.
                    boss.name = tipo.Replace("Boss", string.Empty).Trim();
                    string[] splitBoss = details.Split(',');
                    foreach (string bossSplit in splitBoss) {
                        // Each part is split on '-', so a show name or number that contains '-'
                        // gives more than two pieces and is skipped.
                        string[] keyValue = bossSplit.Split('-');
                        if (keyValue.Length == 2) {
                            string bossChild = keyValue[0].Trim().ToLower();
                            string bossDescr = keyValue[1].Trim();
                            if (bossChild.Equals("n")) {
                                boss.showName = bossDescr;
                            }
                            if (bossChild.Equals("d")) {
                                boss.damageFactor = float.Parse(bossDescr);
                            } else if (bossChild.Equals("p")) {
                                boss.powerFactor = float.Parse(bossDescr);
                            } else if (bossChild.Equals("hp")) {
                                boss.HPFactor = float.Parse(bossDescr);
                            }
                        }
                    }
                    name = boss.name;
                    MonoBehaviour.print("Boss " + boss.showName + " DMG=" + boss.damageFactor + " POWER=" + boss.powerFactor + " HP=" + boss.HPFactor);
                } else if (tipo.StartsWith("Available")) {
                    type = RequireType.Available;
                    name = details;
                    MonoBehaviour.print("Available " + tipo);
                } else if (MonsterAttrs.instance.get(tipo) != null) {
                    type = RequireType.Monster;
                    name = tipo;
                    count = int.Parse(details);
                    MonoBehaviour.print("Monster " + count + " " + tipo);
                } else if (ItemsAttrs.instance.get(tipo) != null) {
                    type = RequireType.Item;
                    name = tipo;
                    count = int.Parse(details);
                    MonoBehaviour.print("Item " + count + " " + tipo);
                }
            }
        }
    }

    public void process() {
        switch (type) {
            case RequireType.Monster:
                // Only monster, item and one-of-each requirements consume anything; the other
                // kinds are checks only.
                MonsterAttrs.instance.get(name).sub(count);
                break;
            case RequireType.Item:
                // Items are taken away by adding a negative count.
                ItemsAttrs.instance.get(name).add(-count, true, true);
                break;
            case RequireType.OneOfEach:
                MonsterAttrs.instance.removeOneOfEach();
                break;
        }
    }

    public bool valid() {
        switch (type) {
            case RequireType.Monster:
                return MonsterAttrs.instance.get(name).quantity >= count;
            case RequireType.MonsterSize:
                return MonsterAttrs.instance.get(name).sizeRecord > minSize;
            case RequireType.Item:
                return ItemsAttrs.instance.get(name).count >= count;
            case RequireType.Boss:
                // A boss counts as defeated once a SecurePrefs key built from its show name
                // exists.
                return SecurePrefs.instance.hasKey("SpecialMonsterColected: " + boss.showName);
            case RequireType.AllRarity:
                return MonsterAttrs.instance.allRarity(rarity);
            case RequireType.OneOfEach:
                return MonsterAttrs.instance.oneOfEach();
            case RequireType.Available:
                return ItemsAttrs.instance.get(name).isAvailable();
        }
        // Kinds with no check, including an unparsed entry, always pass.
        return true;
    }

    /// <summary>
    /// Positive result = how many more are needed; zero or negative means the requirement is met;
    /// kinds other than monster and item always give 0.
    /// </summary>
    public int diff() {
        switch (type) {
            case RequireType.Monster:
                return count - MonsterAttrs.instance.get(name).quantity;
            case RequireType.Item:
                return count - ItemsAttrs.instance.get(name).count;
        }
        return 0;
    }

    /// <summary>
    /// 0 = icon with a count, 1 = size, 2 = text only, 3 = boss, -1 = no layout for this kind.
    /// </summary>
    public int layoutType() {
        switch (type) {
            case RequireType.Monster:
            case RequireType.Item:
                return 0;
            case RequireType.MonsterSize:
                return 1;
            case RequireType.AllRarity:
            case RequireType.OneOfEach:
                return 2;
            case RequireType.Boss:
                return 3;
        }
        return -1;
    }

    public string getDesc() {
        switch (type) {
            case RequireType.MonsterSize:
                // Example: minSize 2.35 is shown as "> 2.4m" after the localized size label.
                return TextLang.get("size") + ":\n> " + minSize.ToString("F1") + "m";
            case RequireType.Boss:
                return boss.showName;
            case RequireType.AllRarity:
                return TextLang.get("all_rarity");
            case RequireType.OneOfEach:
                return TextLang.get("one_of_each");
        }
        return string.Empty;
    }

    public Sprite getSprite() {
        switch (type) {
            case RequireType.Monster:
            case RequireType.MonsterSize:
            case RequireType.Boss:
                return MonsterAttrs.instance.get(name).sprite;
            case RequireType.Item:
            case RequireType.Available:
                return ItemsAttrs.instance.get(name).getSprite();
        }
        return null;
    }

    public float calcAward(bool sell = false) {
        // Both lookups run for every kind, though each kind uses only one of them.
        ItemValues i = ItemsAttrs.instance.get(name);
        MonsterValues m = MonsterAttrs.instance.get(name);

        if (type == RequireType.Monster) {
            // Example: startValue 50, count 4 and awardToCoin 10 give an award of 20.
            return (m.startValue * count) / Values.instance.awardToCoin;
        } else if (type == RequireType.MonsterSize) {
            // f is where the required size sits between the monster's smallest and largest size; a
            // higher requirement pays more. Example: size range 1–3 and requirement 2 give f =
            // 0.5, which doubles startValue before conversion.
            float f = (minSize - m.minSize) / (m.maxSize - m.minSize);
            return m.startValue / (1 - f) / Values.instance.awardToCoin;
        } else if (type == RequireType.Item) {
            return i.getAward(sell) * count;
        }

        return 0;
    }
}
