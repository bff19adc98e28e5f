// Shared setup of the shop's items, weapons, skins and trades and the markets: the start's Game scene (GameScene) with, in the same scene
// (MonsterAttrs derives each species' value in Awake, so the catalogue entries must be there
// then), the shop's lists (ItemGenerator rows of items on tab 1, weapons on tab 2, skins on tab 3;
// two trade offers, each a button, on the wallet tab 7), the craft screen with its materials list
// (opened by the ship menu's craft button; the starter ship carries one CraftTable), the monsters
// menu's list, the market (StockManager) and the info popups (WeaponInfoScreen,
// MonsterInfoScreen); the catalogue entries those show; and, where a test asks, a saved game, a
// remote config or tutorial steps whose triggers make items free. Rows are made from inactive
// templates, as ItemGenerator expects, whose buttons call the row's methods (buy, select and sell
// on those objects of the row; a material's sale and the info popups on the row itself).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class ShopItemScene
{
    /// <summary>
    /// Shared by every test that uses this scene; Start overwrites menu, msg and sounds, and the
    /// Build hook assigns the lists, screens and buttons below each time a Game scene is built.
    /// </summary>
    public static MenuManager menu;
    public static MsgManager msg;
    public static Sounds sounds;
    public static ItemGenerator items, weapons, skins, materials, monsters;
    public static TradeItem[] trades;
    public static CraftScreen craft;
    public static GameObject craftButton, modeButton;
    public static WeaponInfoScreen weaponInfo;
    public static MonsterInfoScreen monsterInfo;
    public static StockManager stock;

    // A fresh start (over a saved game, tutorial done, when saved is given; with the remote config
    // given (JSON) on the server; with one tutorial step per item of free, each waiting for that
    // item's purchase), run to the main menu.
    public static void Start(Action<SecurePrefs> saved = null, string remote = null, params string[] free)
    {
        // The remote config file goes into the server folder before Game.Boot, so it is already on
        // disk when the game starts.
        string server = Path.Combine(Game.Start(), "server");
        Directory.CreateDirectory(server);
        if (remote != null) File.WriteAllText(Path.Combine(server, "remote_config.json"), remote);
        // The hook is registered ahead of Game.Boot so the shop objects are built when the Game
        // scene loads; free is captured here for the tutorial steps.
        Host.OnSceneLoaded("Game", () => Build(free));
        Game.Boot();
        // Tutorial is written before the callback runs, so a test's saved callback can still
        // overwrite it.
        if (saved != null)
        {
            SecurePrefs.instance.set("Tutorial", 1);
            saved(SecurePrefs.instance);
        }
        // Five frames take the start to the main menu; Single then throws unless exactly one
        // MsgManager and one Sounds exist.
        Host.Frames(5);
        menu = MenuManager.instance;
        msg = UnityEngine.Object.FindObjectsOfType<MsgManager>().Single();
        sounds = UnityEngine.Object.FindObjectsOfType<Sounds>().Single();
    }

    // A shop tab, through the deep link the wallet icons and hints use.
    public static void Shop(int tab)
    {
        // Shop(7) sends "2,7,0" to goDirect; the two frames let the tab switch finish before a
        // test looks at its rows.
        Host.Do(() => menu.goDirect("2," + tab + ",0"));
        Host.Frames(2);
    }

    /// <summary>
    /// Searches list.group with inactive rows included, because the templates are inactive; Single
    /// throws on a missing or duplicated name.
    /// </summary>
    public static T Row<T>(ItemGenerator list, string name) where T : BaseItem
    {
        return list.group.GetComponentsInChildren<T>(true).Single(r => r.name == name);
    }

    public static string Price(MoneyView view) { return view.text.text; }

    static void Build(string[] free)
    {
        // The table is parented to the starter ship's Floor0 with worldPositionStays false, so it
        // keeps its local placement on that floor.
        GameObject ship = GameScene.ShipPrefab(GameScene.StarterShip);
        Host.Prefab("CraftTable", go => Host.Add<CraftTable>(go)).transform.SetParent(Game.Child(ship, "Floor0").transform, false);
        // The order is read by index in Screens: 0 items, 1 weapons, 2 skins, 3 materials, 4
        // monsters.
        var rows = new BaseItem[]
        {
            // Items stack, so their rows have no "owned" view and keep the buy button.
            Template<Item>("ItemRow", (row, go) => { row.moneyView = View(go); row.availableView = null; Game.Button(row.buyButton, row.add); Locked(go); }),
            Template<WeaponItem>("WeaponRow", (row, go) =>
            {
                // The materials view's baseItem is a Require template, one of which is made per
                // material the weapon needs.
                row.weaponView = Host.Add<WeaponView>(Host.Object("Weapon", go.transform));
                row.moneyView = View(go);
                row.materialsView = Host.Add<MaterialRequiresView>(Host.Object("Materials", go.transform));
                row.materialsView.baseItem = Host.Prefab("Require", r => Host.Add<MaterialRequireItem>(r)).GetComponent<MaterialRequireItem>();
                Game.Button(row.buyButton, row.buy);
                Game.Button(go, row.showInfo);
                Locked(go);
            }),
            Template<SkinItem>("SkinRow", (row, go) => { row.moneyView = View(go); Game.Button(row.buyButton, row.buy); Game.Button(row.selectButton, row.select); }),
            Template<MaterialItem>("MaterialRow", (row, go) => { row.moneyView = View(go); Game.Button(go, row.sell); }),
            Template<MonsterItem>("MonsterRow", (row, go) =>
            {
                // A monster row has two MoneyView children, both named "Price": one for moneyView
                // and one for sellMoneyView.
                row.monsterView = Host.Add<MonsterView>(Host.Object("Monster", go.transform));
                row.moneyView = View(go);
                row.sellMoneyView = View(go);
                row.oscillationView = Host.Add<OscillationView>(Host.Object("Oscillation", go.transform));
                row.oscillationView2 = Host.Add<OscillationView>(Host.Object("Oscillation2", go.transform));
                Host.Add<BlackWhiteGroup>(go);
                Game.Button(row.sellButton, row.remove);
                Game.Button(go, row.showInfo);
            }),
        };
        // Templates for the entries of the monster info popup's skill and drop lists.
        MonsterSkillItem skill = Host.Prefab("SkillItem", go => Host.Add<MonsterSkillItem>(go)).GetComponent<MonsterSkillItem>();
        MapMaterialInfoItem drop = Host.Prefab("DropItem", go => Host.Add<MapMaterialInfoItem>(go)).GetComponent<MapMaterialInfoItem>();
        // The GameScene managers, catalogue and screens are built first, because Catalogue and
        // Screens below find TutorialManager, ItemsAttrs, MonsterAttrs and MenuManager with
        // Single.
        Host.Scene(() =>
        {
            GameScene.Managers();
            GameScene.Catalogue();
            GameScene.Screens();
            Catalogue(free);
            Screens(rows, skill, drop);
        });
    }

    static T Template<T>(string name, Action<T, GameObject> build) where T : BaseItem
    {
        // row is assigned inside the callback, so the returned value is non-null only if
        // Host.Prefab has run it by then; build runs before SetActive(false), leaving the template
        // inactive.
        T row = null;
        Host.Prefab(name, go => { row = Host.Add<T>(go); build(row, go); go.SetActive(false); });
        return row;
    }

    /// <summary>
    /// Each call adds another "Price" child to the row.
    /// </summary>
    static MoneyView View(GameObject row) { return Host.Add<MoneyView>(Host.Object("Price", row.transform)); }

    static void Locked(GameObject row)
    {
        Host.Add<BlackWhiteGroup>(row);
        Host.Add<LockedView>(row);
    }

    static void Catalogue(string[] free)
    {
        // Replaces the tutorial's steps; for free = {"Blaster", "Lamp"} the steps are freeBlaster
        // (trigger FreeBlaster, wait WeaponBuyBlaster) and freeLamp (trigger FreeLamp, wait
        // ItemBuyLamp); only Blaster waits on a weapon purchase.
        TutorialManager tutorial = UnityEngine.Object.FindObjectsOfType<TutorialManager>().Single();
        tutorial.steps = free.Select(n => new Step { name = "free" + n, trigger = "Free" + n, wait = (n == "Blaster" ? "WeaponBuy" : "ItemBuy") + n, button = "All" }).ToArray();

        ItemsAttrs attrs = UnityEngine.Object.FindObjectsOfType<ItemsAttrs>().Single();
        GameScene.Item<ItemValues>(attrs, "Lamp", ItemType.Object, MoneyType.Coins, 20);
        GameScene.Item<ItemValues>(attrs, "Statue", ItemType.Object, MoneyType.Coins, 10000);
        // Booster costs 1 credit, can be held only once and gives no XP.
        ItemValues booster = GameScene.Item<ItemValues>(attrs, "Booster", ItemType.Consumable, MoneyType.Credit, 1);
        booster.maxCount = 1;
        booster.hasXP = false;
        // Crystal costs 500 coins and sells for 30; Bone costs 50 and sells for 5.
        GameScene.Item<ItemValues>(attrs, "Crystal", ItemType.Material, MoneyType.Coins, 500).sellValue = 30;
        GameScene.Item<ItemValues>(attrs, "Bone", ItemType.Material, MoneyType.Coins, 50).sellValue = 5;
        Weapon blaster = GameScene.Item<Weapon>(attrs, "Blaster", ItemType.Weapon, MoneyType.Coins, 300);
        // The Blaster's range differs by day (6 to 10) and night (4 to 8), while the Rifle's is 12
        // to 16 at both.
        blaster.dayMin = 6; blaster.dayMax = 10; blaster.nightMin = 4; blaster.nightMax = 8;
        blaster.primary = new WeaponSkill { name = "flame", effect = EffectType.Fire, accuracy = 0.8f, power = 2 };
        Weapon rifle = GameScene.Item<Weapon>(attrs, "Rifle", ItemType.Weapon, MoneyType.Coins, 1000);
        rifle.dayMin = rifle.nightMin = 12; rifle.dayMax = rifle.nightMax = 16;
        // The Rifle also needs two Crystal, which the weapon row's materials view lists.
        rifle.materialRequires = new[] { new CraftRequire { material = "Crystal", count = 2 } };
        GameScene.Item<Skin>(attrs, "Pilot", ItemType.Object, MoneyType.Coins, 500).maxCount = 1;
        GameScene.Item<Skin>(attrs, "Alien", ItemType.Object, MoneyType.Credit, 5).maxCount = 1;
        // Collects every ItemValues under attrs, inactive ones included, so it must come after all
        // entries are added.
        attrs.itemsAttrs = attrs.GetComponentsInChildren<ItemValues>(true);

        // For Fire this gives name "Fire", showName "fire" and the sprite at Resources path
        // "Dynamic/Fire".
        Effect Effect(EffectType type) => new Effect { name = type.ToString(), effect = type, showName = type.ToString().ToLower(), sprite = Resources.Load<Sprite>("Dynamic/" + type) };
        Game.Add<EffectTypesAttrs>("EffectTypesAttrs").effects = new[] { Effect(EffectType.Normal), Effect(EffectType.Fire), Effect(EffectType.Water) };
        Game.Add<ElementsAttrs>("ElementsAttrs").elements = new[] { new ElementAttrs { element = Element.None }, new ElementAttrs { element = Element.Fire } };

        MonsterAttrs monsters = UnityEngine.Object.FindObjectsOfType<MonsterAttrs>().Single();
        MonsterValues slug = Monster(monsters, "Slug", MonsterRarity.Common, 2);
        slug.element = Element.Fire;
        // The Slug comes in groups of 2 to 3 and is listed at dungeon level 1.
        slug.maxHP = 30; slug.minNumber = 2; slug.maxNumber = 3; slug.defence = 25; slug.dungeonLevel = 1;
        slug.skills = new[]
        {
            new MonsterSkill { effect = EffectType.Normal, power = 1, chance = 1 }, new MonsterSkill { effect = EffectType.Fire, power = 2, chance = 0.5f },
            new MonsterSkill { effect = EffectType.Water, power = 1, chance = 0.5f }, new MonsterSkill { effect = EffectType.Fire, power = 3, chance = 0.2f },
        };
        // Crystal is listed twice among the drops, the second time with min 2 and max 3; Bone has
        // chance 0.5.
        slug.drops.drops = new[] { new Drop { itemName = "Crystal" }, new Drop { itemName = "Bone", chance = 0.5f }, new Drop { itemName = "Crystal", min = 2, max = 3 } };
        MonsterValues gorgon = Monster(monsters, "Gorgon", MonsterRarity.Common, 5);
        // The Gorgon is a boss with a fixed price, at dungeon level 2.
        gorgon.boss = gorgon.fixedPrice = true;
        gorgon.dungeonLevel = 2;
        // Collects every MonsterValues under monsters, inactive included, so it has to follow the
        // entries above.
        monsters.monstersAttrs = monsters.GetComponentsInChildren<MonsterValues>(true);
        stock = Game.Add<StockManager>("StockManager");
        // Sets the market's interval to 1000.
        stock.autoVarInterval = 1000;
    }

    /// <summary>
    /// Each species is a child of the MonsterAttrs object at level 1, with its showName lowercased
    /// ("Slug" gives "slug").
    /// </summary>
    static MonsterValues Monster(MonsterAttrs monsters, string name, MonsterRarity rarity, float awardFactor)
    {
        MonsterValues monster = Host.Add<MonsterValues>(Host.Object(name, monsters.transform));
        monster.showName = name.ToLowerInvariant();
        monster.rarity = rarity;
        monster.level = 1;
        monster.awardFactor = awardFactor;
        return monster;
    }

    /// <summary>
    /// The list's group is its own transform, which Row searches; names sets which entries the rows
    /// are made for and their order.
    /// </summary>
    static ItemGenerator List(GameObject page, BaseItem row, params string[] names)
    {
        ItemGenerator list = Host.Add<ItemGenerator>(Host.Object("List", page.transform));
        list.itemBase = row;
        list.group = list.transform;
        list.names = names;
        return list;
    }

    static void Screens(BaseItem[] rows, MonsterSkillItem skill, MapMaterialInfoItem drop)
    {
        MenuManager menu = UnityEngine.Object.FindObjectsOfType<MenuManager>().Single();
        // Shop pages by index: 1 items, 2 weapons, 3 skins, 7 the wallet with the trades.
        GameObject[] shop = menu.shopSwap.pages;
        items = List(shop[1], rows[0], "Lamp", "Statue", "Booster");
        weapons = List(shop[2], rows[1], "Blaster", "Rifle");
        skins = List(shop[3], rows[2], "Man", "Woman", "Pilot", "Alien");
        // Trade0 gets credits 15 and coins 10000, Trade1 credits 50 and coins 40000; clicking the
        // trade's object calls trade.
        trades = new[] { (15, 10000), (50, 40000) }.Select((t, i) =>
        {
            TradeItem trade = Host.Add<TradeItem>(Host.Object("Trade" + i, shop[7].transform));
            trade.credits = t.Item1;
            trade.coins = t.Item2;
            Game.Button(trade.gameObject, trade.trade);
            return trade;
        }).ToArray();
        weaponInfo = Game.Add<WeaponInfoScreen>("WeaponInfoScreen");
        weaponInfo.weaponView = Host.Add<WeaponView>(Host.Object("Weapon", weaponInfo.screen.transform));
        // The info popup starts hidden until a weapon row's showInfo is used.
        weaponInfo.screen.SetActive(false);

        craft = Game.Add<CraftScreen>("CraftScreen");
        craft.tableView = Host.Add<CraftTableView>(Host.Object("Table", craft.screen.transform));
        craft.itemView = Host.Add<CraftItemView>(Host.Object("Item", craft.screen.transform));
        // The item view is hidden until a recipe is picked.
        craft.itemView.gameObject.SetActive(false);
        materials = List(craft.screen, rows[3], "Crystal", "Bone");
        // The sell-mode button on the craft screen calls setMode.
        modeButton = Game.Button(Host.Object("SellMode", craft.screen.transform), craft.setMode);
        craft.screen.SetActive(false);
        // The craft button sits in the ship menu and is pressed through the craftButton field.
        CraftButton button = Host.Add<CraftButton>(Host.Object("CraftButton", menu.mySpaceshipMenu.transform));
        craftButton = Game.Button(button.gameObject, button.press);

        // The monsters menu's first page lists Blob, Spike, Slug and Gorgon in that order.
        monsters = List(menu.monsterSwap.pages[0], rows[4], "Blob", "Spike", "Slug", "Gorgon");
        monsterInfo = Game.Add<MonsterInfoScreen>("MonsterInfoScreen");
        monsterInfo.statusView = Host.Add<MonsterStatusView>(Host.Object("Status", monsterInfo.screen.transform));
        monsterInfo.monsterView = Host.Add<MonsterView>(Host.Object("Monster", monsterInfo.screen.transform));
        // The popup uses the skill and drop templates made in Build.
        monsterInfo.skillItem = skill;
        monsterInfo.dropItem = drop;
        monsterInfo.screen.SetActive(false);
    }
}
