// Travel to a world map from its card on the world screen (MapLock.go → goMapMenu →
// Maps.showMap → MapScreen), read its info board (a tap → MapInfoScreen), and back. The Game scene
// is the start's, with the maps of tests/MapScene.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    const MonsterSection Woods = (MonsterSection)1, Snow = (MonsterSection)2;

    [Fact]
    public void ACardTakesToItsMapWhoseBoardListsItsMaterialsAndALockedOneAsksForTheBoss()
    {
        MenuManager menu = MapScene.Boot(() =>
        {
            foreach (string m in new[] { "Crystal", "Stone", "Bone", "Ice" }) MapScene.Item<ItemValues>(m, ItemType.Material);
            MapScene.Monster("Wisp", Woods, MonsterRarity.Common, "Bone");
            MapScene.Monster("Kraken", Woods, MonsterRarity.Beta).boss = true;
            MapScene.Monster("Yeti", Snow, MonsterRarity.Common, "Ice");
            MapScene.Map("Forest", boss: "Kraken", section: Woods, build: map =>
            {
                map.Add<MineObject>("Rock", 1, 1).drops.drops = new[] { new Drop { itemName = "Crystal" }, new Drop { itemName = "Stone" } };
                map.Add<InfoBoard>("Board", 2, 3);
            });
            // The Glacier's clock runs twice as fast, and it opens once the Forest's boss is beaten.
            MapScene.Map("Glacier", prev: "Forest", section: Snow).timeScale = 2;
        }, new Dictionary<string, string> { ["need_boss"] = "Beat {0} in the {1} first" });
        MsgManager msg = Object.FindObjectsOfType<MsgManager>().Single();
        MapLock forest = MapScene.cards["Forest"], glacier = MapScene.cards["Glacier"];

        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Assert.True(menu.worldMenu.activeSelf);
        // The clock starts at 6:00: the Forest's card reads 6am, the Glacier's (twice as fast) 12pm.
        Assert.Equal(("forest", false, "6am"), (forest.nameText.text, forest.lockImage.activeSelf, forest.timeText.text));
        Assert.Equal(("glacier", true, "12pm"), (glacier.nameText.text, glacier.lockImage.activeSelf, glacier.timeText.text));

        // The locked map asks for the previous map's boss and stays on the world screen.
        Host.Click(glacier.gameObject);
        Host.Frames(2);
        Assert.True(msg.screen.activeSelf);
        Assert.Equal("Beat kraken in the forest first", msg.text.text);
        Assert.True(menu.worldMenu.activeSelf);
        Assert.Null(Maps.instance.getMap());
        Host.Click(msg.okButton);

        Host.Click(forest.gameObject);
        Host.Frames(3);
        Assert.True(menu.mapMenu.activeSelf);
        Assert.False(menu.worldMenu.activeSelf);
        Map map = Maps.instance.getMap();
        Assert.True(map.gameObject.activeInHierarchy);
        Assert.Equal("Forest(Clone)", map.gameObject.name);
        Assert.Equal("Forest", MapScene.screen.mapNameText.text);
        Assert.NotNull(MapScene.At(1, 1).GetComponent<MineObject>());

        // The info board lists the materials of the map's mines and of its section's monsters.
        MapScene.Tap(MapScene.At(2, 3).gameObject);
        MapInfoScreen info = MapScene.info;
        Assert.True(info.screen.activeSelf);
        Assert.Equal("forest", info.nameText.text);
        Assert.Equal("hint:\nhint_Forest", info.hintText.text);
        Sprite[] Listed(Transform view) => view.GetComponentsInChildren<MapMaterialInfoItem>().Select(i => i.image.sprite).ToArray();
        Sprite[] Sprites(params string[] items) => items.Select(i => ItemsAttrs.instance.get(i).getSprite()).ToArray();
        Assert.Equal(Sprites("Crystal", "Stone"), Listed(info.mapView));
        Assert.Equal(Sprites("Bone"), Listed(info.monsterView));
        Host.Click(Game.Child(info.screen, "Close"));

        // Back on the world screen, the map is gone.
        Host.Click(Game.Child(menu.mapMenu, "BackButton"));
        Host.Frames(3);
        Assert.True(menu.worldMenu.activeSelf);
        Assert.True(map == null && Maps.instance.getMap() == null);
        Game.NoErrors();
    }

    // Each object of a crowded map (over 250) is given its own draw order.
    [Fact]
    public void EachObjectOfACrowdedMapGetsItsOwnDrawOrder()
    {
        MenuManager menu = MapScene.Boot(() => MapScene.Map("Field", section: Woods, lines: 16, cols: 16, build: map =>
        {
            for (int i = 0; i < 16; i++) for (int j = 0; j < 16; j++) map.Add<TileObject>("Bush", i, j);
        }));
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Field"].gameObject);
        Host.Frames(3);
        var orders = Maps.instance.getMap().objects.getObjects().Select(o => o.GetComponentInChildren<SpriteRenderer>().sortingOrder);
        Assert.Equal(256, orders.Distinct().Count());
        Game.NoErrors();
    }
}
