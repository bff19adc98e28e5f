/*
 * Chooses which monster appears on a tile. For each tile in an unlocked area it caches day and
 * night lists of matching monsters, then makes a weighted random pick from the list for the
 * current time of day. The static f points to the active instance, so the static methods return
 * empty results when no instance is enabled. Update clears the cache whenever the map's unlocked
 * level changes, so newly opened areas get monsters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterMap : MonoBehaviour {

    public int dungeonLevel;
    private List<string>[,] nightMonsters;
    private List<string>[,] dayMonsters;
    private int lastArea;
    private static MonsterMap f;

    private void Start() {
	}

    /// <summary>
    /// The lists are built only while nightMonsters is null. A monster fits a tile when its section
    /// and dungeon level match, it is not a boss, and its area bitmask contains the tile's area bit
    /// or it is a lend monster.
    /// </summary>
    private void updateArrays() {
        Map map = GetComponent<Map>();
        if (nightMonsters == null) {
            nightMonsters = new List<string>[map.areas.tileMap.lines, map.areas.tileMap.cols];
            dayMonsters = new List<string>[map.areas.tileMap.lines, map.areas.tileMap.cols];
            for (int i = 0; i < map.areas.tileMap.lines; i++) {
                for (int j = 0; j < map.areas.tileMap.cols; j++) {
                    nightMonsters[i, j] = new List<string>();
                    dayMonsters[i, j] = new List<string>();
                    // The area index becomes a bit: area 2 gives mask 4, which matches a monster
                    // whose area is 6 (bits 1 and 2).
                    int area = 1 << map.getArea(i, j);
                    if (map.getArea(i, j) != -1 && map.areaUnlocked(i, j)) {
                        foreach (MonsterValues ma in MonsterAttrs.instance.monstersAttrs) {
                            if (ma.section == map.section && ma.dungeonLevel == dungeonLevel && !ma.boss) {
                                if((ma.area & area) != 0 || ma.isLend()) {
                                    if (ma.day) {
                                        dayMonsters[i, j].Add(ma.name);
                                    }
                                    if (ma.night) {
                                        nightMonsters[i, j].Add(ma.name);
                                    }
                                }
                            } 
                        }
                    }
                }
            }
        }
    }

    public static List<string> getMonsters(int i, int j) {
        if(f == null) {
            return new List<string>();
        }
        f.updateArrays();
        // Any exception while indexing, such as a tile outside the grid, gives an empty list.
        try {
            if (!TimeSystem.isNight()) {
                return f.dayMonsters[i, j];
            } else {
                return f.nightMonsters[i, j];
            }
        } catch (System.Exception) {}
        return new List<string>();
    }

    /// <summary>
    /// Weights come from getProb, and monsters of the rarity of the active consumable 0 gain its
    /// boost. With weights 5 and 3 and boost 2 on the second, the draw lies in [0,10): below 5
    /// picks the first, otherwise the second. Before the tutorial ends, only Common or lower
    /// rarities count.
    /// </summary>
    public static string selectMonster(int i, int j) {
        if(f == null) {
            return string.Empty;
        }
        List<string> monsters = getMonsters(i, j);
        if(monsters.Count == 0) {
            return string.Empty;
        }
        MonsterRarity rarity = MonsterRarity.None;
        int boost = 0;
        if (ConsumableManager.inUse(0) != null) {
            rarity = ConsumableManager.inUse(0).rarity;
            boost = ConsumableManager.inUse(0).boost;
        }
        bool haveOne = false;
        int maxProb = 0;
        foreach(string name in monsters) {
            if (!TutorialManager.isFinish() && MonsterAttrs.instance.get(name).rarity > MonsterRarity.Common) {
                continue;
            }
            int prob = MonsterAttrs.instance.getProb(name);
            if (!MonsterAttrs.instance.get(name).isLend() && prob > 0) {
                haveOne = true;
            }
            if (MonsterAttrs.instance.get(name).rarity == rarity) {
                maxProb += (prob + boost);
            } else {
                maxProb += prob;
            }
        }
        // If every candidate is a lend monster or has zero weight, no monster is selected.
        if (!haveOne) {
            return string.Empty;
        }
        int v = Random.Range(0, maxProb);
        foreach(string name in monsters) {
            if (!TutorialManager.isFinish() && MonsterAttrs.instance.get(name).rarity > MonsterRarity.Common) {
                continue;
            }
            int prob = MonsterAttrs.instance.getProb(name);
            int sub = 0;
            if (MonsterAttrs.instance.get(name).rarity == rarity) {
                sub = prob + boost;
            } else {
                sub = prob;
            }
            if (v < sub) {
                return name;
            }
            v -= sub;
        }
        // Reached only if the draw passes every weight; the last listed monster is returned.
        return monsters[monsters.Count - 1];
    }

    /// <summary>
    /// Enabling makes this the active instance and forces the lists to be rebuilt.
    /// </summary>
    private void OnEnable() {
        f = this;
        nightMonsters = null;
    }

    private void Update() {
        if(lastArea != Maps.instance.get().areaUnlocked) {
            nightMonsters = null;
            lastArea = Maps.instance.get().areaUnlocked;
            updateArrays();
        }
    }

}
