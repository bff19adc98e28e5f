// Shared setup of PvP, the battle event and replays: the Game scene of the map builder (MapScene) with what online battles run
// on: the battle screen and effects of BattleScene (the opponent's side also shows a player), the
// affinity screen (Water and Fire), the battle event screen and the records screen wired as the
// scene holds them (their list items are prefabs; a record row is its own button, press), and the
// PvP map "Arena": PVPArena spawning red PVP tiles, and gold PVP-Event tiles inside its event area
// (tiles 3..5 x 3..5), the king (PVPKing) and the skull (PVPSkull) a LastBattle drops. A saved game
// with a weapon (20 damage) and an online profile (the nickname made through
// MultiplayerSocial.createPlayer as its nickname screen does). The server's side: Db writes a value
// as another device would; Peer plays the opponent's device through the real-time stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Database;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

static class PvpScene
{
    public const string Arena = "Arena", Nick = "Ana_42";

    public static string folder;
    public static MenuManager menu;
    public static MonsterCatchManager battle;
    public static MsgManager msg;
    public static RewardScreen reward;
    public static AffinityManager affinity;
    public static BattleEventManager events;
    public static BattleRecordsManager records;
    public static GameObject water;

    // A fresh start over the folder (over a new one: the weapon chosen, the profile made, the
    // server's Config and BattleRecord/Enable written) into the Game scene, then onto the Arena.
    public static void Boot(string over = null)
    {
        bool first = over == null;
        menu = MapScene.Boot(Build, folder: over);
        folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        msg = MapScene.Find<MsgManager>();
        reward = MapScene.Find<RewardScreen>();
        BattleScene.manager = battle;
        if (first)
        {
            Host.Do(() => Weapons.instance.select("Pistol"));
            Host.Do(() => MultiplayerSocial.instance.createPlayer(Nick));
            Db("Config/PvP_filter", 5);
            Db("BattleRecord/Enable", true);
        }
        Host.Frames(3);
        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards[Arena].gameObject);
        Host.Seconds(1);
    }

    static void Build()
    {
        BattleScene.Effects();
        battle = BattleScene.Battle();
        // The opponent's side shows a monster or a player.
        battle.monster.playerView = Host.Add<PlayerView>(Host.Object("Player", battle.monster.transform));
        Weapon pistol = MapScene.Find<ItemsAttrs>().GetComponentsInChildren<Weapon>(true).Single();
        pistol.dayMin = pistol.nightMin = pistol.dayMax = pistol.nightMax = 20;
        pistol.primary.name = "shot";
        pistol.primary.effect = EffectType.Normal;

        affinity = Game.Add<AffinityManager>("AffinityManager");
        foreach (Element e in new[] { Element.Water, Element.Fire })
        {
            AffinitySelectItem item = Host.Add<AffinitySelectItem>(Host.Object(e.ToString(), affinity.screen.transform));
            item.element = e;
            GameObject button = Game.Button(item.gameObject, item.select);
            if (e == Element.Water) water = button;
        }
        affinity.screen.SetActive(false);

        events = MapScene.Find<BattleEventManager>();
        events.rewardsView.SetParent(events.screen.transform, false);
        // The list items are prefabs (their parts inside them, cloned with them).
        Host.Prefab("EventRewardItem", go =>
        {
            events.baseItem = Host.Add<BattleEventRewardItem>(go);
            Host.Add<BlackWhiteGroup>(go);
            events.baseItem.reward = Host.Add<SpaceLife.Reward>(Host.Object("Reward", go.transform));
        });
        foreach (var (button, call) in new (GameObject, UnityEngine.Events.UnityAction)[] { (events.enterButton, events.enterEvent), (events.battleButton, events.battle) })
        {
            button.transform.SetParent(events.screen.transform, false);
            Game.Button(button, call);
        }

        records = MapScene.Find<BattleRecordsManager>();
        records.contentArea.SetParent(records.screen.transform, false);
        Host.Prefab("RecordItem", go => Game.Button(go, (records.itemBase = Host.Add<BattleRecordItem>(go)).press));
        records.itemBase.winColor = Color.green;

        MapScene.Map(Arena, lines: 6, cols: 6, build: m =>
        {
            m.map.isPVP = true;
            UnityEngine.Object.DestroyImmediate(m.spawner);
            PVPArena arena = Host.Add<PVPArena>(m.root);
            arena.objects = m.objects;
            arena.minDelay = 1;
            arena.maxDelay = 2;
            arena.pvpRed = Jump("PvpRed");
            arena.pvpGold = Jump("PvpGold");
            PVPSkull skull = MapScene.Tile<PVPSkull>("Skull");
            Host.Add<Animator>(skull.sprite);
            arena.skull = skull.GetComponent<TileObject>();
            SimpleMapLayer area = arena.battleEventMap = Host.Add<SimpleMapLayer>(Host.Object("EventArea", m.tiles.transform));
            area.spriteLayer = "EventArea";
            TileObject gold = MapScene.Tile<TileObject>("EventGround", click: false);
            for (int i = 3; i < 6; i++)
                for (int j = 3; j < 6; j++)
                    area.tilePlace = area.tilePlace.Append(new TilePlace { i = i, j = j, tile = gold }).ToArray();
            m.Add<PVPKing>("King", 1, 1);
        });
    }

    static TileObject Jump(string id)
    {
        MonsterJump jump = MapScene.Tile<MonsterJump>(id);
        Host.Add<Animator>(jump.sprite);
        return jump.GetComponent<TileObject>();
    }

    // A value written on the server as another device would.
    public static void Db(string path, object value)
    {
        DatabaseReference at = FirebaseDatabase.DefaultInstance.RootReference;
        foreach (string key in path.Split('/')) at = at.Child(key);
        at.SetValueAsync(value);
    }

    // Waits for a PVP tile of the kind ("PVP" or "PVP-Event") in the first half of its second of
    // life, and taps it a few frames later.
    public static void TapTile(string kind)
    {
        MonsterJump Tile() => UnityEngine.Object.FindObjectsOfType<MonsterJump>()
            .FirstOrDefault(j => j.monsterName == kind && j.sprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f);
        if (!Game.Until(() => Tile() != null, 20)) throw new Exception("no " + kind + " tile came");
        MonsterJump tile = Tile();
        Host.Frames(5);
        MapScene.Tap(tile.gameObject);
    }

    // The opponent's device: it answers the player's START with its own player's info, and on each
    // of its turns (the player's pass) attacks for hit and passes. Its bytes are the game's own
    // messages: a kind (MultiplayerBattleManager's START_MSG 0, ACTION_MSG 2) and the serialized
    // BattleEntityInfo or BattleAction.
    public class Peer
    {
        public const byte Start = 0, Action = 2;
        public readonly RealTimePeer peer;
        readonly BattleEntityInfo info;
        readonly int hit;
        public bool answer = true;
        public BattleEntityInfo? player;
        public readonly List<BattleAction> got = new List<BattleAction>();

        // rnd 0.5 and no speed: the player's side always starts (MonsterCatchManager's roll).
        public Peer(string name, int maxHP, int hit)
        {
            info = new BattleEntityInfo { playerName = name, playerSkin = "Woman", maxHP = maxHP, maxMP = 20, mp = 20, level = 3, rnd = 0.5f, damage = 1, power = 1 };
            this.hit = hit;
            peer = RealTimePeer.opponent = new RealTimePeer(name, "p_2");
            peer.onReceive = (reliable, data) =>
            {
                byte[] body = data.Skip(1).ToArray();
                if (data[0] == Start)
                {
                    player = BattleEntityInfo.deserialize(body);
                    Send(Start, info.serialize());
                }
                else if (data[0] == Action)
                {
                    BattleAction a = BattleAction.deserialize(body);
                    got.Add(a);
                    if (a.pass && answer) Turn();
                }
            };
        }

        void Turn()
        {
            Send(Action, new BattleAction { selfName = info.playerName, pd = hit, effect = new EffectSnapshot { e = EffectType.None }, effectName = "" }.serialize());
            Send(Action, new BattleAction { pass = true }.serialize());
        }

        void Send(byte kind, byte[] body) { peer.Send(new[] { kind }.Concat(body).ToArray()); }
    }
}
