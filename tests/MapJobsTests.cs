// J7-J9 on a map of tests/MapScene.cs, with the screens of tests/MapJobsScene.cs: the boss battle
// that opens the next map, an area unlocked by a card reward, and an NPC's quests and shop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapJobsTests
{
    const MonsterSection Woods = (MonsterSection)1;

    static Dictionary<string, string> Texts() => new Dictionary<string, string>
    {
        ["boss_defeated"] = "{0} is beaten, the {1} is open",
    };

    static string[] Rows(GameObject view) => view.GetComponentsInChildren<MissionRequire>().Select(r => r.quantity.activeSelf ? r.quantityText.text : r.check.activeSelf ? "ok" : "?").ToArray();

    [Fact]
    public void ABossTappedWithItsMissionMetIsFoughtAndBeatenWhichOpensTheNextMap()
    {
        Boss boss = null;
        MenuManager menu = MapScene.Boot(() =>
        {
            MapJobsScene.Parts();
            MapScene.Item<ItemValues>("Crystal", ItemType.Material);
            MapScene.Monster("Wisp", Woods);
            MonsterValues kraken = MapScene.Monster("Kraken", Woods, MonsterRarity.Beta);
            kraken.boss = true;
            kraken.element = Element.Fire;
            MapValues forest = MapScene.Map("Forest", boss: "Kraken", section: Woods, build: m => boss = MapJobsScene.Boss(m, 3, 3));
            forest.bossMission = "Wisp = 2; Crystal = 2";
            MapScene.Map("Glacier", prev: "Forest");
        }, Texts());
        MapJobsScene.Armed();
        MonsterValues wisp = MonsterAttrs.instance.get("Wisp");
        ItemValues crystal = ItemsAttrs.instance.get("Crystal");
        Host.Do(() => { wisp.add(1, 1); crystal.add(3); });
        DialogBoss dialog = MapJobsScene.bossDialog;
        GameObject screen = MapJobsScene.bossScreen.screen;

        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Forest"].gameObject);
        Host.Frames(3);
        boss = MapScene.At(3, 3).GetComponent<Boss>();
        Assert.True(boss.boss.activeSelf);

        // One Wisp short: the list shows it missing one and the Crystals there; no complete view.
        MapScene.Tap(boss.gameObject);
        Assert.True(Game.Until(() => screen.activeSelf, 5));
        Assert.Equal("kraken", dialog.nameText.text);
        Assert.Equal(new[] { "1", "ok" }, Rows(dialog.taskRequiresView));
        Assert.True(dialog.missionNormalView.activeSelf);
        Assert.False(dialog.missionEndView.activeSelf);
        Host.Click(Game.Child(dialog.gameObject, "Complete"));
        Assert.Equal((1, 3), (wisp.quantity, crystal.count));
        Host.Click(Game.Child(dialog.gameObject, "Close"));
        Host.Frames(1);
        Assert.False(screen.activeSelf);

        Host.Do(() => wisp.add(1, 1));
        MapScene.Tap(boss.gameObject);
        Assert.True(Game.Until(() => screen.activeSelf, 5));
        Assert.Equal(new[] { "ok", "ok" }, Rows(dialog.taskRequiresView));
        Assert.True(dialog.missionEndView.activeSelf);
        Host.Click(Game.Child(dialog.gameObject, "Complete"));
        Assert.Equal((0, 1), (wisp.quantity, crystal.count));
        Assert.False(screen.activeSelf);
        Assert.True(BattleScene.manager.screen.activeSelf);
        Assert.Equal("kraken", BattleScene.manager.monster.monsterView.nameText.text);

        BattleScene.Fight();
        Assert.True(BattleScene.manager.monster.isDead());
        Assert.True(Game.Until(() => !BattleScene.manager.screen.activeSelf, 5));
        Assert.False(boss.boss.activeSelf);
        Assert.True(MapJobsScene.msg.screen.activeSelf);
        Assert.Equal("kraken is beaten, the glacier is open", MapJobsScene.msg.text.text);
        Assert.Equal(1, SecurePrefs.instance.getInt("bKraken.d="));
        Host.Click(MapJobsScene.msg.okButton);
        Assert.False(menu.lockScreen.activeSelf);

        Host.Click(Game.Child(menu.mapMenu, "BackButton"));
        Host.Frames(3);
        Assert.True(menu.worldMenu.activeSelf);
        Assert.False(MapScene.cards["Glacier"].lockImage.activeSelf);
        Game.NoErrors();
    }
}
