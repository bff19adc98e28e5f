// On a map of tests/MapScene.cs, with the screens of tests/MapJobsScene.cs: the boss battle
// that opens the next map, an area unlocked by a card reward, and an NPC's quests and shop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapJobsTests
{
    /// <summary>
    /// Every species and map built in these tests uses this one section value.
    /// </summary>
    const MonsterSection Woods = (MonsterSection)1;

    /// <summary>
    /// These are the language's texts given to MapScene.Boot. A key with no text reads as the key
    /// itself, so "scout_intro" shows unchanged, and " (in_progress)" is appended to a quest name
    /// as written. The Sage's intro is expected to read the plain "sage_intro" line, not the
    /// "Quests:" one.
    /// </summary>
    static Dictionary<string, string> Texts() => new Dictionary<string, string>
    {
        ["boss_defeated"] = "{0} is beaten, the {1} is open",
        ["area_unlocked"] = "A new area is open",
        ["boss_available"] = "The boss is waiting",
        ["area_locked"] = "This area is locked",
        ["sage_intro"] = "I am the sage",
        ["Quests:sage_intro"] = "a quest's line",
        ["sage_hello"] = "Hello, hunter",
        ["sage_need"] = "Bring me %q0 wisps",
        ["are_you_sure"] = "Sure?",
    };

    /// <summary>
    /// Gives one string per MissionRequire row. A row reads its quantity text when the quantity is
    /// shown, "ok" when the check is shown, and "?" otherwise. The quantity is the shortfall: with
    /// 2 Crystals of 3 needed, the row reads "1".
    /// </summary>
    static string[] Rows(GameObject view) => view.GetComponentsInChildren<MissionRequire>().Select(r => r.quantity.activeSelf ? r.quantityText.text : r.check.activeSelf ? "ok" : "?").ToArray();

    /// <summary>
    /// Gives one string per reward: its quantity text when the quantity view is shown, else its
    /// value text. For example, "coins = 100; Crystal = 2" reads {"100", "2"}.
    /// </summary>
    static string[] Gains(GameObject view) => view.GetComponentsInChildren<SpaceLife.Reward>().Select(r => r.quantityView.activeSelf ? r.quantityText.text : r.valueText.text).ToArray();

    [Fact]
    public void ABossTappedWithItsMissionMetIsFoughtAndBeatenWhichOpensTheNextMap()
    {
        MenuManager menu = MapScene.Boot(() =>
        {
            MapJobsScene.Parts();
            MapScene.Item<ItemValues>("Crystal", ItemType.Material);
            MapScene.Monster("Wisp", Woods);
            // A Beta species flagged as boss. The Forest names it as its boss and puts its Boss
            // object at tile (3, 3).
            MonsterValues kraken = MapScene.Monster("Kraken", Woods, MonsterRarity.Beta);
            kraken.boss = true;
            kraken.element = Element.Fire;
            MapValues forest = MapScene.Map("Forest", boss: "Kraken", section: Woods, build: m => MapJobsScene.Boss(m, 3, 3));
            // Two requirements, matched by name to the Wisp species and the Crystal item.
            forest.bossMission = "Wisp = 2; Crystal = 2";
            // The Glacier's prev is the Forest, so beating the Forest's boss is what opens it
            // (checked at the end).
            MapScene.Map("Glacier", prev: "Forest");
        }, Texts());
        MapJobsScene.Armed();
        MonsterValues wisp = MonsterAttrs.instance.get("Wisp");
        ItemValues crystal = ItemsAttrs.instance.get("Crystal");
        // The test starts with 1 Wisp and 3 Crystals: one Wisp short of the mission and one
        // Crystal over.
        Host.Do(() => { wisp.add(1, 1); crystal.add(3); });
        DialogBoss dialog = MapJobsScene.bossDialog;
        GameObject screen = MapJobsScene.bossScreen.screen;

        // The test goes to the world screen, then to the Forest. The frames let the map start,
        // which places its tile objects.
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Forest"].gameObject);
        Host.Frames(3);
        Boss boss = MapScene.At(3, 3).GetComponent<Boss>();
        // The Forest sets no bossArea, so the boss shows from the start, unlike in the next test.
        Assert.True(boss.boss.activeSelf);

        // One Wisp short: the list shows it missing one and the Crystals there; no complete view.
        MapScene.Tap(boss.gameObject);
        Assert.True(Game.Until(() => screen.activeSelf, 5));
        Assert.Equal("kraken", dialog.nameText.text);
        // With 1 Wisp of 2, the Wisp row shows a shortfall of 1. With 3 Crystals of 2, the Crystal
        // row shows "ok".
        Assert.Equal(new[] { "1", "ok" }, Rows(dialog.taskRequiresView));
        Assert.True(dialog.missionNormalView.activeSelf);
        Assert.False(dialog.missionEndView.activeSelf);
        Host.Click(Game.Child(dialog.gameObject, "Complete"));
        // Complete with the mission unmet takes nothing.
        Assert.Equal((1, 3), (wisp.quantity, crystal.count));
        Host.Click(Game.Child(dialog.gameObject, "Close"));
        Host.Frames(1);
        Assert.False(screen.activeSelf);

        // With a second Wisp, complete takes the mission's monsters and items and starts the battle.
        Host.Do(() => wisp.add(1, 1));
        MapScene.Tap(boss.gameObject);
        Assert.True(Game.Until(() => screen.activeSelf, 5));
        Assert.Equal(new[] { "ok", "ok" }, Rows(dialog.taskRequiresView));
        Assert.True(dialog.missionEndView.activeSelf);
        Host.Click(Game.Child(dialog.gameObject, "Complete"));
        // Complete takes exactly the mission's amounts: Wisps go from 2 to 0 and Crystals from 3
        // to 1.
        Assert.Equal((0, 1), (wisp.quantity, crystal.count));
        Assert.False(screen.activeSelf);
        Assert.True(BattleScene.manager.screen.activeSelf);
        // The battle's monster is the boss, named by its lower-case showName.
        Assert.Equal("kraken", BattleScene.manager.monster.monsterView.nameText.text);

        // Won: the boss goes, the message names the next map, the game saves and that map opens.
        BattleScene.Fight();
        Assert.True(BattleScene.manager.monster.isDead());
        Assert.True(Game.Until(() => !BattleScene.manager.screen.activeSelf, 5));
        Assert.False(boss.boss.activeSelf);
        Assert.True(MapJobsScene.msg.screen.activeSelf);
        // boss_defeated gets the boss's showName and the next map's showName.
        Assert.Equal("kraken is beaten, the glacier is open", MapJobsScene.msg.text.text);
        // The saved key for the beaten boss reads 1 right after the win.
        Assert.Equal(1, SecurePrefs.instance.getInt("bKraken.d="));
        Host.Click(MapJobsScene.msg.okButton);
        // The lock screen stays up until the message is dismissed.
        Assert.False(menu.lockScreen.activeSelf);

        Host.Click(Game.Child(menu.mapMenu, "BackButton"));
        Host.Frames(3);
        Assert.True(menu.worldMenu.activeSelf);
        // The Glacier's card has lost its lock because its prev map's boss is beaten.
        Assert.False(MapScene.cards["Glacier"].lockImage.activeSelf);
        Game.NoErrors();
    }

    [Fact]
    public void ACardRewardOpensTheAreaItsDoorsAndItsBossAndTheAreaSpawnsMinesAndTalks()
    {
        MenuManager menu = MapScene.Boot(() =>
        {
            MapJobsScene.Parts();
            MapScene.Item<ItemValues>("Crystal", ItemType.Material);
            MapScene.Item<ItemValues>("Pickaxe", ItemType.Object);    // mines ask whether it is owned
            MapScene.Monster("Wisp", Woods);
            MonsterValues yeti = MapScene.Monster("Yeti", Woods);
            // The Yeti leaves area 0 for area 1, so tiles of area 1 list no species until that
            // area opens.
            yeti.area0 = false;
            yeti.area1 = true;
            yeti.night = true;
            MapScene.Monster("Kraken", Woods, MonsterRarity.Beta).boss = true;
            // The guide's only quest asks nothing and gives the card of area 1; the hermit, in
            // area 1, keeps a shop.
            MapJobsScene.Npc("Guide", new[] { new MissionAttrs { nameText = "gate", text = "gate_text", reward = "card = 1" } });
            // The Hermit has no quests and one shop item. It stands in area 1, so its collider
            // stays off while that area is locked.
            MapJobsScene.Npc("Hermit", new MissionAttrs[0], new ShopItem { itemName = "Crystal", value = 40 });
            MapValues forest = MapScene.Map("Forest", boss: "Kraken", section: Woods, build: m =>
            {
                // Rows 3 to 5 of all six columns become area 1, which is 18 tiles. The Hermit at
                // (4, 1), the rock at (5, 3) and the boss at (4, 4) lie inside it, and the Guide
                // at (1, 1) does not.
                for (int i = 3; i < 6; i++) for (int j = 0; j < 6; j++) m.Area(1, i, j);
                MapJobsScene.NpcAt(m, "Guide", 1, 1);
                MapJobsScene.NpcAt(m, "Hermit", 4, 1);
                // The Animator lets the test read the rock's "Mine" state once the area is open.
                m.Add<MineObject>("Rock", 5, 3).gameObject.AddComponent<Animator>();
                MapJobsScene.Boss(m, 4, 4);
                MapJobsScene.Door(m, 1, 3, 2, animated: true);
                MapJobsScene.Door(m, 1, 3, 4, animated: false);
            });
            // With bossArea 1, the boss stays hidden until area 1 is unlocked.
            forest.bossArea = 1;
        }, Texts());
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Forest"].gameObject);
        Host.Frames(3);
        Map map = Maps.instance.getMap();
        // doors[0] is read as the animated door, and doors[1] as the one with locked and unlocked
        // views.
        MapDoor[] doors = map.GetComponentsInChildren<MapDoor>();
        Boss boss = MapScene.At(4, 4).GetComponent<Boss>();
        DialogButton hermit = MapScene.At(4, 1).GetComponentInChildren<DialogButton>();
        MineObject rock = MapScene.At(5, 3).GetComponent<MineObject>();
        Assert.False(boss.boss.activeSelf);
        Assert.True(doors[0].door.activeSelf);
        Assert.Equal((true, false), (doors[1].locked.activeSelf, doors[1].unlocked.activeSelf));
        Assert.False(hermit.GetComponent<Collider2D>().enabled);
        // Tile (1, 0) is in area 0 and lists the Wisp. Tile (4, 0) is in the locked area and lists
        // nothing.
        Assert.Equal(new[] { "Wisp" }, MonsterMap.getMonsters(1, 0));
        Assert.Empty(MonsterMap.getMonsters(4, 0));
        // The rock beyond the doors cannot be mined yet.
        MapScene.Tap(rock.gameObject);
        Assert.Equal("This area is locked", MapJobsScene.msg.text.text);
        Host.Click(MapJobsScene.msg.okButton);

        // The guide's quest has no requirement: accept asks, then completes it with its card.
        DialogNPC dialog = MapJobsScene.npcDialog;
        MapScene.Tap(MapScene.At(1, 1).gameObject);
        Assert.True(Game.Until(() => MapJobsScene.missionScreen.screen.activeSelf, 20));
        Assert.True(dialog.dialogAcceptView.activeSelf);
        // Accept asks for a confirmation, and the yes button completes the quest at once, since it
        // asks for nothing.
        Host.Click(Game.Child(dialog.gameObject, "Accept"));
        Host.Click(MapJobsScene.msg.yesButton);
        Host.Frames(1);
        Assert.True(MapJobsScene.rewards.screen.activeSelf);
        Assert.Equal(Maps.instance.cards[0], MapJobsScene.rewards.reward.itemImage.sprite);
        Host.Click(Game.Child(MapJobsScene.rewards.screen, "Close"));
        // The reward raises the shown map's areaUnlocked from 0 to 1.
        Assert.Equal(1, Maps.instance.get().areaUnlocked);

        // The camera goes to the doors, they open, and the message tells of the new area.
        Assert.True(menu.lockScreen.activeSelf);
        Assert.True(Game.Until(() => MapJobsScene.msg.screen.activeSelf, 20));
        Assert.Equal("A new area is open", MapJobsScene.msg.text.text);
        // The animated door plays "Open", while the other swaps its locked view for the unlocked
        // one.
        Assert.True(doors[0].door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.Equal((false, true), (doors[1].locked.activeSelf, doors[1].unlocked.activeSelf));
        Assert.False(boss.boss.activeSelf);
        Host.Click(MapJobsScene.msg.okButton);
        // It is the boss's area: the camera goes to the boss, which shows, and a message says so.
        Assert.True(Game.Until(() => MapJobsScene.msg.screen.activeSelf, 20));
        // The boss shows only after the area message is dismissed, followed by its own message.
        Assert.True(boss.boss.activeSelf);
        Assert.Equal("The boss is waiting", MapJobsScene.msg.text.text);
        Host.Click(MapJobsScene.msg.okButton);
        Host.Frames(2);
        Assert.False(menu.lockScreen.activeSelf);

        // The new area spawns its species, its rock is mined, and its NPC talks.
        Assert.Equal(new[] { "Yeti" }, MonsterMap.getMonsters(4, 0));
        MapScene.Tap(rock.gameObject);
        Assert.False(MapJobsScene.msg.screen.activeSelf);
        // Mining shows no message and plays the rock's "Mine" state.
        Assert.True(rock.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Mine"));
        Assert.True(hermit.GetComponent<Collider2D>().enabled);
        MapScene.Tap(hermit.gameObject);
        Assert.True(Game.Until(() => MapJobsScene.missionScreen.screen.activeSelf, 20));
        Assert.True(dialog.shopView.activeSelf);

        // Quitting saves the game. The saved key for the map's unlocked areas then reads 1.
        Application.Quit();
        Assert.Equal(1, SecurePrefs.instance.getInt("map0.au="));
        Game.NoErrors();
    }

    [Fact]
    public void AnNpcPagesItsQuestAcceptedThenCompletedForItsRewardsOffersTheNextRefusedAndSellsInItsShop()
    {
        MenuManager menu = MapScene.Boot(() =>
        {
            MapJobsScene.Parts();
            // These catalogue values differ from the shop's prices, to show the shop uses its own
            // prices.
            MapScene.Item<ItemValues>("Crystal", ItemType.Material).value = 500;
            MapScene.Item<ItemValues>("Bone", ItemType.Material).value = 80;
            MapScene.Monster("Wisp", Woods);
            MapJobsScene.Npc("Sage", new[]
            {
                new MissionAttrs { nameText = "wisps", text = "sage_hello;sage_need", mission = "Wisp = 2", reward = "coins = 100; Crystal = 2" },
                new MissionAttrs { nameText = "crystals", text = "sage_crystals", mission = "Crystal = 3", reward = "coins = 50; Gem = 1" },
            }, new ShopItem { itemName = "Crystal", value = 40 }, new ShopItem { itemName = "Bone", value = 15 }).introText = "sage_intro";
            // The Scout's intro key has no text, so it shows as "scout_intro".
            MapJobsScene.Npc("Scout", new MissionAttrs[0]).introText = "scout_intro";
            MapScene.Map("Forest", section: Woods, build: m => { MapJobsScene.NpcAt(m, "Sage", 2, 2); MapJobsScene.NpcAt(m, "Scout", 4, 4); });
        }, Texts());
        MonsterValues wisp = MonsterAttrs.instance.get("Wisp");
        ItemValues crystal = ItemsAttrs.instance.get("Crystal");
        // The test starts with one Wisp of the two the Sage asks for.
        Host.Do(() => wisp.add(1, 1));
        // Coins are tracked from here: plus the 100 reward, minus the 40 Crystal, gives coins +
        // 60.
        int coins = Money.instance.money;
        DialogNPC d = MapJobsScene.npcDialog;
        GameObject screen = MapJobsScene.missionScreen.screen;
        GameObject Button(string name) => Game.Child(d.gameObject, name);
        // Waits a frame, taps the Sage at (2, 2), then waits up to 20 for the mission screen to
        // open.
        void Talk()
        {
            Host.Frames(1);
            MapScene.Tap(MapScene.At(2, 2).gameObject);
            Assert.True(Game.Until(() => screen.activeSelf, 20));
        }
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Forest"].gameObject);
        Host.Frames(3);

        // The first visit: each NPC introduces itself in turn.
        foreach (string intro in new[] { "sage:I am the sage", "scout:scout_intro" })
        {
            Assert.True(Game.Until(() => screen.activeSelf, 20));
            // The next intro waits for this one, so the test lets time pass before checking.
            Host.Seconds(3);    // the next waits for this one
            Assert.True(d.dialogIntrolView.activeSelf);
            Assert.Equal(("introduction:", intro), (d.dialogNameText.text, d.nameText.text + ":" + d.dialogText.text));
            Host.Click(Button("Continue"));
            Assert.False(screen.activeSelf);
        }

        // The quest's pages, then its task: one Wisp short, so it can be accepted but not completed.
        Talk();
        Assert.Equal(("sage", "wisps", "Hello, hunter"), (d.nameText.text, d.dialogNameText.text, d.dialogText.text));
        Host.Click(Button("Next"));
        Assert.Equal("Bring me 2 wisps", d.dialogText.text);
        Host.Click(Button("Next"));
        Assert.True(d.taskView.activeSelf);
        // 1 Wisp owned of 2 needed gives a shortfall of 1.
        Assert.Equal(new[] { "1" }, Rows(d.taskRequiresView));
        Assert.Equal(new[] { "100", "2" }, Gains(d.taskRewardsView));
        Assert.True(d.missionNormalView.activeSelf);
        Assert.False(d.missionEndView.activeSelf);
        // Ok closes the dialog with the quest accepted. The next talk opens on it as in progress.
        Host.Click(Button("Ok"));
        Assert.False(screen.activeSelf);

        // Accepted, the NPC opens on its task; with the second Wisp it completes.
        Host.Do(() => wisp.add(1, 1));
        Talk();
        // "in_progress" has no text, so it shows as its key.
        Assert.Equal("wisps (in_progress)", d.dialogNameText.text);
        Assert.True(d.missionEndView.activeSelf);
        Host.Click(Button("Complete"));
        Assert.False(screen.activeSelf);
        Assert.Equal(0, wisp.quantity);
        // The rewards screen shows one reward per Close. The coins come first, then the Crystals,
        // and each is added when its Close is clicked.
        RewardScreen rewards = MapJobsScene.rewards;
        Assert.Equal("100", rewards.reward.valueText.text);
        Host.Click(Game.Child(rewards.screen, "Close"));
        Assert.Equal(coins + 100, Money.instance.money);
        Assert.Equal("2", rewards.reward.quantityText.text);
        Host.Click(Game.Child(rewards.screen, "Close"));
        Assert.Equal(2, crystal.count);
        Assert.False(rewards.screen.activeSelf);

        // The next quest is offered (its reward names an item the game lacks); two Crystals of
        // three: refused, it is skipped.
        Talk();
        Assert.Equal("crystals", d.dialogNameText.text);
        Host.Click(Button("Next"));
        // 2 Crystals owned of 3 needed gives a shortfall of 1, so no complete view is shown.
        Assert.Equal(new[] { "1" }, Rows(d.taskRequiresView));
        Assert.Equal(new[] { "50", "1" }, Gains(d.taskRewardsView));
        Assert.False(d.missionEndView.activeSelf);
        // Refuse asks for a confirmation. After yes, the quest is skipped and nothing is taken.
        Host.Click(Button("Refuse"));
        Host.Click(MapJobsScene.msg.yesButton);
        Assert.False(screen.activeSelf);
        Assert.Equal(2, crystal.count);

        // No quest left: the NPC opens on its shop, which sells at its own prices.
        Talk();
        // With no quest left, the dialog opens on the shop.
        Assert.True(d.shopView.activeSelf);
        Item[] rows = d.itemsView.GetComponentsInChildren<Item>();
        // Each row shows the ShopItem's price (40 and 15), not the catalogue values of 500 and 80.
        Assert.Equal(new[] { ("Crystal", "40"), ("Bone", "15") }, rows.Select(r => (r.name, r.moneyView.text.text)));
        Assert.True(rows[0].buyButton.activeSelf);
        Host.Click(rows[0].buyButton);
        // Buying one Crystal at 40 gives coins + 100 − 40 = coins + 60, and Crystals go from 2 to
        // 3.
        Assert.Equal((coins + 60, 3), (Money.instance.money, crystal.count));

        Application.Quit();
        SecurePrefs prefs = SecurePrefs.instance;
        // After the quit, the Sage's and the map's saved keys hold these values.
        Assert.Equal((2, 0, 1), (prefs.getInt("npcSage.am="), prefs.getInt("npcSage.a="), prefs.getInt("map0.i=")));
        // The saved money key holds the same coins + 60 as Money.
        Assert.Equal(coins + 60, prefs.getInt("m="));
        Game.NoErrors();
    }
}
