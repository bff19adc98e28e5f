/*
 * The PVP version of the jump generator. Tiles covered by battleEventMap spawn gold "PVP-Event"
 * jumps and other tiles spawn red "PVP" jumps, and the mode alternation takes turns between the
 * two. playerDeath places a skull holding a player name and replay on a random visible valid tile,
 * inside the event region or outside it to match the battle type. PVPSkull objects add and remove
 * themselves here, and that count caps the skulls at maxSkulls.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVPArena : MonsterJumpGenerator {

    public static PVPArena instance;
    public TileObject pvpRed;
    public TileObject pvpGold;
    public TileObject skull;
    public SimpleMapLayer battleEventMap;
    public int maxSkulls = 24;
    private List<PVPSkull> skulls = new List<PVPSkull>();

    private void Awake() {
        instance = this;
    }
    /// <summary>
    /// Re-enabling clears the skull list; skulls still on the map are not counted again.
    /// </summary>
    private void OnEnable() {
        instance = this;
        skulls.Clear();
    }

    //test methods
    public void test() {
        bool isEvent = UnityEngine.Random.value > 0.5f;
        playerDeath(isEvent, (isEvent ? "Event" : "Normal") + UnityEngine.Random.Range(1, 10), null);
    }

    private void OnDisable() {
        instance = null;
    }

    /// <summary>
    /// special marks event tiles, so the base generator's mode decides whether the event or the
    /// normal region is scanned.
    /// </summary>
    public override TileObject getActual(int i, int j, out bool special, out string name) {
        special = battleEventMap != null && battleEventMap.getObject(i, j) != null;
        name = special ? "PVP-Event" : "PVP";
        return special ? pvpGold : pvpRed;
    }

    public void playerDeath(bool isEvent, string name, BattleReplay replay) {
        // New skulls are refused once the count of registered skulls reaches maxSkulls.
        if(skulls.Count >= maxSkulls) {
            return;
        }
        List<Vector2Int> validPos = new List<Vector2Int>();
        for(int i = 0; i < objects.tileMap.lines; i++) {
            for(int j = 0; j < objects.tileMap.cols; j++) {
                if (objects.validObject(skull, i, j)) {
                    if (MainCamera.insideCamera(objects.tileMap.tileToPoint(i, j))) {
                        // Event deaths need a tile covered by battleEventMap. Normal deaths need a
                        // tile outside it, or any tile when there is no event map.
                        if ((isEvent && battleEventMap != null && battleEventMap.getObject(i, j) != null) || (!isEvent && (battleEventMap == null || battleEventMap.getObject(i, j) == null))) {
                            validPos.Add(new Vector2Int(i, j));
                        }
                    }
                }
            }
        }
        int p = Random.Range(0, validPos.Count);
        if (validPos.Count > 0) {
            TileObject obj = Instantiate(skull.gameObject).GetComponent<TileObject>();
            PVPSkull pvps = obj.GetComponent<PVPSkull>();
            pvps.playerName = name;
            pvps.replay = replay;
            objects.placeObject(obj, validPos[p].x, validPos[p].y);
        }
    }

    public void addSkull(PVPSkull skull) {
        skulls.Add(skull);
    }
    
    public void removeSkull(PVPSkull skull) {
        skulls.Remove(skull);
    }

}
