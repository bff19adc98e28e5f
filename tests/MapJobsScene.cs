// Shared setup of the boss, area and NPC jobs, added to the map builder's Game scene (tests/MapScene.cs): the boss screen
// (BossScreen, DialogBoss), the NPC dialog (MissionScreen, DialogNPC with its intro, quest and
// task views and its shop rows), the
// battle screen and effects of tests/BattleScene.cs with a weapon (the map builder's Pistol) to
// fight with, NPCs the caller makes (under NPCS), and on a map a boss tile and area doors.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class MapJobsScene
{
    public static MsgManager msg;
    public static RewardScreen rewards;
    public static BossScreen bossScreen;
    public static DialogBoss bossDialog;
    public static MissionScreen missionScreen;
    public static DialogNPC npcDialog;

    // Inside MapScene.Boot's build: the screens and the battle.
    public static void Parts()
    {
        msg = MapScene.Find<MsgManager>();
        rewards = MapScene.Find<RewardScreen>();
        Game.Button(Host.Object("Close", rewards.screen.transform), rewards.hide);
        MapScene.Find<Maps>().cards = new[] { Resources.Load<Sprite>("Dynamic/Card1"), Resources.Load<Sprite>("Dynamic/Card2") };
        Transform canvas = MapScene.menu.mapMenu.transform.parent;

        bossScreen = Host.Add<BossScreen>(Host.Object("BossScreen", canvas));
        bossScreen.screen = Host.Object("Screen", bossScreen.transform);
        DialogBoss boss = bossDialog = bossScreen.dialog = Host.Add<DialogBoss>(Host.Object("Dialog", bossScreen.screen.transform));
        Under(boss.transform, boss.taskRequiresView, boss.missionNormalView, boss.missionEndView, boss.videoButton);
        boss.missionBase = Require();
        Game.Button(Host.Object("Complete", boss.missionEndView.transform), boss.complete);
        Game.Button(Host.Object("Close", boss.transform), boss.hide);

        missionScreen = Host.Add<MissionScreen>(Host.Object("MissionScreen", canvas));
        missionScreen.screen = Host.Object("Screen", missionScreen.transform);
        DialogNPC d = npcDialog = missionScreen.dialog = Host.Add<DialogNPC>(Host.Object("Dialog", missionScreen.screen.transform));
        Under(d.transform, d.dialogView, d.taskView, d.shopView, d.shopButton, d.backButton, d.completeButtonTest);
        Under(d.dialogView.transform, d.dialogIntrolView, d.dialogNormalView, d.dialogAcceptView);
        Under(d.taskView.transform, d.taskRequiresView, d.taskRewardsView, d.missionNormalView, d.missionEndView);
        Under(d.shopView.transform, d.itemsView);
        d.missionBase = Require();
        d.rewardBase = Host.Prefab("RewardRow", go => Host.Add<SpaceLife.Reward>(go)).GetComponent<SpaceLife.Reward>();
        d.baseItem = ShopRow();
        Game.Button(Host.Object("Continue", d.dialogIntrolView.transform), d.next);
        Game.Button(Host.Object("Next", d.dialogNormalView.transform), d.next);
        Game.Button(Host.Object("Accept", d.dialogAcceptView.transform), d.accept);
        Game.Button(Host.Object("Ok", d.missionNormalView.transform), d.ok);
        Game.Button(Host.Object("Refuse", d.missionNormalView.transform), d.refuse);
        Game.Button(Host.Object("Complete", d.missionEndView.transform), d.complete);
        Game.Button(Host.Object("Cancel", d.transform), d.cancel);
        Game.Button(d.shopButton, d.shop);
        Game.Button(d.backButton, d.back);

        // The battle of tests/BattleScene.cs, fought with the Pistol (owned from the start).
        BattleScene.Effects();
        BattleScene.manager = BattleScene.Battle();
        Weapon gun = MapScene.Find<ItemsAttrs>().GetComponentsInChildren<Weapon>(true).Single(w => w.name == "Pistol");
        gun.startCount = 1;
        gun.dayMin = gun.nightMin = 6;
        gun.dayMax = gun.nightMax = 8;
        gun.primary = new WeaponSkill { name = "aqua_shot", effect = EffectType.Water, accuracy = 1, power = 1 };
    }

    // After the boot: the Pistol in hand, as a saved game holds it.
    public static void Armed() { Host.Do(() => Weapons.instance.select("Pistol")); }

    static void Under(Transform parent, params GameObject[] children)
    {
        foreach (GameObject c in children) c.transform.SetParent(parent, false);
    }

    static MissionRequire Require() { return Host.Prefab("RequireRow", go => Host.Add<MissionRequire>(go)).GetComponent<MissionRequire>(); }

    // A shop row as the shop's lists make them: an inactive template with its price and buy button
    // (Item.add; a copy's button calls its own row).
    static Item ShopRow()
    {
        Item row = null;
        Host.Prefab("ShopRow", go =>
        {
            row = Host.Add<Item>(go);
            Game.Button(row.buyButton, row.add);
            row.moneyView = Host.Add<MoneyView>(Host.Object("Price", go.transform));
            row.availableView = null;
            Host.Add<BlackWhiteGroup>(go);
            Host.Add<LockedView>(go);
            go.SetActive(false);
        });
        return row;
    }

    // An NPC under NPCS (listed in NPCS.npcs) with its missions and shop.
    public static NPC Npc(string id, MissionAttrs[] missions, params ShopItem[] shop)
    {
        NPCS npcs = MapScene.Find<NPCS>();
        NPC npc = Host.Add<NPC>(Host.Object(id, npcs.transform));
        npc.id = id;
        npc.showName = id.ToLowerInvariant();
        npc.sprite = Resources.Load<Sprite>("Dynamic/" + id);
        npc.missions = missions;
        npc.shop = shop;
        npcs.npcs = npcs.GetComponentsInChildren<NPC>(true);
        return npc;
    }

    // An NPC's button on the map at (i, j) (on the tile's collider, which it switches).
    public static DialogButton NpcAt(MapScene.MapParts map, string id, int i, int j)
    {
        DialogButton b = map.Add<DialogButton>(id, i, j, onHit: true);
        b.id = id;
        return b;
    }

    // The map's boss at (i, j): the Boss on the tile, its figure (the sprite and the collider) the
    // object it shows and hides, the camera's target its centre.
    public static Boss Boss(MapScene.MapParts map, int i, int j)
    {
        Boss boss = map.Add<Boss>("Boss", i, j);
        GameObject figure = Host.Object("Figure", boss.transform);
        foreach (Transform t in boss.transform.GetComponentsInChildren<Transform>(true).Where(t => t.name == "Look" || t.name == "Click").ToArray())
            t.SetParent(figure.transform, false);
        boss.boss = figure;
        boss.center = Game.Child(figure, "Click").transform;
        return boss;
    }

    // A door of the area on the map at the tile's centre (its parts are the prefab's, under it): one
    // that plays its opening (an Animator on the door) or one that swaps its locked look for the
    // unlocked one.
    public static MapDoor Door(MapScene.MapParts map, int area, int i, int j, bool animated)
    {
        MapDoor door = Host.Add<MapDoor>(Host.Object("Door" + area + "_" + i + j, map.root.transform));
        door.area = area;
        door.transform.localPosition = MapScene.H * i + MapScene.W * j + (MapScene.W + MapScene.H) / 2;
        if (animated) Host.Add<Animator>(door.door);
        else door.door = null;
        return door;
    }
}
