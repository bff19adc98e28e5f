// Shared map builder (the world maps' jobs, the PvP map): a fresh start into the start's Game scene (GameScene)
// whose build also holds what the world maps run on, and maps as the game holds them.
// - Boot: as Game.BootGame, but the caller's catalogue entries and maps go into the Game scene's
//   own build (ItemsAttrs and MonsterAttrs build their indexes during the boot, Maps.load reads the
//   saved map keys, MonsterAttrs.Awake derives the area masks), together with the map parts: the
//   tile geometry (TileSize), ImageRequestManager, EditableLayers, ContainerManager (with a
//   container tile), the map screen (MapScreen and its lists, and Manager, the touch surface whose
//   clickLayer is ClickLayer), MapInfoScreen, and a weapon (MapScreen counts the weapons).
// - Map: a map's MapValues entry in Maps.mapsAttrs (its boss also listed in Bosses.bosses), its
//   MapLock card on the world screen, its MonstersSection label on the monsters screen, and its
//   prefab under Objects/Maps/<name>: Map, MapValues, MonsterMap, MonsterJumpGenerator (2-5 s),
//   Landscape and a TileMap with its areas and grounds
//   layers (SimpleMapLayer, area 0 and ground everywhere unless the caller places other blocks)
//   before its objects layer (TileMapLayer, EditableLayer 0, MapPersistence "map<name>"). The
//   caller adds objects at tiles through MapParts (they are placed when the map starts, from the
//   layer's tilePlace).
// - Tap: a tap on a map object as the player's: Manager.OnPointerClick at the screen point of its
//   collider, then Physics2D and SendMessageUpwards("OnClick").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

static class MapScene
{
    public const int ClickLayer = 8;
    // The tile geometry (TileSize): tile (i, j) starts at origin + H*i + W*j; a tile's centre is
    // half a tile up from its start.
    public static readonly Vector2 W = new Vector2(1, 0.5f), H = new Vector2(-1, 0.5f);
    static readonly Vector3 Center = (W + H) / 2;

    public static MenuManager menu;
    public static Manager touch;
    public static MapScreen screen;
    public static MapInfoScreen info;
    public static ContainerManager containers;
    public static readonly Dictionary<string, MapLock> cards = new Dictionary<string, MapLock>();

    // A fresh start (over folder, a new one when null) into the Game scene with the map parts and
    // what scene adds (Item, Monster, Map, and any object); texts are the language's texts (a key
    // with no text reads as the key). Runs to the main menu.
    public static MenuManager Boot(Action scene, Dictionary<string, string> texts = null, string folder = null)
    {
        folder = Game.Start(folder);
        cards.Clear();
        Host.NameLayer("Click", ClickLayer);
        if (texts != null)
        {
            Directory.CreateDirectory(Path.Combine(folder, "Localization"));
            File.WriteAllText(Path.Combine(folder, "Localization", "maps.json"), System.Text.Json.JsonSerializer.Serialize(texts));
        }
        Host.OnSceneLoaded("Game", () => Host.Scene(() =>
        {
            GameScene.Build();
            if (texts != null) Find<Globals>().forceLang = "maps";
            Parts();
            scene?.Invoke();
            ItemsAttrs items = Find<ItemsAttrs>();
            items.itemsAttrs = items.GetComponentsInChildren<ItemValues>(true);
            MonsterAttrs monsters = Find<MonsterAttrs>();
            monsters.monstersAttrs = monsters.GetComponentsInChildren<MonsterValues>(true);
            Maps maps = Find<Maps>();
            maps.mapsAttrs = maps.GetComponentsInChildren<MapValues>(true);
            Bosses bosses = Find<Bosses>();
            bosses.bosses = bosses.bosses.Union(maps.mapsAttrs.Select(m => m.bossName).Where(b => !string.IsNullOrEmpty(b))).ToArray();
        }));
        Game.Boot();
        Host.Frames(5);
        return menu = MenuManager.instance;
    }

    // The scene's object of type T, also while the scene is being built (before its Awake).
    public static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>()[0]; }

    static void Parts()
    {
        menu = Find<MenuManager>();
        TileSize size = Game.Add<TileSize>("TileSize");
        size.p0.transform.position = Vector3.zero;
        size.pw.transform.position = -W;
        size.ph.transform.position = -H;
        Game.Add<ImageRequestManager>("ImageRequestManager");
        Game.Add<EditableLayers>("EditableLayers");
        containers = Game.Add<ContainerManager>("ContainerManager");
        containers.containerBase = Tile<Container>("Container").GetComponent<TileObject>();
        containers.spawnDelay = 600;
        Item<Weapon>("Pistol", ItemType.Weapon);

        GameObject map = menu.mapMenu;
        screen = Host.Add<MapScreen>(map);
        screen.huntCabinList = Host.Add<DynamicList>(Host.Object("Cabins", map.transform));
        screen.dropsList = Host.Add<DynamicList>(Host.Object("Drops", map.transform));
        touch = Host.Add<Manager>(Host.Object("Touch", map.transform));
        touch.values = Host.Add<ManagerValues>(touch.gameObject);
        touch.clickLayer = new LayerMask { value = 1 << ClickLayer };

        info = Host.Add<MapInfoScreen>(Host.Object("MapInfoScreen", map.transform.parent));
        info.screen.transform.SetParent(info.transform, false);
        info.screen.SetActive(false);
        info.mapView.SetParent(info.screen.transform, false);
        info.monsterView.SetParent(info.screen.transform, false);
        info.itemBase = Host.Add<MapMaterialInfoItem>(Host.Object("Material", info.screen.transform));
        info.itemBase.image = Host.Add<UnityEngine.UI.Image>(Host.Object("Icon", info.itemBase.transform));
        info.itemBase.gameObject.SetActive(false);
        Game.Button(Host.Object("Close", info.screen.transform), info.hide);
    }

    // A catalogue item (under ItemsAttrs), its sprite the one under Dynamic/<name>.
    public static T Item<T>(string name, ItemType type) where T : ItemValues
    {
        T item = Host.Add<T>(Host.Object(name, Find<ItemsAttrs>().transform));
        item.type = type;
        item.showName = name.ToLowerInvariant();
        item.sprite = Resources.Load<Sprite>("Dynamic/" + name);
        return item;
    }

    // A monster species (under MonsterAttrs) of the section, in area 0, by day, with a sure drop of
    // each item named.
    public static MonsterValues Monster(string name, MonsterSection section, MonsterRarity rarity = MonsterRarity.Common, params string[] drops)
    {
        MonsterValues m = Host.Add<MonsterValues>(Host.Object(name, Find<MonsterAttrs>().transform));
        m.showName = name.ToLowerInvariant();
        m.section = section;
        m.rarity = rarity;
        m.level = 1;
        m.maxHP = 20;
        m.minNumber = 1;
        m.maxNumber = 3;
        m.area0 = true;
        m.drops.drops = drops.Select(d => new Drop { itemName = d }).ToArray();
        return m;
    }

    // The parts of a map prefab being built, for the caller to add to.
    public class MapParts
    {
        public GameObject root;
        public Map map;
        public TileMap tiles;
        public SimpleMapLayer areas, grounds;
        public TileMapLayer objects;
        public MonsterJumpGenerator spawner;

        // A tile object (Tile<T>) placed on the objects layer at (i, j) when the map starts; answers
        // T on the tile's prefab, for the caller to fill.
        public T Add<T>(string id, int i, int j, bool onHit = false) where T : Component
        {
            T part = Tile<T>(id, true, onHit);
            Place(objects, (onHit ? part.transform.parent : part.transform).GetComponent<TileObject>(), i, j);
            return part;
        }

        // Tile (i, j) in another area than 0, or on water.
        public void Area(int area, int i, int j) { Place(areas, Block<MapAreaBlock>("Area" + area, b => b.area = area), i, j); }
        public void Ground(MonsterTile tile, int i, int j) { Place(grounds, Block<MapGroundBlock>(tile.ToString(), b => b.tile = tile), i, j); }

        static void Place(MapLayer layer, TileObject tile, int i, int j)
        {
            layer.tilePlace = layer.tilePlace.Append(new TilePlace { i = i, j = j, tile = tile }).ToArray();
        }
    }

    static TileObject Block<T>(string id, Action<T> set) where T : Component
    {
        T block = Tile<T>(id, false);
        set(block);
        return block.GetComponent<TileObject>();
    }

    // A 1x1 tile object prefab: TileObject (id, not saved with the layout), its one rotation with a
    // sprite (Dynamic/<id>) over the tile, a collider on ClickLayer over the tile (a child "Click")
    // when click, and T on its root (or the TileObject itself), or on the collider's object when
    // onHit (DialogButton switches its own collider).
    public static T Tile<T>(string id, bool click = true, bool onHit = false) where T : Component
    {
        T part = null;
        Host.Prefab(id, root =>
        {
            TileObject tile = Host.Add<TileObject>(root);
            tile.id = id;
            tile.lines = tile.cols = 1;
            tile.canSave = false;
            GameObject look = Host.Object("Look", root.transform);
            look.transform.localPosition = Center;
            Host.Add<SpriteRenderer>(look).sprite = Resources.Load<Sprite>("Dynamic/" + id);
            tile.rotations = new[] { new ObjectRotation { o = Host.Add<TileObjectRotation>(look), space = new[] { true } } };
            GameObject hit = root;
            if (click)
            {
                hit = Host.Object("Click", root.transform);
                hit.transform.localPosition = Center;
                Host.Add<BoxCollider2D>(hit).size = new Vector2(1, 0.5f);
                Host.SetLayer(hit, ClickLayer);
            }
            part = tile as T ?? Host.Add<T>(onHit ? hit : root);
        });
        return part;
    }

    // A map of the catalogue: its MapValues (showName its name in lower case, hint "hint_<name>"),
    // its card on the world screen (a button: MapLock.go), its label on the monsters screen, and
    // its prefab Objects/Maps/<name> of lines x cols tiles, which build fills.
    public static MapValues Map(string name, string prev = null, string boss = null, MonsterSection section = default,
        int lines = 6, int cols = 6, Action<MapParts> build = null)
    {
        MapValues values = Host.Add<MapValues>(Host.Object(name, Find<Maps>().transform));
        values.name = name;
        values.showName = name.ToLowerInvariant();
        values.hintText = "hint_" + name;
        values.prev = prev;
        values.bossName = boss;

        MapLock card = Host.Add<MapLock>(Host.Object("Map" + name, menu.worldMenu.transform));
        card.mapName = name;
        Host.Add<BlackWhiteGroup>(card.gameObject);
        Game.Button(card.gameObject, card.go);
        cards[name] = card;
        Host.Add<MonstersSection>(Host.Object("Section" + name, menu.monstersMenu.transform)).mapName = name;

        Host.Prefab("Objects/Maps/" + name, root =>
        {
            var p = new MapParts { root = root };
            p.map = Host.Add<Map>(root);
            p.map.name = name;
            p.map.section = section;
            Host.Add<MapValues>(root).name = name;
            Host.Add<MonsterMap>(root);

            GameObject tilesObject = Host.Object("Tiles", root.transform);
            p.tiles = Host.Add<TileMap>(tilesObject);
            p.tiles.lines = lines;
            p.tiles.cols = cols;
            p.tiles.height = 1;
            p.map.areas = p.areas = Layer<SimpleMapLayer>("Areas", tilesObject, Block<MapAreaBlock>("Area0", b => b.area = 0));
            p.map.grounds = p.grounds = Layer<SimpleMapLayer>("Grounds", tilesObject, Block<MapGroundBlock>("Ground", b => b.tile = MonsterTile.Ground));
            p.map.objects = p.objects = Layer<TileMapLayer>("Objects", tilesObject, null);
            Host.Add<EditableLayer>(p.objects.gameObject).i = 0;
            MapPersistence persistence = Host.Add<MapPersistence>(p.objects.gameObject);
            persistence.map = p.objects;
            persistence.preName = "map" + name;

            p.spawner = Host.Add<MonsterJumpGenerator>(root);
            p.spawner.objects = p.objects;
            p.spawner.minDelay = 2;
            p.spawner.maxDelay = 5;

            // The landscape covers the tiles: the camera's limits while the map is shown.
            Landscape land = Host.Add<Landscape>(Host.Object("Landscape", root.transform));
            SpriteRenderer limits = Host.Add<SpriteRenderer>(land.gameObject);
            limits.sprite = Resources.Load<Sprite>("Dynamic/" + name + "Landscape");
            Vector2 min = new Vector2(-lines, 0), max = new Vector2(cols, (lines + cols) * 0.5f + p.tiles.height);
            land.transform.localPosition = (min + max) / 2;
            land.transform.localScale = new Vector3(max.x - min.x, max.y - min.y, 1);
            land.limits = limits;

            build?.Invoke(p);
        });
        return values;
    }

    static T Layer<T>(string name, GameObject tiles, TileObject fill) where T : MapLayer
    {
        T layer = Host.Add<T>(Host.Object(name, tiles.transform));
        layer.spriteLayer = name;
        layer.fill = fill;
        return layer;
    }

    // The object at tile (i, j) of the shown map's objects layer.
    public static TileObject At(int i, int j) { return Maps.instance.getMap().objects.getObject(i, j); }

    // A tap on the object as the player's: pointer down, up and click on the map screen's touch
    // surface (Manager) at the screen point of the object's collider.
    public static void Tap(GameObject target)
    {
        Collider2D hit = target.GetComponentInChildren<Collider2D>();
        Vector3 world = hit.transform.TransformPoint(hit.offset);
        var data = new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(world), button = PointerEventData.InputButton.Left };
        Host.Pointer<IPointerDownHandler>(touch.gameObject, data, (h, d) => h.OnPointerDown(d));
        Host.Pointer<IPointerUpHandler>(touch.gameObject, data, (h, d) => h.OnPointerUp(d));
        Host.Pointer<IPointerClickHandler>(touch.gameObject, data, (h, d) => h.OnPointerClick(d));
    }
}
