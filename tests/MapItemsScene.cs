// Shared setup of the roulette, the map bag and the weapon panel, added to the Game scene's build of tests/MapScene.cs (call inside
// MapScene.Boot's scene): the roulette screen, the map bag of consumables with its counters, the
// weapon panel of the map screen and the battle screen (tests/BattleScene.cs), and the tile of a
// wild monster (MonsterJump) that the spawner places. The map screen's side buttons (weapons,
// bag) are buttons on the screen whose onClick calls MapScreen.selectWeapons / selectDrops.
using System.Linq;
using UnityEngine;

static class MapItemsScene
{
    public static RouletteScreen roulette;
    public static ConsumableManager consumables;
    public static MonsterCatchManager battle;

    // The roulette screen: the wheel, the price (MoneyView) and the buy and video buttons, and a
    // close button; the wheel turns up to speed (degrees a frame) at accel, then slows by friction.
    public static RouletteScreen Roulette(float speed, float accel, float friction)
    {
        RouletteScreen r = roulette = Game.Add<RouletteScreen>("RouletteScreen");
        r.screen.transform.SetParent(r.transform, false);
        r.screen.SetActive(false);
        r.roulette.transform.SetParent(r.screen.transform, false);
        r.buttons.transform.SetParent(r.screen.transform, false);
        r.moneyView = Host.Add<MoneyView>(Host.Object("Price", r.buttons.transform));
        Game.Button(Host.Object("Buy", r.buttons.transform), r.buy);
        Game.Button(Host.Object("Video", r.buttons.transform), r.video);
        Game.Button(Host.Object("Close", r.screen.transform), r.hide);
        r.minSpeed = r.maxSpeed = speed;
        r.accel = accel;
        r.friction = friction;
        return r;
    }

    // A consumable of the catalogue, owned count times; its item prefab holds its ConsumableValues.
    public static ItemValues Consumable(string name, int count, int group, ConsumableType type, float duration,
        MonsterRarity rarity = MonsterRarity.None, int boost = 100)
    {
        ItemValues item = MapScene.Item<ItemValues>(name, ItemType.Consumable);
        item.startCount = count;
        item.o = Host.Prefab(name + "Item", go =>
        {
            ConsumableValues v = Host.Add<ConsumableValues>(go);
            v.group = group;
            v.type = type;
            v.duration = duration;
            v.rarity = rarity;
            v.boost = boost;
        });
        return item;
    }

    // The map bag: the map screen's drops panel lists the named items (BagUseItem rows, shown
    // while owned, a row a button: use), opened by its button; the counters of consumables in use sit in their HUD view.
    public static void Bag(params string[] names)
    {
        MapScreen screen = MapScene.screen;
        DynamicList list = screen.dropsList;
        screen.dropsView = list.gameObject;
        list.names = names;
        BagUseItem row = Host.Add<BagUseItem>(Host.Object("Row", list.transform));
        Game.Button(row.gameObject, row.use);
        row.gameObject.SetActive(false);
        list.itemBase = row;
        Button(screen, screen.dropsButton, screen.selectDrops);

        consumables = Game.Add<ConsumableManager>("ConsumableManager");
        consumables.view.transform.SetParent(MapScene.menu.mapMenu.transform, false);
        ConsumableCounter counter = Host.Add<ConsumableCounter>(Host.Object("Counter", consumables.transform));
        counter.gameObject.SetActive(false);
        consumables.counterBase = counter;
    }

    // The map screen's weapon panel: a row (WeaponSelectItem with its WeaponView, a button: select)
    // per weapon named, shown while owned, opened by its button.
    public static void WeaponPanel(params string[] names)
    {
        MapScreen screen = MapScene.screen;
        DynamicList list = Host.Add<DynamicList>(Host.Object("Weapons", screen.transform));
        screen.weaponsView = list.gameObject;
        list.names = names;
        WeaponSelectItem row = Host.Add<WeaponSelectItem>(Host.Object("Row", list.transform));
        row.weaponView = Host.Add<WeaponView>(Host.Object("View", row.transform));
        Game.Button(row.gameObject, row.select);
        row.gameObject.SetActive(false);
        list.itemBase = row;
        Button(screen, screen.weaponsButton, screen.selectWeapons);
    }

    // A weapon of the catalogue, owned or not, with its damage ranges and its primary skill.
    public static Weapon Weapon(string name, bool owned, int dayMin, int dayMax, int nightMin, int nightMax, string skill)
    {
        Weapon w = MapScene.Item<Weapon>(name, ItemType.Weapon);
        w.startCount = owned ? 1 : 0;
        w.dayMin = dayMin; w.dayMax = dayMax; w.nightMin = nightMin; w.nightMax = nightMax;
        w.primary.name = skill;
        w.primary.effect = EffectType.Normal;
        w.primary.power = 1;
        w.primary.accuracy = 1;
        return w;
    }

    // The battle screen (MonsterCatchManager) with the effects and elements tables it reads.
    public static MonsterCatchManager Battle()
    {
        BattleScene.Effects();
        return battle = BattleScene.Battle();
    }

    // The wild monster's tile: a MonsterJump whose sprite plays its one-second clip.
    public static MonsterJump Wild(MonsterJump jump, string monster = null)
    {
        Host.Add<Animator>(jump.sprite);
        jump.monsterName = monster;
        return jump;
    }

    // The spawner's tile for monsters on the ground.
    public static void SpawnTile()
    {
        MapScene.Find<MonsterAttrs>().groundMonsterTile = Wild(MapScene.Tile<MonsterJump>("Wild")).GetComponent<TileObject>();
    }

    // The wild monsters on the shown map.
    public static MonsterJump[] Spawned() { return Object.FindObjectsOfType<MonsterJump>().Where(j => j.gameObject.activeInHierarchy).ToArray(); }

    // One turn of the player in battle: attack, stop the bar in its perfect slice, then wait for
    // the player's hit to show in the log.
    public static void Hit()
    {
        MonsterCatchManager m = battle;
        Assert(Game.Until(() => m.attackButtons.activeSelf && MonsterCatchManager.canUseAttack(), 15), "no turn came");
        Host.Do(() => m.startAttack(true));
        Assert(Game.Until(() => m.bar.get() == 4, 60), "the bar never reached its perfect slice");
        Host.Do(m.endAttack);
        Assert(Game.Until(() => m.log.gameObject.activeSelf && m.log.text.text.StartsWith(Player.instance.getName() + " "), 15), "no hit was logged");
    }

    static void Assert(bool ok, string what) { if (!ok) throw new System.Exception(what); }

    static void Button(MapScreen screen, GameObject button, UnityEngine.Events.UnityAction call)
    {
        button.transform.SetParent(screen.transform, false);
        Game.Button(button, call);
    }
}
