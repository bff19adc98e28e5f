// The "Game" scene as a loaded scene holds it, made in code (no scene file exists): the managers
// of the start chain, the catalogue data they read, the starter ship prefab and MenuManager's
// screens. Build is what runs when "Game" loads (Host.OnSceneLoaded("Game", GameScene.Build)); the
// start and the tests both use it. Objects are added with Host.Add, so public fields left null get
// blank placeholders; references between the game's own components are wired here as a scene
// would point them. Screens, popups and buttons that the game turns on start off.
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    public const string StarterShip = "Spaceship";
    public const string ShipFloor = "ss0";
    public static readonly string[] TrophyItems = { "TrophyCoins", "TrophyCollector", "TrophyHunter", "TrophyShips", "TrophyAll" };

    // The whole scene: the ship prefab, then the managers, the catalogues and the screens.
    public static void Build()
    {
        ShipPrefab(StarterShip);
        Host.Scene(() =>
        {
            Managers();
            Catalogue();
            Screens();
        });
    }

    // A starter ship under Objects/Spaceships/<name>: the Spaceship with its swing (Floating), one
    // floor (SpaceshipFloor on a TileMap with its base sprite) whose objects layer is saved by a
    // MapPersistence named ShipFloor.
    public static GameObject ShipPrefab(string name)
    {
        return Host.Prefab("Objects/Spaceships/" + name, root =>
        {
            Spaceship ship = Host.Add<Spaceship>(root);
            ship.cameraSize = 6;
            Floating swing = Host.Add<Floating>(root);
            swing.size = 0.1f;
            swing.speed = 1;

            GameObject floorObject = Host.Object("Floor0", root.transform);
            SpaceshipFloor floor = Host.Add<SpaceshipFloor>(floorObject);
            TileMap tiles = Host.Add<TileMap>(floorObject);
            tiles.lines = 6;
            tiles.cols = 6;
            tiles.height = 2;
            tiles.origin.name = "Origin";
            floor.baseSprite.name = "Base";
            floor.baseSprite.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Dynamic/" + name + "Base");
            floor.baseSprite.transform.localScale = new Vector3(12, 7, 1);

            GameObject layerObject = Host.Object("Objects", floorObject.transform);
            TileMapLayer layer = Host.Add<TileMapLayer>(layerObject);
            layer.spriteLayer = "Objects";
            MapPersistence persistence = Host.Add<MapPersistence>(layerObject);
            persistence.map = layer;
            persistence.preName = ShipFloor;

            ship.floors = new[] { floor };
        });
    }

    // The managers of the start chain, each on its own object, with the values a scene gives them.
    public static void Managers()
    {
        Add<Globals>("Globals");
        Values values = Add<Values>("Values");
        values.awardToCoin = 1;
        values.awardToCredit = 0.001f;
        values.awardToPvPCoin = 0.1f;
        values.awardToEventPt = 0.01f;
        values.awardToXP = 10;

        // No steps: the first start finishes the tutorial at once (and, like every start before
        // Tutorial=1 is saved, begins from wiped prefs).
        TutorialManager tutorial = Add<TutorialManager>("TutorialManager");
        tutorial.screen.SetActive(false);
        tutorial.blockImage.SetActive(false);
        tutorial.nextButton.SetActive(false);
        tutorial.background.SetActive(false);
        tutorial.arrow = Add<Arrow>("Arrow", null, false);
        tutorial.delay = 0.5f;
        tutorial.arrowDelay = 0.5f;

        MultiplayerSocial social = Add<MultiplayerSocial>("MultiplayerSocial");
        social.nickScreen.SetActive(false);
        social.playersScreen.SetActive(false);
        MultiplayerBattleManager battles = Add<MultiplayerBattleManager>("MultiplayerBattleManager");
        battles.waitRoomScreen = Add<MultiplayerWaitRoomScreen>("WaitRoomScreen", null, false);
        Add<SocialController>("SocialController");
        Add<AdsManager>("AdsManager");
        Add<ShopController>("ShopController");
        Add<RemoteConfig>("RemoteConfig");
        Add<Analytics>("Analytics");
        CrossAppManager crossApp = Add<CrossAppManager>("CrossAppManager");
        crossApp.button = new[] { Off("CrossAppButton0"), Off("CrossAppButton1") };
        crossApp.app = new[] { "app1", "app2" };
        crossApp.interval = 5;
        crossApp.showDuration = 30;
        Add<SubscribeManager>("SubscribeManager").interval = 5;
        Add<MapsPersistenceManager>("MapsPersistenceManager");
        Add<DataProcess>("DataProcess").floorsPreNames = new[] { ShipFloor };
        Add<Sounds>("Sounds");
        Add<TimeSystem>("TimeSystem").speed = 0.01f;
        Add<Sun>("Sun").waterColor = new Color(0.2f, 0.4f, 0.8f);

        GameObject cameraObject = Host.Object("Main Camera");
        Camera cam = Host.Add<Camera>(cameraObject);
        cam.orthographicSize = 5;
        cameraObject.transform.position = new Vector3(0, 0, -10);
        MainCamera mainCamera = Host.Add<MainCamera>(cameraObject);
        mainCamera.sensitivity = 1;
        mainCamera.dragSmooth = 4;
        mainCamera.moveSmooth = 4;
        Host.MainCamera(cam);

        Money money = Add<Money>("Money");
        money.valuechange = Add<ValueChangeAnim>("MoneyChange");
        money.dropsAnim = Add<DropsAnim>("MoneyDrops");
        // The coins that fly between a price and the wallet on a payment.
        money.dropsAnim.max = 5;
        money.dropsAnim.dropBase = Host.Prefab("Coin", go =>
        {
            Host.Add<Image>(go);
            Host.Add<Animator>(go);
            DropAnimParticle coin = Host.Add<DropAnimParticle>(go);
            coin.minAcc = coin.maxAcc = coin.alphaSpeed = 1;
        }).GetComponent<DropAnimParticle>();
        money.moneyPerCoin = 1;
        PremiumMoney credits = Add<PremiumMoney>("PremiumMoney");
        credits.valuechange = Add<ValueChangeAnim>("PremiumMoneyChange");
        // Room for the largest pack ShopController sells (15000 credits).
        credits.max = 99999;
        Add<PVPMoney>("PVPMoney").valuechange = Add<ValueChangeAnim>("PVPMoneyChange");

        Stars stars = Add<Stars>("Stars");
        stars.ranks = new Rank[20];
        for (int i = 0; i < stars.ranks.Length; i++) stars.ranks[i] = new Rank();
        stars.bar = Add<BarView>("StarsBar");
        stars.earnAnim.SetActive(false);
        Player player = Add<Player>("Player");
        player.startHP = 100;
        player.startMP = 20;
        player.notification.SetActive(false);

        FreeCoinManager freeCoin = Add<FreeCoinManager>("FreeCoinManager");
        freeCoin.button.SetActive(false);
        freeCoin.button.AddComponent<Animator>();
        freeCoin.interval = 120;
        freeCoin.showDuration = 60;

        MsgManager msg = Add<MsgManager>("MsgManager");
        msg.screen.SetActive(false);
        msg.moneyView = Add<MoneyView>("MsgMoneyView");
        Button(msg.okButton, msg.ok);
        Button(msg.yesButton, msg.yes);
        Button(msg.noButton, msg.no);
        Button(msg.payButton, msg.pay);
        RewardScreen reward = Add<RewardScreen>("RewardScreen");
        reward.screen.SetActive(false);
        reward.reward = Add<SpaceLife.Reward>("Reward");
        Add<LoadingManager>("LoadingManager").view.SetActive(false);

        Add<Spaceships>("Spaceships");
        Add<Weapons>("Weapons");
        Add<Skins>("Skins");
        Add<Bosses>("Bosses");
        Add<NPCS>("NPCS");
        Add<EventManager>("EventManager");
        Add<BattleEventManager>("BattleEventManager").screen.SetActive(false);
        Add<BattleRecordsManager>("BattleRecordsManager").screen.SetActive(false);
        DailyRewardManager daily = Add<DailyRewardManager>("DailyRewardManager");
        daily.screen.SetActive(false);
        daily.scroll.transform.SetParent(daily.screen.transform, false);
        daily.view.SetParent(daily.scroll.transform, false);
        daily.baseItem = Host.Prefab("DailyRewardItem", go =>
        {
            DailyRewardItem day = Host.Add<DailyRewardItem>(go);
            day.blackWhite = Host.Add<BlackWhiteGroup>(go);
            day.reward = Add<SpaceLife.Reward>("Reward", go.transform);
        }).GetComponent<DailyRewardItem>();
        Button(Host.Object("Take", daily.screen.transform), daily.take);
        daily.rewards = "coins=100;coins=250;credits=1";
        TrophyManager trophies = Add<TrophyManager>("TrophyManager");
        trophies.trophyScreen.SetActive(false);
        trophies.trophys = new TrophyAttrs[5];
        string[] trophyNames = { "millionaire", "collector", "hunter", "spaceship_collector", "trophy_collector" };
        for (int i = 0; i < trophies.trophys.Length; i++) trophies.trophys[i] = new TrophyAttrs { text = "trophy_" + trophyNames[i], itemName = TrophyItems[i] };
    }

    // The catalogue entries the start chain reads: the starter ship (owned from the start), the
    // two skins Skins.load makes available, the trophies' items, two monster species with their
    // rarities (TrophyManager counts known species), and the starter spell Spells.load equips. No
    // map is needed to reach the main menu.
    public static void Catalogue()
    {
        ItemsAttrs items = Add<ItemsAttrs>("ItemsAttrs");
        SpaceshipValues ship = Item<SpaceshipValues>(items, StarterShip, ItemType.Spaceship, MoneyType.Money, 0);
        ship.o = Resources.Load<GameObject>("Objects/Spaceships/" + StarterShip);
        ship.startCount = 1;
        ship.maxCount = 1;
        ship.floors = 1;
        ship.capacity = 10;
        ship.materials = 40;
        Item<Skin>(items, "Man", ItemType.Object, MoneyType.None, 0).maxCount = 1;
        Item<Skin>(items, "Woman", ItemType.Object, MoneyType.None, 0).maxCount = 1;
        foreach (string trophy in TrophyItems) Item<ItemValues>(items, trophy, ItemType.Object, MoneyType.None, 0).maxCount = 1;
        items.itemsAttrs = items.GetComponentsInChildren<ItemValues>(true);

        MonsterAttrs monsters = Add<MonsterAttrs>("MonsterAttrs");
        monsters.monsterRarityAttrs = new MonsterRarityAttrs[6];
        for (int i = 0; i < monsters.monsterRarityAttrs.Length; i++)
            monsters.monsterRarityAttrs[i] = new MonsterRarityAttrs { prob = 100 - 15 * i, dropChance = 0.05f * i };
        Monster(monsters, "Blob", MonsterRarity.Common, 1);
        Monster(monsters, "Spike", MonsterRarity.Beta, 1.5f);
        monsters.monstersAttrs = monsters.GetComponentsInChildren<MonsterValues>(true);

        Add<Maps>("Maps");

        Spells spells = Add<Spells>("Spells");
        Spell thunder = Host.Add<Spell>(Host.Object("Thunder", spells.transform));
        thunder.levels = new[] { new SpellLevel { minRank = 1, points = 1, effectLevel = 1, mana = 5 } };
        thunder.power = 10;
        spells.spells = new[] { thunder };
        spells.slotLevels = new[] { 1, 5, 10 };
    }

    // MenuManager with its eight screens (each with its ScreenState, off until shown), the main
    // menu's buttons (Travel, shown once the ship is there, and one per screen), the overlays, the
    // Transition on its transition object, the shop's and the monsters' tab pagers, a back button
    // on every screen but the main one, and the main screen that shows the ship.
    public static void Screens()
    {
        GameObject canvas = Host.Object("Canvas");
        Host.Add<Canvas>(canvas);
        MenuManager menu = Add<MenuManager>("MenuManager");

        Overlay(canvas, menu.transition);
        Transition transition = Host.Add<Transition>(menu.transition);
        transition.cover.SetActive(false);
        transition.altCover.SetActive(false);
        menu.mainScreen.SetActive(false);
        Host.Add<MainScreenManager>(menu.mainScreen);
        Host.Add<SpaceshipScreenManager>(menu.mainScreen);
        Overlay(canvas, menu.background);
        Overlay(canvas, menu.lockScreen);

        Screen(canvas, menu.mainMenu, null, freeCoin: true, player: true, mainScreen: true);
        Host.Add<MainMenuManager>(menu.mainMenu);
        MySpaceshipButton travel = Add<MySpaceshipButton>("Travel", menu.mainMenu.transform);
        travel.button.name = "TravelButton";
        travel.button.transform.SetParent(travel.transform, false);
        Button(travel.button, travel.go);
        Button(Host.Object("MySpaceshipButton", menu.mainMenu.transform), menu.goMyBoatMenu);
        Button(Host.Object("ShopButton", menu.mainMenu.transform), menu.goShopMenu);
        Button(Host.Object("MonstersButton", menu.mainMenu.transform), menu.goFishsMenu);
        Button(Host.Object("OptionsButton", menu.mainMenu.transform), menu.goOptionsMenu);
        Button(Host.Object("PlayersButton", menu.mainMenu.transform), menu.goPlayersMenu);
        Screen(canvas, menu.worldMenu, menu.goMainMenu, player: true, background: true);
        Screen(canvas, menu.mySpaceshipMenu, menu.goMainMenu, mainScreen: true);
        Screen(canvas, menu.mapMenu, menu.goWorldMenu, player: true);
        Screen(canvas, menu.shopMenu, menu.goMainMenu, background: true);
        Host.Add<ShopMenuManager>(menu.shopMenu);
        menu.shopSwap = Pager(menu.shopMenu, 8);
        Screen(canvas, menu.monstersMenu, menu.goMainMenu, background: true);
        Host.Add<MonsterMenuManager>(menu.monstersMenu);
        menu.monsterSwap = Pager(menu.monstersMenu, 3);
        Screen(canvas, menu.optionsMenu, menu.goMainMenu, background: true);
        Screen(canvas, menu.playersMenu, menu.goMainMenu, background: true);
    }

    static void Overlay(GameObject canvas, GameObject overlay)
    {
        overlay.transform.SetParent(canvas.transform, false);
        overlay.SetActive(false);
    }

    static void Screen(GameObject canvas, GameObject screen, UnityEngine.Events.UnityAction back,
        bool freeCoin = false, bool player = false, bool mainScreen = false, bool background = false)
    {
        Overlay(canvas, screen);
        ScreenState state = Host.Add<ScreenState>(screen);
        state.freeCoin = freeCoin;
        state.player = player;
        state.mainScreen = mainScreen;
        state.background = background;
        if (back != null)
        {
            Host.Add<BackButton>(Button(Host.Object("BackButton", screen.transform), back));
        }
    }

    // A tab pager: one page (with its scroll view) per tab, the first shown.
    static SwapMenu Pager(GameObject screen, int tabs)
    {
        SwapMenu swap = Host.Add<SwapMenu>(Host.Object("Tabs", screen.transform));
        swap.pages = new GameObject[tabs];
        swap.scrolls = new ScrollRect[tabs];
        for (int i = 0; i < tabs; i++)
        {
            swap.pages[i] = Host.Object("Page" + i, swap.transform);
            swap.pages[i].SetActive(i == 0);
            swap.scrolls[i] = Host.Add<ScrollRect>(swap.pages[i]);
        }
        return swap;
    }

    public static T Item<T>(ItemsAttrs items, string name, ItemType type, MoneyType moneyType, int value) where T : ItemValues
    {
        T item = Host.Add<T>(Host.Object(name, items.transform));
        item.type = type;
        item.moneyType = moneyType;
        item.value = value;
        item.showName = name.ToLowerInvariant();
        return item;
    }

    static void Monster(MonsterAttrs monsters, string name, MonsterRarity rarity, float awardFactor)
    {
        MonsterValues monster = Host.Add<MonsterValues>(Host.Object(name, monsters.transform));
        monster.showName = name.ToLowerInvariant();
        monster.rarity = rarity;
        monster.level = 1;
        monster.awardFactor = awardFactor;
        monster.maxHP = 20;
        monster.minNumber = 1;
        monster.maxNumber = 3;
        monster.area0 = true;
    }

    // A button on go whose onClick calls the game's method, wired as a scene or prefab wires it
    // (so copies of a prefab call their own object's method); a lambda is a run-time listener.
    public static GameObject Button(GameObject go, UnityEngine.Events.UnityAction click)
    {
        Button button = Host.Add<Button>(go);
        if (click.Target is Object target) Host.Wire(button.onClick, target, click.Method.Name);
        else button.onClick.AddListener(click);
        return go;
    }

    static GameObject Off(string name, Transform parent = null)
    {
        GameObject go = Host.Object(name, parent);
        go.SetActive(false);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        GameObject go = Host.Object(name, parent);
        if (!active) go.SetActive(false);
        return Host.Add<T>(go);
    }
}
