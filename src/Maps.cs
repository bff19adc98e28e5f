/*
 * Keeps the list of map definitions (MapValues) and the one map instance currently loaded. Lookups
 * by name go through a dictionary built on first use. Locking follows each map's prev link. A map
 * is loaded in two steps: showMap(name) instantiates it inactive and showMap() activates it and
 * starts its music. save and load keep each map's unlocked level and intro flag in SecurePrefs
 * under keys built from the map's array index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Maps : SaveLoad {

    public static Maps instance;
    public new MapValues[] mapsAttrs;
    public Sprite[] cards;

    private Dictionary<string, MapValues> hash;
    private Map map;
    private bool loaded = false;

    private void Awake() {	
        instance = this;
    }

    /// <summary>
    /// Building the dictionary throws if two definitions share a name, and asking for an unknown
    /// name throws KeyNotFoundException.
    /// </summary>
    public MapValues get(string name) {
        if(hash == null) {
            hash = new Dictionary<string, MapValues>();
            for(int i = 0; i < mapsAttrs.Length; i++) {
                MapValues v = mapsAttrs[i];
                hash.Add(v.name, v);
            }
        }
        return hash[name];
    }

    /// <summary>
    /// A map with a prev map is locked unless the prev map's boss is defeated or the global
    /// unlockMaps flag is set. A map with no prev is never locked.
    /// </summary>
    public bool isLocked(string name) {
        MapValues mv = getPrev(name);
        if(mv != null && !string.IsNullOrEmpty(mv.bossName) && Bosses.instance.isDefeated(mv.bossName)) {
            return false;
        }
        if(Globals.instance.unlockMaps) {
            return false;
        }
        return mv != null;
    }

    public MapValues getPrev(string name) {
        MapValues mv = get(name);
        string prev = mv.prev;
        if(!string.IsNullOrEmpty(prev)) {
            return get(prev);
        }
        return null;
    }

    /// <summary>
    /// Returns the first definition whose prev names this map, or null.
    /// </summary>
    public MapValues getNext(string name) {
        foreach(MapValues mva in Maps.instance.mapsAttrs) {
            if(mva.prev == name) {
                return mva;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads the prefab from Resources under Objects/Maps and keeps it inactive, so components such
    /// as MapDoor can register before showMap() activates it.
    /// </summary>
    public void showMap(string name) {
        map = Instantiate(Resources.Load<GameObject>("Objects/Maps/" + name)).GetComponent<Map>();
        map.gameObject.SetActive(false);
    }

    public void exitMap() {
        if(map != null) {
            Destroy(map.gameObject);
            Resources.UnloadUnusedAssets();
            if(map.music != null) {
                ScreenState.resetMusic(1);
            }
        }
    }

    public void showMap() {
        if(map != null) {
            map.gameObject.SetActive(true);
            if(map.music != null) {
                ScreenState.setMusic(map.music, 1);
            }
        }
    }

    public Map getMap() {
        return map;
    }

    public MapValues get() {
        if(map == null) {
            return null;
        }
        return get(map.GetComponent<MapValues>().name);
    }

    public string getMapName() {
        return map.name;
    }

    public override void save() {
        // Skipped until load has run, so defaults never overwrite stored progress.
        if(!loaded) {
            return;
        }
        for(int i = 0; i < mapsAttrs.Length; i++) {
            // A key is written only when it has a non-default value or already exists, so a value
            // reset to zero still overwrites the stored one.
            if(mapsAttrs[i].areaUnlocked > 0 || SecurePrefs.instance.hasKey("map" + i + ".au=")) {
                SecurePrefs.instance.set("map" + i + ".au=", mapsAttrs[i].areaUnlocked);
            }
            if(mapsAttrs[i].intro || SecurePrefs.instance.hasKey("map" + i + ".i=")) {
                SecurePrefs.instance.set("map" + i + ".i=", mapsAttrs[i].intro ? 1 : 0);
            }
        }
    }

    public override void load() {
        // Keys depend on array position, so reordering mapsAttrs changes which stored values each
        // map reads.
        for (int i = 0; i < mapsAttrs.Length; i++) {
            mapsAttrs[i].areaUnlocked = SecurePrefs.instance.getInt("map" + i + ".au=", 0);
            mapsAttrs[i].intro = SecurePrefs.instance.getInt("map" + i + ".i=", 0) == 1;
        }
        loaded = true;
    }

}
