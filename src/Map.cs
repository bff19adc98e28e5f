/*
 * Represents one loaded map. Doors, NPC buttons, the boss and the PVP king register themselves
 * with it, and it answers per-tile area and ground queries from grids it builds on first use. On
 * its first Update it may place one container on a random valid tile, and once the tutorial is
 * finished it plays the map's intro once. unlockArea stores the new area level in the map's
 * MapValues, then plays a sequence that pans the camera, opens that area's doors and may reveal
 * the boss. Player progress is kept in the MapValues returned by Maps, not in this component.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour {

    public MonsterSection section;
    public new string name;
    public SimpleMapLayer areas;
    public SimpleMapLayer grounds;
    public MapLayer objects;
    // if this is null, it will use the container base object in the container manager class
    public TileObject container;
    public SoundFade music;

    [Space]
    public bool isPVP = false;

    /// <summary>
    /// Doors grouped by the area they guard; all doors of one area are opened together.
    /// </summary>
    private Dictionary<int,List<MapDoor>> doors = new Dictionary<int, List<MapDoor>>();
    private List<DialogButton> npcs = new List<DialogButton>();
    private Boss boss;
    private PVPKing king;
    /// <summary>
    /// Filled on first use by getArea and getGround; null until then.
    /// </summary>
    private int[,] areaMap;
    private MonsterTile[,] groundMap;
    /// <summary>
    /// Set after the first Update, so the container spawn is tried only once per map instance.
    /// </summary>
    private bool start;

    public void addDoor(MapDoor d) {
        if(!doors.ContainsKey(d.area)) {
            doors[d.area] = new List<MapDoor>();
        }
        doors[d.area].Add(d);
    }

    public void setBoss(Boss boss) {
        this.boss = boss;
    }

    public void addNPC(DialogButton b) {
        npcs.Add(b);
    }

    public void setKing(PVPKing k) {
        king = k;
    }

    private void Update() {
        MapValues attrs = Maps.instance.get(gameObject.GetComponent<MapValues>().name);
        if (!start) {
            bool hasContainer = ContainerManager.getSpawn();
            // A container is placed only when the container manager allows a spawn and the player
            // is not just viewing (isView) the map.
            if (!MultiplayerSocial.instance.isView() && hasContainer) {
                int i = Random.Range(0, objects.tileMap.lines);
                int j = Random.Range(0, objects.tileMap.cols);
                int k = 0;
                var containerBase = container == null ? ContainerManager.getContainerBase() : container;
                // Picks random tiles until one fits, with k counting failures. After 99 rejected
                // tries k reaches 100 and nothing is placed.
                while (!objects.validObject(containerBase, i, j) && k++ < 99) {
                    i = Random.Range(0, objects.tileMap.lines);
                    j = Random.Range(0, objects.tileMap.cols);
                }
                if (k <= 99) {
                    var newContainer = Instantiate(containerBase).GetComponent<TileObject>();
                    objects.placeObject(newContainer, i, j);
                }
            }
            start = true;
        }
        // attrs.intro is saved by Maps, so the intro runs once per map across sessions, and only
        // after the tutorial is finished.
        if (!attrs.intro) {
            if(TutorialManager.isFinish()) {
                StartCoroutine(intro());
                attrs.intro = true;
            }
        }
    }

    /// <summary>
    /// On the first call, fills areaMap from the MapAreaBlock on each object of the areas layer and
    /// destroys that layer, so later calls read only the array. Without an areas layer every tile
    /// reads area 0. Indices outside the grid throw.
    /// </summary>
    public int getArea(int i, int j) {
        if(areaMap == null) {
            if(areas == null) {
                areaMap = new int[objects.tileMap.lines, objects.tileMap.cols];
            } else {
                areaMap = new int[areas.tileMap.lines, areas.tileMap.cols];
                List<TileObject> aux = areas.getObjects();
                foreach (TileObject to in aux) {
                    areaMap[to.i, to.j] = to.GetComponent<MapAreaBlock>().area;
                }
                Destroy(areas.gameObject);
            }
        }
        return areaMap[i, j];
    }

    /// <summary>
    /// Built the same way as getArea, from MapGroundBlock tiles; tiles with no block keep the
    /// enum's default value.
    /// </summary>
    public MonsterTile getGround(int i, int j) {
        if(groundMap == null) {
            if(grounds == null) {
                groundMap = new MonsterTile[objects.tileMap.lines, objects.tileMap.cols];
            } else {
                groundMap = new MonsterTile[grounds.tileMap.lines, grounds.tileMap.cols];
                List<TileObject> aux = grounds.getObjects();
                foreach (TileObject to in aux) {
                    groundMap[to.i, to.j] = to.GetComponent<MapGroundBlock>().tile;
                }
                Destroy(grounds.gameObject);
            }
        }
        return groundMap[i, j];
    }

    /// <summary>
    /// A tile is open when its area is at most the unlocked level: with areaUnlocked 2, areas 0 to
    /// 2 pass and area 3 fails.
    /// </summary>
    public bool areaUnlocked(int i, int j) {
        MapValues attrs = Maps.instance.get(gameObject.GetComponent<MapValues>().name);
        return attrs.areaUnlocked >= getArea(i, j);
    }

    /// <summary>
    /// control is a step counter shared with callbacks. Each callback advances it and the following
    /// loop waits for that change, so camera moves and message dismissals happen in order.
    /// </summary>
    private System.Collections.IEnumerator intro() {
        if(king != null) {
            MenuManager.instance.lockActions();
            yield return new WaitForSeconds(1);
            int control = 0;
            MainCamera.moveToPos(king.transform.position, () => { control = 1; });
            while (control == 0) yield return null;
            yield return new WaitForSeconds(1);
            MenuManager.instance.unlockActions();
            MsgManager.show(TextLang.get("pvp_npc_dialog_0"), MsgMode.Msg);
            MsgManager.show(TextLang.get("pvp_npc_dialog_1"), MsgMode.Msg, null, (yes) => { control = 2; });
            while (control == 1) yield return null;
            MainCamera.unlockMove();
        }
        // NPCs with no intro text are skipped; each other NPC's intro must report completion
        // before the next one starts.
        foreach(DialogButton b in npcs) {
            NPC npc = NPCS.instance.get(b.id);
            if (string.IsNullOrEmpty(npc.introText)) {
                continue;
            }
            MenuManager.instance.lockActions();
            yield return new WaitForSeconds(1);
            int control = 0;
            MenuManager.instance.unlockActions();
            b.showIntro(() => control = 2);
            while (control == 0) yield return null;
        }
    }

    /// <summary>
    /// Needs at least one registered door for the unlocked area, because the camera target is the
    /// average of those doors' centers: doors at x=2 and x=6 give x=4.
    /// </summary>
    private System.Collections.IEnumerator _unlockArea() {
        MapValues map = Maps.instance.get(gameObject.GetComponent<MapValues>().name);
        MenuManager.instance.lockActions();
        int area = map.areaUnlocked;
        int bossArea = map.bossArea;
        Vector3 center = Vector3.zero;
        foreach(MapDoor d in doors[area]) {
            center += d.center.position;
        }
        center *= (1.0f / doors[area].Count);
        int control = 0;
        MainCamera.moveToPos(center, () => { control = 1; });
        while (control == 0) yield return null;
        yield return new WaitForSeconds(1);
        foreach(MapDoor d in doors[area]) {
            d.open();
        }
        bool isAnim = true;
        // Polls once per frame until no door in the area reports a running animation.
        while (isAnim) {
            isAnim = false;
            foreach(MapDoor d in doors[area]) {
                if (d.isAnim()) {
                    isAnim = true;
                    break;
                }
            }
            yield return null;
        }
        yield return new WaitForSeconds(2);
        MenuManager.instance.unlockActions();
        // Input is unlocked so the message can be dismissed, then locked again for the camera
        // release and any boss reveal.
        MsgManager.show(TextLang.get("area_unlocked"), MsgMode.Msg, null, yes => { control = 2; });
        while (control == 1) yield return null;
        MenuManager.instance.lockActions();
        MainCamera.unlockMove();
        if (boss != null && area == bossArea) {
            yield return new WaitForSeconds(1);
            MainCamera.moveToPos(boss.center.position, () => { control = 3; });
            while (control == 2) yield return null;
            yield return new WaitForSeconds(1);
            boss.show();
            yield return new WaitForSeconds(1);
            MenuManager.instance.unlockActions();
            MsgManager.show(TextLang.get("boss_available"), MsgMode.Msg, null, yes => { control = 4; });
            while (control == 3) yield return null;
            MenuManager.instance.lockActions();
            MainCamera.unlockMove();
        }
        MenuManager.instance.unlockActions();
    }

    /// <summary>
    /// The level is stored before the coroutine starts, because _unlockArea reads it back to choose
    /// which doors to open.
    /// </summary>
    public void unlockArea(int i) {
        MapValues map = Maps.instance.get(gameObject.GetComponent<MapValues>().name);
        map.areaUnlocked = i;
        StartCoroutine(_unlockArea());
    }

}
