// On a world map (tests/MapScene.cs, tests/MapItemsScene.cs): the roulette tapped on the
// map, consumables used from the map bag, and the weapon picked on the map screen for the next
// battle.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapItemsTests
{
    const MonsterSection Woods = (MonsterSection)1;

    static RewardAttr Reward(RewardType type, int count, string item = null) { return new RewardAttr { type = type, count = count, itemName = item }; }

    // The sector under the wheel's pointer, as the player reads it off the wheel's angle.
    static int Sector(RouletteScreen r)
    {
        Quaternion q = r.roulette.transform.localRotation;
        return (int)(Mathf.Repeat(-2 * (float)System.Math.Atan2(q.z, q.w) * Mathf.Rad2Deg, 360) / 22.5f);
    }

    // The wheel on the map opens the roulette; buy takes its price and spins, a video spins
    // after a rewarded ad, and the sector the wheel stops on gives its reward when its screen is
    // closed. The wheel turns 125 degrees a spin (10 degrees a frame at most): sectors 5, 11, 0.
    [Fact]
    public void TheRouletteTakesItsPriceSpinsAndGivesTheSectorItStopsOn()
    {
        string folder = Game.NewFolder();
        Directory.CreateDirectory(Path.Combine(folder, "server"));
        File.WriteAllText(Path.Combine(folder, "server", "remote_config.json"), "{\"enable_ads\": true}");
        MenuManager menu = MapScene.Boot(() =>
        {
            MapScene.Item<ItemValues>("Crystal", ItemType.Material);
            MapScene.Find<Maps>().cards = new[] { Resources.Load<Sprite>("Dynamic/Card1") };
            MapItemsScene.Roulette(10, 100, 25);
            MapScene.Map("Forest", build: map =>
            {
                RouletteButton wheel = map.Add<RouletteButton>("Wheel", 2, 2);
                wheel.sprite = Resources.Load<Sprite>("Dynamic/Wheel");
                wheel.value = 1500;
                wheel.rewards = Enumerable.Range(0, 16).Select(i => Reward(RewardType.Coins, 1)).ToArray();
                wheel.rewards[5] = Reward(RewardType.Coins, 2000);
                wheel.rewards[11] = Reward(RewardType.Item, 3, "Crystal");
                wheel.rewards[0] = Reward(RewardType.Card, 1);
                map.Area(1, 5, 5);
                MapDoor door = Host.Add<MapDoor>(Host.Object("Door1", map.root.transform));
                door.area = 1;
                door.door = null;
            });
        }, new Dictionary<string, string> { ["video_wait"] = "Wait for the next video", ["area_unlocked"] = "A new area is open" }, folder);
        RouletteScreen r = MapItemsScene.roulette;
        RewardScreen rewards = Object.FindObjectsOfType<RewardScreen>().Single();
        MsgManager msg = Object.FindObjectsOfType<MsgManager>().Single();
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Forest"].gameObject);
        Host.Frames(3);

        MapScene.Tap(MapScene.At(2, 2).gameObject);
        Host.Frames(2);
        Assert.True(r.screen.activeSelf);
        Assert.Equal(("Dynamic/Wheel", "1,500"), (r.roulette.sprite.name, r.moneyView.text.text));
        Assert.False(MapScene.screen.buttons.activeSelf);

        // No video is loaded yet (ads load once the remote config says so): nothing spins.
        Host.Click(Game.Child(r.screen, "Video"));
        Assert.Equal("Wait for the next video", msg.text.text);
        Host.Click(msg.okButton);

        int Spin(string button)
        {
            Host.Click(Game.Child(r.screen, button));
            Assert.True(Game.Until(() => !r.buttons.activeSelf, 1));    // the wheel turns
            Assert.True(Game.Until(() => rewards.screen.activeSelf, 10));
            Assert.True(r.buttons.activeSelf);
            return Sector(r);
        }
        Assert.Equal(5, Spin("Buy"));
        Assert.Equal((500, "2,000"), (Money.instance.money, rewards.reward.valueText.text));
        Host.Do(rewards.hide);
        Assert.Equal(2500, Money.instance.money);

        Assert.Equal(11, Spin("Buy"));
        Assert.Equal((1000, "3"), (Money.instance.money, rewards.reward.quantityText.text));
        Assert.Equal(ItemsAttrs.instance.get("Crystal").getSprite(), rewards.reward.itemImage.sprite);
        Host.Do(rewards.hide);
        Assert.Equal(3, ItemsAttrs.instance.get("Crystal").count);

        // Too few coins: nothing is taken and the wheel stays.
        Host.Click(Game.Child(r.screen, "Buy"));
        Host.Seconds(1);
        Assert.Equal(1000, Money.instance.money);
        Assert.True(r.buttons.activeSelf);
        Assert.False(rewards.screen.activeSelf);

        // The video once an ad is loaded: the card opens area 1 of the map.
        Assert.True(Game.Until(() => AdsManager.adLoaded(AdType.Rewarded), 240));
        Assert.Equal(0, Spin("Video"));
        Assert.Equal(Maps.instance.cards[0], rewards.reward.itemImage.sprite);
        Host.Do(rewards.hide);
        Assert.True(Game.Until(() => msg.screen.activeSelf, 20));   // the camera goes to the door, which opens
        Assert.Equal("A new area is open", msg.text.text);
        Assert.Equal(1, Maps.instance.get().areaUnlocked);
        MapDoor opened = Maps.instance.getMap().GetComponentInChildren<MapDoor>();
        Assert.True(opened.unlocked.activeSelf && !opened.locked.activeSelf);
        Host.Click(msg.okButton);

        Host.Click(Game.Child(r.screen, "Close"));
        Host.Frames(2);
        Assert.True(MapScene.screen.buttons.activeSelf);
        Application.Quit();
        SecurePrefs prefs = SecurePrefs.instance;
        Assert.Equal((1000, 3, 1), (prefs.getInt("m="), prefs.getInt("iCrystal.c="), prefs.getInt("map0.au=")));
        Game.NoErrors();
    }

    // Consumables used from the map bag on a map whose clock reads night (it runs 3.5 times
    // as fast: 6:00 reads 21:00). A potion or bait in use holds its group's slot with a counter for
    // its duration (seconds of the device's clock, 6 here).
    [Fact]
    public void ConsumablesFromTheBagTurnTheDayAndBaitTheSpawns()
    {
        MenuManager menu = MapScene.Boot(() =>
        {
            MapScene.Monster("Bat", Woods);
            MapScene.Monster("Rat", Woods);
            MapScene.Monster("Glow", Woods, MonsterRarity.Beta);
            MapItemsScene.SpawnTile();
            MapItemsScene.Consumable("Bait", 2, 0, ConsumableType.Bait, 6, MonsterRarity.Beta, 100000000);
            MapItemsScene.Consumable("DayPotion", 1, 1, ConsumableType.Day, 6);
            MapItemsScene.Consumable("NightPotion", 1, 2, ConsumableType.Night, 6);
            MapItemsScene.Bag("Bait", "DayPotion", "NightPotion");
            MapScene.Map("Cave", section: Woods, build: map => { map.spawner.minDelay = 0.2f; map.spawner.maxDelay = 0.4f; }).timeScale = 3.5f;
        });
        MapScreen screen = MapScene.screen;
        ItemValues bait = ItemsAttrs.instance.get("Bait"), day = ItemsAttrs.instance.get("DayPotion"), night = ItemsAttrs.instance.get("NightPotion");
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Cave"].gameObject);
        Host.Frames(3);
        Assert.True(TimeSystem.isNight());
        UnityEngine.Random.InitState(7);    // the spawns below are drawn at random

        BagUseItem Open(ItemValues item)
        {
            if (!screen.dropsView.activeSelf) { Host.Click(screen.dropsButton); Host.Frames(1); }
            return screen.dropsView.GetComponentsInChildren<BagUseItem>().Single(b => b.name == item.name);
        }
        ConsumableCounter[] Counters() => MapItemsScene.consumables.view.GetComponentsInChildren<ConsumableCounter>();
        // The monsters spawned in the next seconds.
        string[] Spawns(float seconds)
        {
            var seen = new Dictionary<MonsterJump, string>();
            var there = MapItemsScene.Spawned();
            for (float t = 0; t < seconds; t += Time.deltaTime) { Host.Frames(1); foreach (MonsterJump j in MapItemsScene.Spawned().Except(there)) seen[j] = j.monsterName; }
            return seen.Values.ToArray();
        }
        Assert.Empty(Spawns(2));    // the species come out by day only

        // A night potion by night is refused: its count stays and the bag stays open.
        Host.Click(Open(night).gameObject);
        Host.Frames(1);
        Assert.Equal(1, night.count);
        Assert.True(screen.dropsView.activeSelf);
        Assert.Empty(Counters());

        // The day potion turns the map's clock to 6:00; its counter shows; the bag closes.
        Host.Click(Open(day).gameObject);
        Host.Frames(1);
        Assert.Equal(0, day.count);
        Assert.False(TimeSystem.isNight());
        Assert.Equal(6, TimeSystem.getTime(), 1);
        Assert.False(screen.dropsView.activeSelf);
        Assert.Equal(new[] { day.getSprite() }, Counters().Select(c => c.image.sprite));
        string[] before = Spawns(3);
        Assert.Contains(before, m => m != "Glow");

        // The bait of rarity Beta: every monster spawned now is the Beta one; a second bait waits
        // for the slot, which the first holds.
        Host.Click(Open(bait).gameObject);
        Assert.Equal(1, bait.count);
        Assert.Equal(2, Counters().Length);
        string[] baited = Spawns(2);
        Assert.True(baited.Length >= 3);
        Assert.All(baited, m => Assert.Equal("Glow", m));
        BagUseItem row = Open(bait);
        Host.Click(row.gameObject);
        Host.Frames(1);
        Assert.Equal(("1", 2), (row.quantityText.text, Counters().Length));

        // Their time up, the counters go and the slots are free.
        for (var end = System.DateTime.Now.AddSeconds(7); Counters().Length > 0 && System.DateTime.Now < end; Host.Frames(1)) System.Threading.Thread.Sleep(20);
        Assert.Empty(Counters());
        Assert.Null(ConsumableManager.inUse(0));
        Game.NoErrors();
    }

    // With two weapons owned the map screen offers the weapon panel; the weapon picked there
    // is the one the next battle (a wild monster tapped on the map) shows and hits with.
    [Fact]
    public void TheWeaponPickedOnTheMapIsTheOneTheNextBattleHitsWith()
    {
        MenuManager menu = MapScene.Boot(() =>
        {
            MonsterValues crab = MapScene.Monster("Crab", Woods);
            crab.maxHP = 200;
            crab.element = Element.Water;
            MapItemsScene.Weapon("Harpoon", true, 6, 12, 3, 5, "harpoon_throw");
            MapItemsScene.Weapon("Laser", true, 20, 30, 25, 40, "laser_beam");
            MapItemsScene.Weapon("Cannon", false, 50, 60, 50, 60, "cannon_ball");
            MapItemsScene.WeaponPanel("Harpoon", "Laser", "Cannon");
            MapItemsScene.Battle();
            MapScene.Map("Reef", section: Woods, build: map =>
            {
                MapItemsScene.Wild(map.Add<MonsterJump>("Crab", 1, 1), "Crab");
                MapItemsScene.Wild(map.Add<MonsterJump>("Crab", 3, 3), "Crab");
            });
        });
        MapScreen screen = MapScene.screen;
        MonsterCatchManager battle = MapItemsScene.battle;
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Reef"].gameObject);
        Host.Frames(3);

        WeaponSelectItem Pick(string weapon)
        {
            if (!screen.weaponsView.activeSelf) { Host.Click(screen.weaponsButton); Host.Frames(2); }
            WeaponSelectItem row = screen.weaponsView.transform.GetComponentsInChildren<WeaponSelectItem>(true).Single(w => w.name == weapon);
            Host.Click(row.gameObject);
            Host.Frames(1);
            return row;
        }
        string Fight(int i, int j)
        {
            MapScene.Tap(MapScene.At(i, j).gameObject);
            Assert.True(battle.screen.activeSelf);
            MapItemsScene.Hit();
            string seen = string.Join(" | ", battle.weaponView.nameText.text, battle.normalSkillView.nameText.text, battle.normalSkillView.damageText.text, battle.log.text.text);
            Host.Do(battle.forceExit);
            Host.Frames(1);
            Assert.False(battle.screen.activeSelf);
            return seen;
        }

        // The panel lists the weapons owned; one not owned is not taken.
        Assert.True(screen.weaponsButton.activeSelf);
        WeaponSelectItem cannon = Pick("Cannon");
        Assert.False(cannon.gameObject.activeSelf);
        Assert.True(string.IsNullOrEmpty(Weapons.instance.actual));
        Assert.True(screen.weaponsView.activeSelf);

        Pick("Laser");
        Assert.False(screen.weaponsView.activeSelf);
        Assert.Equal("Laser", Weapons.instance.actual);
        Assert.Equal("laser | laser_beam | damage_short: 20-30 | player log_used laser_beam, log_critical: 45 log_damage", Fight(1, 1));

        Pick("Harpoon");
        Assert.Equal("harpoon | harpoon_throw | damage_short: 6-12 | player log_used harpoon_throw, log_critical: 18 log_damage", Fight(3, 3));

        Application.Quit();
        Assert.Equal("Harpoon", SecurePrefs.instance.getString("aw="));
        Game.NoErrors();
    }

}
