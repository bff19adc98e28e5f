// Shared setup of the tutorial, the options, XP and rank, status points, spells
// and affinity: the start's Game scene (GameScene.Build) with, in the same scene and so before
// its Awake, the objects and data of the job: the tutorial's steps and buttons, the options menu's
// panels, a shop item and the rank view, the player screen with its stats, the spells menu, the
// affinity chooser. Each part wires the buttons a scene would wire to the game's methods.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class ProgressionScene
{
    public static MsgManager msg;

    // A fresh start over folder (a new one when null) into the Game scene plus the part, run to the
    // main menu. The part is built inside the scene's build, because TutorialManager starts its steps
    // and Spells hashes its spells before a later scene could add to them.
    public static MenuManager Boot(Action part, string folder = null)
    {
        Game.Start(folder);
        Host.OnSceneLoaded("Game", () => Host.Scene(() => { GameScene.Build(); MessageButtons(); part(); }));
        Game.Boot();
        Host.Frames(5);
        msg = Object.FindObjectsOfType<MsgManager>().Single();
        return MenuManager.instance;
    }

    // The message box's buttons sit on its screen, as in a scene (so that a tutorial step, which
    // locks the buttons shown, leaves them alone while the box is hidden).
    static void MessageButtons()
    {
        MsgManager box = Find<MsgManager>();
        foreach (GameObject b in new[] { box.okButton, box.yesButton, box.noButton, box.payButton })
            b.transform.SetParent(box.screen.transform, false);
    }

    public static string Message { get { return msg.screen.activeSelf ? msg.text.text : null; } }

    // The player closes the message shown.
    public static void Ok() { Host.Click(msg.okButton); }

    public static int Saved(string key) { return SecurePrefs.instance.getInt(key, -1); }

    static T Find<T>() where T : Object { return Object.FindObjectsOfType<T>().Single(); }

    static GameObject Button(string name, Transform parent, UnityEngine.Events.UnityAction call)
    {
        return Game.Button(Host.Object(name, parent), call);
    }

    static MenuManager Menu { get { return Find<MenuManager>(); } }

    // Tutorial: two steps (the first waits for the shop screen and lets only the shop button work, the
    // second is read and passed with Next), the tutorial's Next and Skip buttons on its own object,
    // and the starter weapon and craft table that skip grants; the starter ship is not owned until
    // the tutorial hands it over.
    public static void Tutorial()
    {
        TutorialManager tutorial = Find<TutorialManager>();
        tutorial.steps = new[]
        {
            new Step { name = "Shop", showText = "tutorial_shop", wait = "ShopMenu", button = "ShopButton", trigger = "", arrowDir = ArrowDir.Up, rect = (RectTransform)Host.Object("ShopRect").transform },
            new Step { name = "Done", showText = "tutorial_done", wait = "", button = "", trigger = "", rect = (RectTransform)Host.Object("DoneRect").transform },
        };
        tutorial.nextButton.transform.SetParent(tutorial.transform, false);
        Game.Button(tutorial.nextButton, tutorial.nextStep);
        Button("Skip", tutorial.transform, tutorial.skip);
        Host.Add<TutorialButton>(Game.Child(Menu.mainMenu, "ShopButton"));

        ItemsAttrs items = Find<ItemsAttrs>();
        Game.Child(items.gameObject, GameScene.StarterShip).GetComponent<ItemValues>().startCount = 0;
        Weapon gun = Host.Add<Weapon>(Host.Object("LaserPistol", items.transform));
        gun.type = ItemType.Weapon;
        gun.moneyType = MoneyType.Coins;
        gun.value = 20;
        gun.maxCount = 1;
        ItemValues table = Host.Add<ItemValues>(Host.Object("MesaCraft", items.transform));
        table.moneyType = MoneyType.Coins;
        table.value = 4;
        items.itemsAttrs = items.GetComponentsInChildren<ItemValues>(true);
    }

    // Options: in the options menu, the music toggle, the social buttons with their two sub-menus (each
    // with its close button), the help button and screen, and the two "coming soon" buttons.
    public static void Options()
    {
        Transform options = Menu.optionsMenu.transform;
        GameObject music = Host.Object("Music", options);
        Host.Add<Toggle>(music);
        Host.Add<MusicToogle>(music);

        SocialButtonsManager social = Host.Add<SocialButtonsManager>(Host.Object("Social", options));
        social.buttons = Host.Object("Buttons", social.transform);
        social.menus = new[] { Host.Object("Leaderboards", social.transform), Host.Object("Achievements", social.transform) };
        for (int i = 0; i < social.menus.Length; i++)
        {
            int n = i;
            Button(social.menus[i].name + "Button", social.buttons.transform, () => social.show(n));
            Button("Close", social.menus[i].transform, () => social.hide(n));
        }

        HelpScreen help = Host.Add<HelpScreen>(Host.Object("Help", options));
        help.screen.transform.SetParent(help.transform, false);
        help.screen.SetActive(false);
        Button("HelpButton", options, help.show);
        Button("Close", help.screen.transform, help.hide);
        Button("Store", options, Host.Add<ComingSoon>(Host.Object("StoreSoon", options)).Press);
        Button("Chat", options, Host.Add<CommingSoon>(Host.Object("ChatSoon", options)).press);
    }

    // XP and rank: a shop item worth 10 coins (25 XP, one at most) with its buy button, the reward screen's
    // close button, and the rank view that the stars on the HUD open. The shop's data the item reads
    // as it shows: one subscription offer (SubscribeManager); the coins that fly from a price to the
    // wallet come quickly.
    public static void Ranks()
    {
        SubscribeManager subscribe = Find<SubscribeManager>();
        subscribe.itemName = new[] { "VipCrate" };
        subscribe.link = new[] { "https://example.invalid/vip" };
        subscribe.key = new[] { "SubscribeVip" };
        Find<Money>().dropsAnim.maxDelay = 0.1f;

        ItemsAttrs items = Find<ItemsAttrs>();
        ItemValues crate = Host.Add<ItemValues>(Host.Object("Crate", items.transform));
        crate.moneyType = MoneyType.Coins;
        crate.value = 10;
        crate.maxCount = 1;
        items.itemsAttrs = items.GetComponentsInChildren<ItemValues>(true);

        Item item = Host.Add<Item>(Host.Object("CrateItem", Menu.shopSwap.pages[0].transform));
        item.name = "Crate";
        item.moneyView = Host.Add<MoneyView>(Host.Object("Price", item.transform));
        item.buyButton = Button("Buy", item.transform, item.add);
        Host.Add<BlackWhiteGroup>(item.gameObject);
        Host.Add<LockedView>(item.gameObject);

        RewardScreen reward = Find<RewardScreen>();
        Button("Close", reward.screen.transform, reward.hide);

        Stars stars = Find<Stars>();
        ClassViewManager rank = Host.Add<ClassViewManager>(Host.Object("RankView"));
        rank.screen.SetActive(false);
        rank.fillBar = (RectTransform)Host.Object("Fill", Host.Object("Bar", rank.screen.transform).transform).transform;
        Host.Add<LayoutElement>(rank.fillBar.gameObject);
        rank.barView = Host.Add<BarView>(Host.Object("RankBar", rank.screen.transform));
        Button("StarsButton", stars.transform, rank.show);
    }

    // Status points: the player screen (opened from the HUD's player button) with a stat line and its add
    // button for strength, speed and luck; a stat tops out at 2.
    public static void Status()
    {
        Player player = Find<Player>();
        player.maxStatusValue = 2;
        PlayerScreen screen = Host.Add<PlayerScreen>(Host.Object("PlayerScreen"));
        screen.screen.transform.SetParent(screen.transform, false);
        screen.screen.SetActive(false);
        Button("PlayerButton", player.transform, player.press);
        foreach (PlayerStatus s in new[] { PlayerStatus.Strength, PlayerStatus.Speed, PlayerStatus.Lucky })
        {
            StatusItem stat = Host.Add<StatusItem>(Host.Object(s.ToString(), screen.screen.transform));
            stat.status = s;
            Button("Add", stat.transform, stat.add);
        }
    }

    // Spells: the starter Thunder, Fire learnt with spell points (its second level needs
    // rank 3) and Cure whose first level costs 5 credits; their effects; the spells menu with one
    // item (and its info button) per spell, the detail screen and its buttons, and the skill points
    // pack (2 points for 3 credits).
    public static void Spells()
    {
        Spells spells = Find<Spells>();
        Spell thunder = spells.spells[0];
        thunder.effect = EffectType.Thunder;
        Spell fire = Host.Add<Spell>(Host.Object("Fire", spells.transform));
        fire.effect = EffectType.Fire;
        fire.power = 10;
        fire.levels = new[] { new SpellLevel { minRank = 1, points = 1, mana = 4 }, new SpellLevel { minRank = 3, points = 1, effectLevel = 1, mana = 6 } };
        Spell cure = Host.Add<Spell>(Host.Object("Cure", spells.transform));
        cure.effect = EffectType.Cure;
        cure.power = 5;
        cure.moneyType = MoneyType.Credit;
        cure.value = 5;
        cure.levels = new[] { new SpellLevel { minRank = 1, mana = 8 }, new SpellLevel { minRank = 1, points = 2, effectLevel = 1, mana = 10 } };
        spells.spells = new[] { thunder, fire, cure };

        EffectTypesAttrs effects = Host.Add<EffectTypesAttrs>(Host.Object("EffectTypesAttrs"));
        effects.effects = new[] { Effect(EffectType.Thunder, Element.Thunder), Effect(EffectType.Fire, Element.Fire), Effect(EffectType.Cure, Element.None) };

        Transform menu = Host.Object("SpellsMenu").transform;
        SpellsScreen screen = Host.Add<SpellsScreen>(Host.Object("SpellsScreen", menu));
        screen.upgradeButton = Button("Upgrade", screen.transform, screen.upgrade);
        screen.equipButton = Button("Equip", screen.transform, screen.equip);
        screen.unequipButton = Button("Unequip", screen.transform, screen.unequip);
        foreach (Spell s in spells.spells)
        {
            SpellItem item = Host.Add<SpellItem>(Host.Object(s.name + "Item", menu));
            item.name = s.name;
            item.moneyView = Host.Add<MoneyView>(Host.Object("Price", item.transform));
            Host.Add<BlackWhiteGroup>(item.gameObject);
            Button("Info", item.transform, item.showInfo);
        }
        SkillPointsItem pack = Host.Add<SkillPointsItem>(Host.Object("SkillPoints", menu));
        pack.value = 3;
        pack.points = 2;
        pack.moneyView = Host.Add<MoneyView>(Host.Object("Price", pack.transform));
        Button("Trade", pack.transform, pack.trade);
    }

    static Effect Effect(EffectType type, Element element)
    {
        EffectAttrs[] levels = { new EffectAttrs { damage = 2, poisonDamage = 1, power = 3, accuracy = 0.9f, minTurns = 1, maxTurns = 2 },
                                 new EffectAttrs { damage = 3, poisonDamage = 2, power = 4, accuracy = 0.95f, minTurns = 2, maxTurns = 3 } };
        return new Effect { name = type.ToString(), effect = type, element = element, showName = type.ToString().ToLowerInvariant(), levels = levels, monsterLevels = levels };
    }

    // Affinity: the elements' icons, the affinity chooser with a Fire and a Water choice, and the reset
    // item (3 credits) in the player's menu.
    public static void Affinity()
    {
        ElementsAttrs elements = Host.Add<ElementsAttrs>(Host.Object("ElementsAttrs"));
        elements.elements = new[] { new ElementAttrs { element = Element.Fire }, new ElementAttrs { element = Element.Water } };
        AffinityManager affinity = Host.Add<AffinityManager>(Host.Object("AffinityManager"));
        affinity.screen.transform.SetParent(affinity.transform, false);
        affinity.screen.SetActive(false);
        foreach (Element e in new[] { Element.Fire, Element.Water })
        {
            AffinitySelectItem choice = Host.Add<AffinitySelectItem>(Host.Object(e.ToString(), affinity.screen.transform));
            choice.element = e;
            Button("Select", choice.transform, choice.select);
        }
        ResetElementItem reset = Host.Add<ResetElementItem>(Host.Object("ResetElement", Menu.playersMenu.transform));
        reset.value = 3;
        reset.moneyView = Host.Add<MoneyView>(Host.Object("Price", reset.transform));
        Button("Buy", reset.transform, reset.buy);
    }
}
