// Shared setup of the base's jobs: the start's Game scene (GameScene) with what the base jobs add to it, built
// as a scene holds it: ship prefabs with two editable floors (TileMap, TileMapLayer, EditableLayer,
// MapPersistence), a pet port and the trophy shelf, the Cruiser with a craft table on each floor;
// the catalogue's decor, materials, recipes, pets and ships; the iso tile size, the
// editable layers and the image loader; MySpaceshipManager's screen (Manager on the map view, the
// floor buttons, the decor, pet and ship lists), the shop's ship list, the craft button and
// CraftScreen, the trophy shelf and the trophy popup's close button; the list templates' buttons are
// wired to their row's method (a row's select on the row itself). Pointer input goes through
// Host.Pointer at screen positions from Camera.main, as the EventSystem sends it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class ShipScene
{
    /// <summary>
    /// The item names the tests use; Starter is taken from GameScene so both setups name the same
    /// starter ship.
    /// </summary>
    public const string Starter = GameScene.StarterShip, Cruiser = "Cruiser", Frigate = "Frigate";
    public const string Chair = "Chair", Sofa = "Sofa", Bench = "Workbench";
    public const string Iron = "Iron", Crystal = "Crystal", Gold = "Gold";
    public const string Lamp = "Lamp", Statue = "Statue", Vase = "Vase";
    public const string Dragon = "Dragon", Drone = "Drone";

    /// <summary>
    /// Handles set again by Boot and Build on every start, so tests reach the screens without
    /// searching; a new Boot replaces the previous ones.
    /// </summary>
    public static MenuManager menu;
    public static MsgManager msg;
    public static MySpaceshipManager editor;
    public static Manager manager;
    public static CraftScreen craft;
    public static GameObject craftButton, trophyClose;

    // A fresh start over the folder (a new one when null) into the Game scene with this part added,
    // run to the main menu, as Game.BootGame does.
    public static MenuManager Boot(string folder = null)
    {
        Game.Start(folder);
        // Both handlers are registered before Game.Boot so they run when Game loads;
        // GameScene.Build is registered first, so its objects are in place when Build runs.
        Host.OnSceneLoaded("Game", GameScene.Build);
        Host.OnSceneLoaded("Game", Build);
        Game.Boot();
        // Five frames let the scene load and the main menu come up before the lookups below.
        Host.Frames(5);
        // Single throws when the scene holds no MsgManager or more than one.
        msg = UnityEngine.Object.FindObjectsOfType<MsgManager>().Single();
        return menu = MenuManager.instance;
    }

    // Opens MySpaceshipManager's screen from the main menu's button and lets the camera settle.
    public static void OpenEditor()
    {
        Host.Click(Game.Child(menu.mainMenu, "MySpaceshipButton"));
        Host.Frames(4);
    }

    public static T Find<T>(string name) where T : BaseItem
    {
        // Matches by object name and skips objects that are not active in the hierarchy, such as a
        // list's hidden template; Single throws when no match or several matches remain.
        return UnityEngine.Object.FindObjectsOfType<T>().Single(i => i.name == name && i.gameObject.activeInHierarchy);
    }

    public static ItemValues Item(string name) { return ItemsAttrs.instance.get(name); }

    /// <summary>
    /// Returns null while the message screen is hidden, otherwise the text it currently shows.
    /// </summary>
    public static string Message() { return msg.screen.activeSelf ? msg.text.text : null; }

    public static void Ok() { Host.Click(msg.okButton); }

    // The screen point of a tile of the shown floor's objects layer.
    public static Vector2 TileOnScreen(int i, int j)
    {
        TileMap map = EditableLayers.getMap();
        // tileToPoint gives a world point and WorldToScreenPoint turns it into the pixel position
        // the pointer handlers receive; only x and y are kept in the Vector2.
        return Camera.main.WorldToScreenPoint(map.tileToPoint(i, j));
    }

    /// <summary>
    /// Takes the MapLayer of the first editable layer and casts it, so the cast throws if that
    /// layer is not a TileMapLayer.
    /// </summary>
    public static TileMapLayer Layer() { return (TileMapLayer)EditableLayers.get()[0].GetComponent<MapLayer>(); }

    /// <summary>
    /// A left-button pointer event at p, built with no EventSystem behind it.
    /// </summary>
    static PointerEventData At(Vector2 p) { return new PointerEventData(null) { position = p, button = PointerEventData.InputButton.Left }; }

    // A drag from one screen point to another on target, frame by frame, as the EventSystem sends it.
    public static void Drag(GameObject target, Vector2 from, Vector2 to)
    {
        // The drag begins at from, moves once to the midpoint and once to to, and ends at to;
        // frames run between the steps so per-frame updates happen as they do in play.
        Host.Pointer<IBeginDragHandler>(target, At(from), (h, d) => h.OnBeginDrag(d));
        Host.Frames(1);
        Host.Pointer<IDragHandler>(target, At((from + to) * 0.5f), (h, d) => h.OnDrag(d));
        Host.Frames(1);
        Host.Pointer<IDragHandler>(target, At(to), (h, d) => h.OnDrag(d));
        Host.Pointer<IEndDragHandler>(target, At(to), (h, d) => h.OnEndDrag(d));
        Host.Frames(1);
    }

    // A decor icon of the list dragged onto a tile: pressed where the icon is, let go over the tile.
    public static void DragFromList(string item, int i, int j)
    {
        DragDropObject icon = Find<DragDropObject>(item);
        Drag(icon.gameObject, icon.baseImage.transform.position, TileOnScreen(i, j));
    }

    public static void Tap(Vector2 p)
    {
        // Taps go to the Manager on the map view at screen point p.
        Host.Pointer<IPointerClickHandler>(manager.gameObject, At(p), (h, d) => h.OnPointerClick(d));
    }

    // The Game scene's objects, not yet awake while the scene is built.
    static T One<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().Single(); }

    static void Build()
    {
        // Footprint flags run row by row for each rotation. The chair fills its single tile in
        // both rotations. For the 2x2 sofa, {T,T,F,F} fills the top row and {T,F,T,F} fills the
        // left column. The bench has only one rotation.
        GameObject chair = Decor(Chair, 1, 1, new[] { true }, new[] { true });
        GameObject sofa = Decor(Sofa, 2, 2, new[] { true, true, false, false }, new[] { true, false, true, false });
        GameObject bench = Decor(Bench, 1, 1, new[] { true });
        // The CraftTable component makes the bench the table that the Cruiser's floors place
        // below.
        Host.Add<CraftTable>(bench);
        ShipPrefab(Starter, "ss");
        // Only the Cruiser gets the table. "ss", "cr" and "fr" are the prefixes under which each
        // ship's floors and pet port are saved.
        ShipPrefab(Cruiser, "cr", bench.GetComponent<TileObject>());
        ShipPrefab(Frigate, "fr");
        // The pet port prefab is registered under Generic/SubShipport with a dock sprite and an
        // origin marker.
        Host.Prefab("Generic/SubShipport", root =>
        {
            Host.Add<SpriteRenderer>(Host.Object("Dock", root.transform)).sprite = Resources.Load<Sprite>("Dynamic/Dock");
            Host.Add<SubShipportOrigin>(Host.Object("Origin", root.transform));
        });

        // The prefabs above are registered before this runs, so Catalogue can load the ship
        // prefabs by their paths.
        Host.Scene(() =>
        {
            Catalogue(chair, sofa, bench, Pet(Dragon), Pet(Drone));
            GameObject tiles = Host.Object("TileSize");
            TileSize size = Host.Add<TileSize>(tiles);
            size.p0.transform.position = Vector3.zero;
            size.pw.transform.position = new Vector3(-1, -0.5f, 0);
            size.ph.transform.position = new Vector3(1, -0.5f, 0);
            Game.Add<EditableLayers>("EditableLayers");
            Game.Add<ImageRequestManager>("ImageRequestManager");
            Drops(One<Money>().dropsAnim);
            MenuManager m = One<MenuManager>();
            Editor(m.mySpaceshipMenu);
            Shop(m.shopSwap);
            Craft(m);
            Trophies();
        });
    }

    // The coin drops a purchase plays: where they fly, how many at most.
    static void Drops(DropsAnim drops)
    {
        // At most 10 coins fly, and the DropsAnim's own transform serves as both their view and
        // their target.
        drops.max = 10;
        drops.view = drops.target = drops.transform;
    }

    // A decor item's TileObject: lines x cols tiles, one rotation per footprint (row by row).
    static GameObject Decor(string name, int lines, int cols, params bool[][] footprints)
    {
        return Host.Prefab(name, root =>
        {
            TileObject o = Host.Add<TileObject>(root);
            o.id = name;
            o.lines = lines;
            o.cols = cols;
            o.material = new Material(Shader.Find("Sprites/Outline"));
            // Select's index r numbers the rotations. Each rotation gets its own child view with
            // the sprite Dynamic/<name><r>, and only rotation 0 starts active.
            o.rotations = footprints.Select((space, r) =>
            {
                GameObject view = Host.Object("Rotation" + r, root.transform);
                TileObjectRotation rotation = Host.Add<TileObjectRotation>(view);
                Host.Add<SpriteRenderer>(Host.Object("Sprite", view.transform)).sprite = Resources.Load<Sprite>("Dynamic/" + name + r);
                if (r > 0) view.SetActive(false);
                return new ObjectRotation { o = rotation, space = space };
            }).ToArray();
        });
    }

    static GameObject Pet(string name)
    {
        return Host.Prefab(name, root =>
        {
            SubShip pet = Host.Add<SubShip>(root);
            // Setting a component's name renames its GameObject, so the pet prefab's object
            // carries the pet's name.
            pet.name = name;
            Host.Add<SpriteRenderer>(root).sprite = Resources.Load<Sprite>("Dynamic/" + name);
            Host.Add<CircleCollider2D>(root).radius = 0.3f;
            Host.Add<Animator>(root);
            // The pet's origin object is moved under the prefab root, keeping its local transform,
            // so it belongs to the prefab.
            pet.origin.transform.SetParent(root.transform, false);
        });
    }

    // A ship under Objects/Spaceships/<name>: two floors (6x6 tiles) whose objects layers are
    // editable and saved as <pre>0 and <pre>1, a pet port and the trophy shelf's place; a craft
    // table on each floor when one is given.
    public static GameObject ShipPrefab(string name, string pre, TileObject table = null)
    {
        return Host.Prefab("Objects/Spaceships/" + name, root =>
        {
            Spaceship ship = Host.Add<Spaceship>(root);
            ship.cameraSize = 6;
            ship.floorsLayout = new[] { 1, 1 };
            Floating swing = Host.Add<Floating>(root);
            swing.size = 0.1f;
            swing.speed = 1;
            // The floors array is sized for the two floors the loop builds.
            ship.floors = new SpaceshipFloor[2];
            for (int f = 0; f < 2; f++)
            {
                GameObject floorObject = Host.Object("Floor" + f, root.transform);
                SpaceshipFloor floor = ship.floors[f] = Host.Add<SpaceshipFloor>(floorObject);
                TileMap tiles = Host.Add<TileMap>(floorObject);
                tiles.lines = 6;
                tiles.cols = 6;
                tiles.height = 2;
                // The map's origin object is named and moved under its floor, so it follows that
                // floor.
                tiles.origin.name = "Origin";
                tiles.origin.transform.SetParent(floorObject.transform, false);
                // The base sprite is raised 3 units and scaled 12 by 7 under the floor, and its
                // sprite is Dynamic/<name>Base<f>.
                floor.baseSprite.transform.SetParent(floorObject.transform, false);
                floor.baseSprite.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Dynamic/" + name + "Base" + f);
                floor.baseSprite.transform.localPosition = new Vector3(0, 3, 0);
                floor.baseSprite.transform.localScale = new Vector3(12, 7, 1);

                GameObject layerObject = Host.Object("Objects", floorObject.transform);
                TileMapLayer layer = Host.Add<TileMapLayer>(layerObject);
                layer.spriteLayer = "Objects";
                // When a table is given, it sits at tile (2, 2) of each floor's objects layer.
                if (table != null) layer.tilePlace = new[] { new TilePlace { i = 2, j = 2, tile = table } };
                Host.Add<EditableLayer>(layerObject);
                MapPersistence persistence = Host.Add<MapPersistence>(layerObject);
                persistence.map = layer;
                // The prefix plus the floor index, for example "cr0" and "cr1" for the Cruiser,
                // gives each floor's layer its own save name.
                persistence.preName = pre + f;
            }
            // The port is added and stored as the ship's dragonport in one step; it shares the
            // ship's prefix and works on the Objects layer.
            SubShipport port = ship.dragonport = Host.Add<SubShipport>(Host.Object("Port", root.transform));
            port.preName = pre;
            port.layerName = "Objects";
            // Two limit markers: Min stays at the port's origin and Max sits at local (2, 1).
            port.limits = new[] { Host.Object("Min", port.transform), Host.Object("Max", port.transform) };
            port.limits[1].transform.localPosition = new Vector3(2, 1, 0);
            Host.Add<TrophysPlace>(Host.Object("Trophies", root.transform)).layerName = "Objects";
        });
    }

    static T Add<T>(string name, ItemType type, MoneyType money, int value) where T : ItemValues
    {
        // Each entry becomes a child of the ItemsAttrs object, which is where Catalogue collects
        // entries at its end.
        T item = Host.Add<T>(Host.Object(name, One<ItemsAttrs>().transform));
        item.type = type;
        item.moneyType = money;
        item.value = value;
        // The shown name is the item name in lower case, for example "lamp".
        item.showName = name.ToLowerInvariant();
        return item;
    }

    static CraftRequire[] Needs(params (string material, int count)[] needs)
    {
        return needs.Select(n => new CraftRequire { material = n.material, count = n.count }).ToArray();
    }

    // The catalogue's additions: two decor items owned (2 chairs, 1 sofa) and the craft table,
    // three materials, three recipes, two pets (4 dragons, 3 drones) and the two ships the shop
    // sells; the starter ship's entry points at the prefab registered here.
    static void Catalogue(GameObject chair, GameObject sofa, GameObject bench, GameObject dragon, GameObject drone)
    {
        // A local helper for owned entries of type Object priced at 100 money. The pets also use
        // it, so Dragon and Drone are entered as Object items with owned counts.
        ItemValues Decor(string name, GameObject o, int owned)
        {
            ItemValues item = Add<ItemValues>(name, ItemType.Object, MoneyType.Money, 100);
            item.o = o;
            item.startCount = owned;
            return item;
        }
        Decor(Chair, chair, 2);
        Decor(Sofa, sofa, 1);
        Decor(Bench, bench, 0);
        Add<ItemValues>(Iron, ItemType.Material, MoneyType.Money, 100);
        Add<ItemValues>(Crystal, ItemType.Material, MoneyType.Money, 300);
        Add<ItemValues>(Gold, ItemType.Material, MoneyType.Money, 1000);
        ItemValues lamp = Add<ItemValues>(Lamp, ItemType.Object, MoneyType.Money, 500);
        // The Lamp needs 2 iron and 1 crystal with duration 1, and the Statue needs 1 iron with
        // duration 120; the Vase gets a recipe but its duration is left unset.
        lamp.craftRecipe = Needs((Iron, 2), (Crystal, 1));
        lamp.craftDuration = 1;
        ItemValues statue = Add<ItemValues>(Statue, ItemType.Object, MoneyType.Money, 5000);
        statue.craftRecipe = Needs((Iron, 1));
        statue.craftDuration = 120;
        Add<ItemValues>(Vase, ItemType.Object, MoneyType.Money, 800).craftRecipe = Needs((Crystal, 1), (Gold, 1));
        Decor(Dragon, dragon, 4);
        Decor(Drone, drone, 3);

        // A ship entry loads its prefab by path, so ShipPrefab must already have registered it;
        // maxCount 1 allows one of each ship.
        SpaceshipValues Ship(string name, int value, int rank, params (string, int)[] needs)
        {
            SpaceshipValues ship = Add<SpaceshipValues>(name, ItemType.Spaceship, MoneyType.Money, value);
            ship.o = Resources.Load<GameObject>("Objects/Spaceships/" + name);
            ship.minRank = rank;
            ship.materialRequires = Needs(needs);
            ship.maxCount = 1;
            ship.floors = 2;
            ship.capacity = 20;
            ship.materials = 60;
            return ship;
        }
        // The Cruiser costs 1500, needs rank 1, 3 iron and 1 crystal; the Frigate costs 800, needs
        // rank 3, 2 iron and 1 gold.
        Ship(Cruiser, 1500, 1, (Iron, 3), (Crystal, 1));
        Ship(Frigate, 800, 3, (Iron, 2), (Gold, 1));

        ItemsAttrs items = One<ItemsAttrs>();
        ((SpaceshipValues)items.itemsAttrs.Single(i => i.name == Starter)).o = Resources.Load<GameObject>("Objects/Spaceships/" + Starter);
        // The list is rebuilt from all children, inactive ones included, so the entries added
        // above are found like the existing ones.
        items.itemsAttrs = items.GetComponentsInChildren<ItemValues>(true);
    }

    // A list of BaseItems (T) under parent, one per name, from a template that holds its parts.
    static DynamicList List<T>(Transform parent, string name, string[] names, Action<T> parts) where T : BaseItem
    {
        // The template is made inactive and handed to DynamicList as itemBase along with the row
        // names, so searches limited to active objects skip it.
        GameObject view = Host.Object(name, parent);
        DynamicList list = Host.Add<DynamicList>(view);
        GameObject template = Host.Object(name + "Item", view.transform);
        template.SetActive(false);
        T item = Host.Add<T>(template);
        parts(item);
        list.itemBase = item;
        list.names = names;
        return list;
    }

    static T Part<T>(Component owner, string name) where T : Component
    {
        return Host.Add<T>(Host.Object(name, owner.transform));
    }

    static void Editor(GameObject screen)
    {
        SpaceshipScreenManager edit = Host.Add<SpaceshipScreenManager>(Host.Object("EditMode", screen.transform));
        edit.editMenu = true;
        editor = Host.Add<MySpaceshipManager>(Host.Object("MySpaceship", screen.transform));
        Transform t = editor.transform;

        // Manager is the map view that Tap targets. Its values and colour menu are its own
        // children, the colour menu starts hidden, and its UI area is a child of the editor.
        manager = Host.Add<Manager>(Host.Object("MapView", t));
        manager.values = Host.Add<ManagerValues>(Host.Object("ManagerValues", manager.transform));
        manager.colorsMenu.transform.SetParent(manager.transform, false);
        manager.colorsMenu.SetActive(false);
        manager.UIArea = Host.Object("UIArea", t).GetComponent<RectTransform>();
        editor.manager = manager;
        // Rotate, Remove and Colors call the Manager's own actions; Orange selects the colour
        // 0xFF8000.
        Game.Button(Host.Object("Rotate", t), manager.rotateSelect);
        Game.Button(Host.Object("Remove", t), manager.removeSelect);
        Game.Button(Host.Object("Colors", t), manager.showColors);
        Game.Button(Host.Object("Orange", manager.colorsMenu.transform), () => manager.colorSelect(0xFF8000));

        // The floor list and the floor button templates are moved under the editor and hidden. The
        // button template carries a FloorButton and a SelectButton in group "Floors", and clicking
        // it calls that row's select.
        FloorButtons floors = editor.floorButtons = Host.Add<FloorButtons>(Host.Object("Floors", t));
        floors.ListBase.transform.SetParent(t, false);
        floors.ListBase.SetActive(false);
        floors.buttonBase.transform.SetParent(t, false);
        floors.buttonBase.SetActive(false);
        FloorButton floor = Host.Add<FloorButton>(floors.buttonBase);
        floor.mySpaceship = editor;
        floor.text.transform.SetParent(floor.transform, false);
        SelectButton select = Host.Add<SelectButton>(floors.buttonBase);
        select.groupName = "Floors";
        select.borderImage.transform.SetParent(floor.transform, false);
        Game.Button(floors.buttonBase, floor.select);
        // Items and Spaceships form a second select group, "EditMode". Each is stored on the
        // editor and wired to the editor's matching show method.
        foreach (string mode in new[] { "Items", "Spaceships" })
        {
            SelectButton b = Host.Add<SelectButton>(Host.Object(mode + "Button", t));
            b.groupName = "EditMode";
            b.borderImage.transform.SetParent(b.transform, false);
            if (mode == "Items") Game.Button((editor.itemsButton = b).gameObject, editor.showItems);
            else Game.Button((editor.spaceshipsButton = b).gameObject, editor.showSpaceships);
        }

        editor.itemsView = Host.Object("ItemsView", t);
        // Decor rows get the Manager to drop onto, an icon image, a count text and the items view
        // as their control base.
        editor.itemsList = List<DragDropObject>(editor.itemsView.transform, "Decor", new[] { Chair, Sofa, Bench }, icon =>
        {
            icon.m = manager;
            icon.baseImage = Part<Image>(icon, "Icon");
            icon.countText = Part<Text>(icon, "Count");
            icon.controlBase = editor.itemsView;
        });
        // Pet rows get add and remove buttons that call that same row's add and remove.
        List<SubShipSelectItem>(editor.itemsView.transform, "Pets", new[] { Dragon, Drone }, pet =>
        {
            pet.image = Part<Image>(pet, "Icon");
            pet.quantityText = Part<Text>(pet, "Count");
            pet.addButton = Game.Button(Host.Object("Add", pet.transform), pet.add);
            pet.removeButton = Game.Button(Host.Object("Remove", pet.transform), pet.remove);
        });
        editor.spaceshipsView = Host.Object("SpaceshipsView", t);
        List<SpaceshipSelectItem>(editor.spaceshipsView.transform, "Ships", new[] { Starter, Cruiser, Frigate }, ship =>
        {
            ship.image = Part<Image>(ship, "Image");
            ship.selectedView = Host.Object("Selected", ship.transform);
            // The ship row's own object is its button, so clicking the row calls that row's
            // select.
            Game.Button(ship.gameObject, ship.select);
        });
    }

    static void Shop(SwapMenu tabs)
    {
        // The shop's first page lists the two ships on sale. Each row gets a lock view, a price,
        // XP stars, a buy button wired to buy, an owned view and a material list whose item
        // template is hidden.
        List<SpaceshipItem>(tabs.pages[0].transform, "Spaceships", new[] { Cruiser, Frigate }, ship =>
        {
            Host.Add<BlackWhiteGroup>(ship.gameObject);
            LockedView locked = Host.Add<LockedView>(ship.gameObject);
            locked.view.transform.SetParent(ship.transform, false);
            ship.image = Part<Image>(ship, "Image");
            ship.moneyView = Part<MoneyView>(ship, "Price");
            ship.starsView = Part<StarsView>(ship, "XP");
            ship.buyView = Host.Object("Buy", ship.transform);
            ship.buyButton = Host.Object("BuyButton", ship.buyView.transform);
            Game.Button(ship.buyButton, ship.buy);
            ship.avalibleView = Host.Object("Owned", ship.transform);
            MaterialRequiresView needs = ship.materialsView = Part<MaterialRequiresView>(ship, "Materials");
            needs.view = Host.Object("Needs", needs.transform).transform;
            needs.baseItem = Part<MaterialRequireItem>(needs, "Need");
            needs.baseItem.gameObject.SetActive(false);
        });
    }

    static void Craft(MenuManager m)
    {
        // The craft button sits on the main menu, and craftButton keeps its object so tests can
        // click it.
        CraftButton button = Host.Add<CraftButton>(Host.Object("CraftButton", m.mainMenu.transform));
        button.doneView.transform.SetParent(button.transform, false);
        craftButton = Game.Button(button.gameObject, button.press);

        // CraftScreen is added to the scene with its screen hidden; the table view's next and
        // previous buttons call nextTable and prevTable.
        craft = Game.Add<CraftScreen>("CraftScreen");
        craft.screen.transform.SetParent(craft.transform, false);
        craft.screen.SetActive(false);
        Transform s = craft.screen.transform;
        craft.tableView = Part<CraftTableView>(craft.screen.transform, "Table");
        Game.Button(craft.tableView.nextButton, craft.nextTable).transform.SetParent(craft.tableView.transform, false);
        Game.Button(craft.tableView.prevButton, craft.prevTable).transform.SetParent(craft.tableView.transform, false);
        // One recipe row each for Lamp, Statue and Vase; clicking a row calls its select.
        List<CraftRecipeItem>(s, "Recipes", new[] { Lamp, Statue, Vase }, recipe =>
        {
            recipe.image = Part<Image>(recipe, "Image");
            recipe.bar = Part<BarView>(recipe, "Progress");
            Game.Button(recipe.gameObject, recipe.select);
        });
        // In the item view, the need template and the "more" object start hidden. The four action
        // buttons and the craft time text are moved under the view, and the buttons are wired to
        // craft, take, pay and video.
        CraftItemView item = craft.itemView = Part<CraftItemView>(s, "Item");
        item.itemAnim = Part<Animator>(item, "Anim");
        item.itemBase = Part<CraftRequireItem>(item, "Need");
        item.itemBase.view.transform.SetParent(item.itemBase.transform, false);
        item.itemBase.gameObject.SetActive(false);
        item.moreBase.SetActive(false);
        item.view = Host.Object("Needs", item.transform).transform;
        item.progressBar = Part<BarView>(item, "Progress");
        item.moneyView = Part<MoneyView>(item, "Price");
        foreach (GameObject b in new[] { item.craftButton, item.takeButton, item.payButton, item.videoButton, item.craftTimeText.gameObject })
            b.transform.SetParent(item.transform, false);
        Game.Button(item.craftButton, item.craft);
        Game.Button(item.takeButton, item.take);
        Game.Button(item.payButton, item.pay);
        Game.Button(item.videoButton, item.video);
        // The Close button on the screen calls craft.hide.
        Game.Button(Host.Object("Close", s), craft.hide);
    }

    // The trophy popup's close button and the trophy shelf the ship places.
    static void Trophies()
    {
        TrophyManager trophies = One<TrophyManager>();
        // The trophy screen is moved under the same parent as the menu's transition object.
        trophies.trophyScreen.transform.SetParent(One<MenuManager>().transition.transform.parent, false);
        // A Disable component on the trophy screen supplies the action behind the close button
        // that trophyClose keeps.
        Disable close = Host.Add<Disable>(trophies.trophyScreen);
        trophyClose = Game.Button(Host.Object("Close", trophies.trophyScreen.transform), close.disable);
        Trophys shelf = Game.Add<Trophys>("Trophys");
        // One cup is made for each trophy in TrophyManager, in the same order. Each cup stores its
        // index and uses the sprite named by GameScene.TrophyItems[i], so TrophyItems needs at
        // least that many entries.
        for (int i = 0; i < trophies.trophys.Length; i++)
        {
            GameObject cup = Host.Object("Trophy" + i, shelf.transform);
            Host.Add<SpriteRenderer>(cup).sprite = Resources.Load<Sprite>("Dynamic/" + GameScene.TrophyItems[i]);
            Host.Add<Trophy>(cup).i = i;
        }
    }
}
