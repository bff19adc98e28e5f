// J12-J14 on a world map (tests/MapScene.cs, tests/MapItemsScene.cs): the roulette tapped on the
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

    // J12: the wheel on the map opens the roulette; buy takes its price and spins, a video spins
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

    static void Dbg(string s) { File.AppendAllText("/tmp/m2dbg.txt", s + "\n"); }
    static bool RewardScreenShown() { return Object.FindObjectsOfType<RewardScreen>()[0].screen.activeSelf; }
}
