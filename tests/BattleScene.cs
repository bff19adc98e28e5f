// Shared setup of the wild battle: a saved game (tutorial done, a ship and a weapon owned and selected) and the
// objects of the Game scene a wild battle runs on, built as the scene holds them, with two monster
// species; and the player's hand in a battle (attack, stop the bar, pass) run frame by frame.
using System;
using SpaceLife;
using UnityEngine;

/// <summary>
/// All state here is static: Start fills manager, rewards, found and notices, and Ended and Fight
/// read manager, so Start must run before them in each test.
/// </summary>
static class BattleScene
{
    /// <summary>
    /// Weak and Strong name the two species Monsters builds; Gun and Ship are the items Start marks
    /// as owned and selected and Items defines, and Ship also names the spaceship prefab path.
    /// </summary>
    public const string Weak = "Slime", Strong = "Golem", Gun = "LaserPistol", Ship = "Cabin";

    /// <summary>
    /// Set from Battle while the scene is built; Ended and Fight poll its win, loose, record and
    /// attack buttons.
    /// </summary>
    public static MonsterCatchManager manager;
    /// <summary>
    /// These three are assigned during the scene build with their screens already hidden, so
    /// callers can reach them after Start returns.
    /// </summary>
    public static RewardScreen rewards;
    public static MonsterFoundManager found;
    public static NoticeList notices;

    // A fresh start over a saved game, then the Game scene.
    public static void Start()
    {
        Game.Start();
        Game.Boot(false);
        Host.Frames(1);
        // The save is written through SecurePrefs after one frame and before Host.Scene builds the
        // Game objects, so the objects built afterwards start from this save.
        SecurePrefs prefs = SecurePrefs.instance;
        prefs.set("Tutorial", 1);
        // Each owned item gets two keys set to 1; for Gun they are "iLaserPistol.c=" and
        // "iLaserPistol.gc=".
        foreach (string owned in new[] { Gun, Ship }) { prefs.set("i" + owned + ".c=", 1); prefs.set("i" + owned + ".gc=", 1); }
        // The selected weapon and ship are stored by name, matching the two items just marked as
        // owned.
        prefs.set("aw=", Gun);
        prefs.set("ass=", Ship);

        // The ship prefab gets a Spaceship, Floating and a child "Hull" holding a SpriteRenderer.
        Host.Prefab("Objects/Spaceships/" + Ship, go =>
        {
            Host.Add<Spaceship>(go);
            Host.Add<Floating>(go);
            Host.Add<SpriteRenderer>(Host.Object("Hull", go.transform));
        });
        // The notice prefab is made before the scene build, and its NoticeItem becomes the
        // NoticeList template inside it.
        GameObject notice = Host.Prefab("Notice", go => { Host.Add<NoticeItem>(go); Host.Add<Animator>(go); });

        Host.Scene(() =>
        {
            Game.Add<Globals>("Globals");
            Game.Add<Values>("Values");
            Game.Add<RemoteConfig>("RemoteConfig");
            Game.Add<MultiplayerSocial>("MultiplayerSocial");
            Game.Add<SocialController>("SocialController");
            Game.Add<MultiplayerBattleManager>("MultiplayerBattleManager");
            Camera camera = Game.Add<Camera>("Main Camera");
            camera.orthographicSize = 5;
            Host.Add<MainCamera>(camera.gameObject);
            Host.MainCamera(camera);
            Game.Add<TutorialManager>("TutorialManager");
            Game.Add<Maps>("Maps");
            Game.Add<NPCS>("NPCS");
            Items();
            Game.Add<Spaceships>("Spaceships");
            Game.Add<Weapons>("Weapons");
            Game.Add<Skins>("Skins");
            Player player = Game.Add<Player>("Player");
            player.startHP = 100;
            player.startMP = 10;
            Stars stars = Game.Add<Stars>("Stars");
            // Each of the ten slots gets its own Rank object, so no entry in the array is null.
            stars.ranks = new Rank[10];
            for (int i = 0; i < stars.ranks.Length; i++) stars.ranks[i] = new Rank();
            stars.bar = Child<BarView>("Bar", stars.transform);
            Game.Add<Money>("Money");
            Game.Add<PremiumMoney>("PremiumMoney");
            Game.Add<Analytics>("Analytics");
            Effects();
            Monsters();
            MsgManager msg = Game.Add<MsgManager>("MsgManager");
            msg.moneyView = Game.Add<MoneyView>("MsgMoney");
            // The message, reward and monster-found screens are switched off right after being
            // added, so each starts hidden.
            msg.screen.SetActive(false);
            notices = Game.Add<NoticeList>("NoticeList");
            notices.noticeBase = notice.GetComponent<NoticeItem>();
            notices.maxChilds = 3;
            rewards = Game.Add<RewardScreen>("RewardScreen");
            rewards.reward = Child<Reward>("Reward", rewards.transform);
            rewards.screen.SetActive(false);
            found = Game.Add<MonsterFoundManager>("MonsterFoundManager");
            found.monsterView = Child<MonsterView>("Monster", found.transform);
            found.screen.SetActive(false);
            // Battle builds the manager with its whole battle screen, left inactive until a hunt
            // starts.
            manager = Battle();
        });
        // Two frames after the build let the new objects run their start-up before the caller
        // continues.
        Host.Frames(2);
    }

    /// <summary>
    /// Makes a GameObject with the given name under parent, adds T to it and returns that
    /// component.
    /// </summary>
    static T Child<T>(string name, Transform parent) where T : Component { return Host.Add<T>(Host.Object(name, parent)); }

    /// <summary>
    /// The item is assigned inside the callback, so this relies on Host.Prefab running it before
    /// returning; the result is the component on the new prefab.
    /// </summary>
    static T Item<T>(string name, ItemType type) where T : ItemValues
    {
        T item = null;
        Host.Prefab(name, go => { item = Host.Add<T>(go); item.type = type; });
        return item;
    }

    static void Items()
    {
        // Blaster has a rank of 5 and higher damage ranges, but Start's save never marks it as
        // owned.
        Weapon gun = Item<Weapon>(Gun, ItemType.Weapon), blaster = Item<Weapon>("Blaster", ItemType.Weapon);
        gun.dayMin = 6; gun.dayMax = 10; gun.nightMin = 4; gun.nightMax = 8;
        gun.primary.name = "aqua_shot";
        // The gun's shot is Water and the Weak species (Slime) is Fire, so by the element order in
        // Effects the gun is strong against it; Golem is Thunder, which beats Water.
        gun.primary.effect = EffectType.Water;
        gun.primary.accuracy = 1;
        gun.primary.power = 1;
        blaster.dayMin = blaster.nightMin = 20; blaster.dayMax = blaster.nightMax = 30; blaster.rank = 5;
        SpaceshipValues ship = Item<SpaceshipValues>(Ship, ItemType.Spaceship);
        ship.capacity = 10;
        ship.materials = 50;
        // The list holds every item the scene knows, including the two skins and the Crystal and
        // Bone materials that Slime drops.
        Game.Add<ItemsAttrs>("ItemsAttrs").itemsAttrs = new ItemValues[]
        {
            gun, blaster, ship, Item<Skin>("Man", ItemType.Object), Item<Skin>("Woman", ItemType.Object),
            Item<ItemValues>("Crystal", ItemType.Material), Item<ItemValues>("Bone", ItemType.Material),
        };
    }

    public static void Effects()
    {
        // Each effect has one level for the player and one for monsters, with the same damage and
        // poison, accuracy 1 and 1 to 2 turns; showName is the lowercased type, e.g. "fire" for
        // Fire.
        Effect Make(EffectType type, Element element, float damage, float poison) => new Effect
        {
            name = type.ToString(), effect = type, element = element, showName = type.ToString().ToLower(),
            levels = new[] { new EffectAttrs { damage = damage, poisonDamage = poison, accuracy = 1, minTurns = 1, maxTurns = 2 } },
            monsterLevels = new[] { new EffectAttrs { damage = damage, poisonDamage = poison, accuracy = 1, minTurns = 1, maxTurns = 2 } },
        };
        Game.Add<EffectTypesAttrs>("EffectTypesAttrs").effects = new[]
        {
            Make(EffectType.Normal, Element.None, 0, 0), Make(EffectType.Fire, Element.Fire, 3, 1), Make(EffectType.Water, Element.Water, 4, 0),
        };
        ElementsAttrs elements = Game.Add<ElementsAttrs>("ElementsAttrs");
        // Water beats Fire, Thunder beats Water.
        elements.elementsOrder = new[] { new ElementOrder { strong = Element.Water, weak = Element.Fire }, new ElementOrder { strong = Element.Thunder, weak = Element.Water } };
        // Element.None, used only by the Normal effect, has no entry here.
        elements.elements = new[] { new ElementAttrs { element = Element.Fire }, new ElementAttrs { element = Element.Water }, new ElementAttrs { element = Element.Thunder } };
    }

    static void Monsters()
    {
        // Each species is its own prefab; showName is the lowercased name, so Slime shows as
        // "slime".
        MonsterValues Species(string name, Element element, MonsterRarity rarity, int hp, int min, int max, float award)
        {
            MonsterValues m = null;
            Host.Prefab(name, go => { m = Host.Add<MonsterValues>(go); });
            m.showName = name.ToLower();
            m.element = element; m.rarity = rarity; m.maxHP = hp; m.minNumber = min; m.maxNumber = max; m.awardFactor = award;
            // The second skill slot is left empty (no effect), which the monster's turn skips.
            m.skills = new[] { new MonsterSkill { effect = EffectType.Normal, power = 1, chance = 1 }, new MonsterSkill() };
            return m;
        }
        MonsterValues weak = Species(Weak, Element.Fire, MonsterRarity.Common, 20, 2, 4, 1.5f);
        // Both drops have chance 1, so a Slime always drops two Crystals and a Bone; the Bone's
        // min and max stay at their defaults.
        weak.drops.drops = new[] { new Drop { itemName = "Crystal", chance = 1, min = 2, max = 2 }, new Drop { itemName = "Bone", chance = 1 } };
        MonsterValues strong = Species(Strong, Element.Thunder, MonsterRarity.Beta, 200, 40, 50, 10);
        // With both chances at 0, Golem's turns never roll a miss or a critical hit.
        strong.missChance = strong.criticalChance = 0;
        MonsterAttrs attrs = Game.Add<MonsterAttrs>("MonsterAttrs");
        attrs.monstersAttrs = new[] { weak, strong };
        attrs.monsterRarityAttrs = new[] { new MonsterRarityAttrs { prob = 1 }, new MonsterRarityAttrs { prob = 0.5f } };
    }

    static BattleBar Bar(string name, Transform parent)
    {
        BattleBar bar = Child<BattleBar>(name, parent);
        bar.bar = Child<BarView>("Fill", bar.transform);
        bar.barSizeFactor = 1;
        return bar;
    }

    /// <summary>
    /// The two battle sides are built alike; monster only decides whether the side gets a
    /// MonsterView or a PlayerView.
    /// </summary>
    static BattleEntity Entity(string name, Transform parent, bool monster)
    {
        BattleEntity e = Child<BattleEntity>(name, parent);
        e.hpBar = Bar("HP", e.transform);
        e.mpBar = Bar("MP", e.transform);
        e.damageView = Child<BattleDamage>("Damage", e.transform);
        // Each of the damage view's parts holds a PlaySound, as the prefab does.
        foreach (GameObject part in new[] { e.damageView.text.gameObject, e.damageView.miss, e.damageView.critical, e.damageView.fatal, e.damageView.superEffective, e.damageView.underEffective })
            Host.Add<PlaySound>(part);
        e.effectAnim = Child<BattleEffect>("Effects", e.transform);
        if (monster) e.monsterView = Child<MonsterView>("Monster", e.transform);
        else e.playerView = Child<PlayerView>("Player", e.transform);
        return e;
    }

    public static MonsterCatchManager Battle()
    {
        MonsterCatchManager m = Game.Add<MonsterCatchManager>("MonsterCatchManager");
        // The battle screen is a child of the manager's object; every part below hangs under it,
        // and it is switched off at the end.
        Transform screen = Host.Object("BattleScreen", m.transform).transform;
        m.screen = screen.gameObject;
        m.weaponView = Child<WeaponView>("Weapon", screen);
        m.player = Entity("PlayerEntity", screen, false);
        m.monster = Entity("MonsterEntity", screen, true);
        m.bar = Child<BattleSlicedBar>("AttackBar", screen);
        // The sliced bar's inner bar is a BattleCrazyBar, the moving marker whose get() Fight
        // polls; its value text gets an Animator of its own.
        BattleCrazyBar marker = m.bar.bar = Child<BattleCrazyBar>("Marker", m.bar.transform);
        marker.bar = Child<BarView>("Fill", marker.transform);
        Host.Add<Animator>(marker.barValueText.gameObject);
        marker.minSpeed = 40; marker.maxSpeed = 120; marker.minSpeedDelay = 0.3f; marker.maxSpeedDelay = 1;
        marker.speedSmooth = marker.resizeSmooth = 4; marker.barSizeFactor = 1;
        m.log = Child<BattleLog>("Log", screen);
        m.rate = Child<BattleRate>("Rate", screen);
        m.timeout = Child<BattleTimeout>("Timeout", screen);
        m.normalSkillView = Child<BattleSkillView>("Skill", screen);
        m.powerups = Child<BattlePowerups>("Powerups", screen);
        m.endIntervalDuration = 1;
        screen.gameObject.SetActive(false);
        return m;
    }

    // The tap on a wild monster. The game reseeds Random from the clock whenever SecurePrefs packs
    // a key, so the seed is set here, just before the battle's own rolls.
    public static void Hunt(string monster, int seed)
    {
        UnityEngine.Random.InitState(seed);
        Host.Do(() => MonsterCatchManager.startHunt(monster));
    }

    // Runs frames until the condition holds, for at most the given seconds of real time.
    public static bool Ended() { return manager.win.activeSelf || manager.loose.activeSelf || manager.record.activeSelf; }

    // The player's turns as the buttons play them: attack, stop the bar in its perfect slice (the
    // bar's own get() tells where the marker is), pass; the monster's turns run by themselves.
    public static int Fight()
    {
        int attacks = 0;
        // The cap of 30 attacks makes Fight return instead of looping forever; a caller can use
        // Ended() afterwards to tell whether the battle really finished.
        while (!Ended() && attacks < 30)
        {
            // Waits up to 15 seconds for either the end or a turn where the attack buttons show
            // and an attack is allowed; a timeout throws.
            if (!Game.Until(() => Ended() || (manager.attackButtons.activeSelf && MonsterCatchManager.canUseAttack()), 15)) throw new Exception("no turn came");
            if (Ended()) break;
            Host.Do(() => manager.startAttack(true));
            // The marker is watched for up to 60 seconds, and endAttack is run on the first frame
            // get() reports the perfect slice.
            if (!Game.Until(() => manager.bar.get() == 4, 60)) throw new Exception("the bar never reached its perfect slice");
            Host.Do(manager.endAttack);
            attacks++;
            // The result of this wait is not checked; the pass loop below does its own check and
            // throws on timeout.
            Game.Until(() => Ended() || manager.attackButtons.activeSelf, 15);
            // Pass is refused while the hit still plays, so the player taps it until the turn ends.
            if (!Game.Until(() => { if (!Ended() && manager.attackButtons.activeSelf) Host.Do(manager.pass); return Ended() || !manager.attackButtons.activeSelf; }, 15))
                throw new Exception("pass never ended the turn");
        }
        // The count is returned whether the battle ended or the cap was reached.
        return attacks;
    }
}
