// What the player does on a world map (tests/MapActivityScene.cs over the map
// builder tests/MapScene.cs): hunt a wild monster that jumps up in view, mine a rock, open a loot
// container, place a hunting trap and collect its catch.
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapActivityTests
{
    const MonsterSection Woods = (MonsterSection)1;

    static int Count(string item) { return ItemsAttrs.instance.get(item).count; }

    // Runs frames while real time passes (the game's timers read the clock), until done holds.
    static bool Wait(Func<bool> done, double seconds)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds) { System.Threading.Thread.Sleep(20); Host.Frames(1); }
        return done();
    }

    // Taps on a rock lower its capacity; the tap that empties it gives its drops, shown as
    // toasts, and schedules the refill; a tap on the empty rock does nothing; the state outlives a
    // restart; a rock in a locked area only says so.
    [Fact]
    public void TapsEmptyARockForItsDropsWhichRefillsAfterItsDelayAlsoAcrossARestart()
    {
        void Scene()
        {
            foreach (string m in new[] { "Crystal", "Stone" }) MapScene.Item<ItemValues>(m, ItemType.Material);
            MapScene.Item<ItemValues>("Pickaxe", ItemType.Object);   // not owned: a tap takes one unit
            MapScene.Map("Forest", section: Woods, build: map =>
            {
                MineObject rock = map.Add<MineObject>("Rock", 1, 1);
                rock.drops.drops = new[] { new Drop { itemName = "Crystal", min = 2, max = 2 }, new Drop { itemName = "Stone" } };
                rock.maxCapacity = 3;
                rock.resetDelay = 2;
                // Each of the rock's looks, full and empty, holds a collider.
                rock.normal = Game.Child(rock.gameObject, "Click");
                rock.empty = UnityEngine.Object.Instantiate(rock.normal, rock.transform);
                map.Add<MineObject>("Ore", 4, 4).drops.drops = new[] { new Drop { itemName = "Stone" } };
                map.Area(1, 4, 4);
            });
        }
        string folder = Game.NewFolder();
        MapActivityScene.Boot(Scene, folder);
        MapActivityScene.Go("Forest");
        MineObject Rock() => MapScene.At(1, 1).GetComponent<MineObject>();
        Assert.True(Rock().normal.activeSelf);

        MapScene.Tap(Rock().gameObject);
        MapScene.Tap(Rock().gameObject);
        Host.Frames(1);
        Assert.Equal((0, 0), (Count("Crystal"), Count("Stone")));
        Assert.Empty(MapActivityScene.Toasts());
        MapScene.Tap(Rock().gameObject);
        Host.Frames(1);
        Assert.Equal((2, 1), (Count("Crystal"), Count("Stone")));
        Assert.Equal(new[] { "2", "1" }, MapActivityScene.Toasts());
        Assert.False(Rock().normal.activeSelf);
        Assert.True(Rock().empty.activeSelf);
        MapScene.Tap(Rock().gameObject);
        Host.Frames(1);
        Assert.Equal((2, 1), (Count("Crystal"), Count("Stone")));

        // The ore lies in area 1, still locked: the tap only says so.
        MsgManager msg = MapScene.Find<MsgManager>();
        MapScene.Tap(MapScene.At(4, 4).gameObject);
        Host.Frames(1);
        Assert.True(msg.screen.activeSelf);
        Assert.Equal("area_locked", msg.text.text);
        Assert.Equal((2, 1), (Count("Crystal"), Count("Stone")));
        Host.Click(msg.okButton);

        Application.Quit();
        Assert.Equal(0, SecurePrefs.instance.getInt("mapForest,0.c="));
        Assert.Equal(3, SecurePrefs.instance.getInt("mapForest,1.c="));

        // After a restart the rock is still empty until its refill time, then full again.
        MapActivityScene.Boot(Scene, folder);
        MapActivityScene.Go("Forest");
        Assert.Equal((2, 1), (Count("Crystal"), Count("Stone")));
        Assert.True(Rock().empty.activeSelf);
        Assert.True(Wait(() => Rock().normal.activeSelf, 5));
        for (int i = 0; i < 3; i++) MapScene.Tap(Rock().gameObject);
        Host.Frames(1);
        Assert.Equal((4, 2), (Count("Crystal"), Count("Stone")));
        Game.NoErrors();
    }

    // A loot container (the map's own one) lands on the map on its first frame once the
    // container timer has run out (a visit before that finds none, nor does the next one); a tap
    // shows its one drop, which is added when the reward screen closes, and the container goes.
    [Fact]
    public void AContainerLandsOnAFreeTileAfterItsDelayAndATapGivesItsDrop()
    {
        MapActivityScene.Boot(() =>
        {
            foreach (string m in new[] { "Crystal", "Stone" }) MapScene.Item<ItemValues>(m, ItemType.Material);
            MapScene.containers.spawnDelay = 30;
            // The default container takes 2 x 2 tiles; the camp has its own crate, of one tile.
            TileObject big = MapScene.containers.containerBase;
            big.lines = big.cols = 2;
            big.rotations[0].space = new[] { true, true, true, true };
            Container crate = MapScene.Tile<Container>("Crate");
            crate.drops.drops = new[] { new Drop { itemName = "Crystal", min = 2, max = 2 }, new Drop { itemName = "Stone", chance = 3 } };
            // A small camp whose tiles are all taken but (1, 2).
            MapScene.Map("Camp", section: Woods, lines: 2, cols: 3, build: map =>
            {
                map.map.container = crate.GetComponent<TileObject>();
                for (int i = 0; i < 2; i++) for (int j = 0; j < 3; j++) if ((i, j) != (1, 2)) map.Add<TileObject>("Bush", i, j);
            });
        });
        MenuManager menu = MapScene.menu;
        Container Found() => Maps.instance.getMap().objects.getObjects().Select(o => o.GetComponent<Container>()).SingleOrDefault(c => c != null);

        MapActivityScene.Go("Camp");
        Assert.Null(Found());
        Host.Click(Game.Child(menu.mapMenu, "BackButton"));
        Host.Seconds(30);
        Host.Click(MapScene.cards["Camp"].gameObject);
        Host.Frames(3);
        Container box = Found();
        Assert.NotNull(box);
        Assert.Equal(("Crate", 1, 2), (box.GetComponent<TileObject>().id, box.GetComponent<TileObject>().i, box.GetComponent<TileObject>().j));

        MapScene.Tap(box.gameObject);
        Host.Frames(1);
        Assert.True(box == null && Found() == null && MapScene.At(1, 2) == null);
        RewardScreen rewards = MapActivityScene.rewards;
        Assert.True(rewards.screen.activeSelf);
        string item = rewards.reward.itemImage.sprite == ItemsAttrs.instance.get("Crystal").getSprite() ? "Crystal" : "Stone";
        Assert.Equal(item == "Crystal" ? "2" : "1", rewards.reward.quantityText.text);
        Assert.Equal(0, Count(item));
        Host.Do(rewards.hide);
        Assert.False(rewards.screen.activeSelf);
        Assert.Equal((item == "Crystal" ? 2 : 0, item == "Stone" ? 1 : 0), (Count("Crystal"), Count("Stone")));
        Assert.Equal(new[] { item == "Crystal" ? "2" : "1" }, MapActivityScene.Toasts());

        // The timer started again: the next visit finds no container.
        Host.Click(Game.Child(menu.mapMenu, "BackButton"));
        Host.Frames(3);
        Host.Click(MapScene.cards["Camp"].gameObject);
        Host.Frames(3);
        Assert.Null(Found());
        Game.NoErrors();
    }

    // Wild monsters jump up on tiles in view, of the map's section and of the hour (day
    // species by day, night ones by night; a water species only on water); a tap starts the hunt.
    [Fact]
    public void WildMonstersOfTheSectionAndHourJumpUpInViewAndATapStartsTheirHunt()
    {
        MapActivityScene.Boot(() =>
        {
            MapScene.Item<Weapon>("Rifle", ItemType.Weapon).startCount = 1;
            foreach (string day in new[] { "Wisp", "Toad" })
            {
                MonsterValues m = MapScene.Monster(day, Woods);
                m.sprite = Resources.Load<Sprite>("Dynamic/" + day);
                m.element = Element.Fire;
            }
            MonsterValues owl = MapScene.Monster("Owl", Woods);
            owl.day = false;
            owl.night = true;
            MapScene.Monster("Eel", Woods).tile = MonsterTile.Water;   // no water on these maps
            MapScene.Monster("Yeti", (MonsterSection)2);
            MonsterAttrs monsters = MapScene.Find<MonsterAttrs>();
            monsters.groundMonsterTile = MapActivityScene.JumpTile("Jump");
            monsters.waterMonsterTile = MapActivityScene.JumpTile("Splash");
            void Quick(MapScene.MapParts map) { map.spawner.minDelay = 0.5f; map.spawner.maxDelay = 1; }
            MapScene.Map("Forest", section: Woods, build: Quick);
            // The marsh's clock runs 3.5 times as fast: it is 9pm there.
            MapScene.Map("Marsh", section: Woods, build: Quick).timeScale = 3.5f;
        });
        // The player carries the rifle (as the weapon panel's choice does).
        Host.Do(() => Weapons.instance.select("Rifle"));

        // The next monsters that jump up, as they land; each stands on a tile in view.
        MonsterJump[] Jumps(int count)
        {
            MonsterJump[] Shown() => Maps.instance.getMap().objects.getObjects().Select(o => o.GetComponent<MonsterJump>()).Where(j => j != null).ToArray();
            var before = Shown();
            var seen = new System.Collections.Generic.List<MonsterJump>();
            for (float t = 0; t < 200 && seen.Count < count; t += Time.deltaTime)
            {
                Host.Frames(1);
                foreach (MonsterJump j in Shown().Except(before).Except(seen).ToArray())
                {
                    Vector3 view = Camera.main.WorldToViewportPoint(j.transform.position);
                    Assert.True(view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1);
                    seen.Add(j);
                }
            }
            return seen.ToArray();
        }

        MapActivityScene.Go("Marsh");
        Assert.True(TimeSystem.isNight());
        Assert.Equal(new[] { "Owl", "Owl", "Owl" }, Jumps(3).Select(j => j.monsterName));
        Host.Click(Game.Child(MapScene.menu.mapMenu, "BackButton"));
        Host.Frames(3);

        MapActivityScene.Go("Forest");
        Assert.False(TimeSystem.isNight());
        Assert.All(Jumps(4), j => Assert.Contains(j.monsterName, new[] { "Wisp", "Toad" }));

        // A jump lasts its clip (a second); the player taps the next one as it lands.
        MonsterJump jump = Jumps(1).Single();
        Host.Frames(1);
        TileObject tile = jump.GetComponent<TileObject>();
        (int i, int j) at = (tile.i, tile.j);
        string species = jump.monsterName;
        MapScene.Tap(jump.gameObject);
        Host.Frames(1);
        MonsterCatchManager battle = MapActivityScene.battle;
        Assert.True(battle.screen.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(MonsterAttrs.instance.get(species).sprite, battle.monster.monsterView.spriteImage.sprite);
        Assert.Equal(species.ToLowerInvariant(), battle.monster.monsterView.nameText.text);
        Assert.Null(MapScene.At(at.i, at.j));
        Assert.True(jump == null);
        Game.NoErrors();
    }

    // A tile of no area (-1) lists no species, not even a legendary one, which others list.
    [Fact]
    public void ATileOfNoAreaListsNoSpecies()
    {
        MapActivityScene.Boot(() =>
        {
            MapScene.Monster("Drake", Woods, MonsterRarity.Lendary);
            MapScene.Map("Forest", section: Woods, build: map => map.Area(-1, 2, 2));
        });
        MapActivityScene.Go("Forest");
        Assert.Equal(new[] { "Drake" }, MonsterMap.getMonsters(1, 1));
        Assert.Empty(MonsterMap.getMonsters(2, 2));
        Game.NoErrors();
    }

    // A trap dragged from the map's list onto a tile hunts a species of its rarity from the
    // tiles around it; once its time has passed, a tap on it unloads it: the monsters are added and
    // it starts again; its timer and species are saved with the map. A trap dropped off the map
    // goes back. A trap paying coins stays full while the wallet is full.
    [Fact]
    public void ATrapDraggedOntoTheMapHuntsASpeciesOfItsRarityAndIsUnloadedForItsCatch()
    {
        void Scene()
        {
            MapScene.Monster("Wisp", Woods);
            MapScene.Monster("Toad", Woods, MonsterRarity.Beta);
            MonsterValues owl = MapScene.Monster("Owl", Woods);
            owl.day = false;
            owl.night = true;
            MapScene.Monster("Yeti", (MonsterSection)2);
            // A trap for common species, full in two seconds (startValue 100 / huntSpeed 3000
            // minutes), that scans the 3 x 3 tiles around it; a tap on it unloads it (MapButton).
            WorkerObject trap = MapScene.Tile<WorkerObject>("Trap");
            Host.Wire(Host.Add<MapButton>(trap.gameObject).onClick, trap, "unload");
            trap.o = trap.GetComponent<TileObject>();
            trap.o.canSave = true;
            Host.Add<Animator>(Game.Child(trap.gameObject, "Look"));
            trap.rarity = MonsterRarity.Common;
            trap.capacity = 2;
            trap.huntSpeed = 3000;
            trap.i = trap.j = 1;
            trap.lines = trap.cols = 3;
            ItemValues item = MapScene.Item<ItemValues>("Trap", ItemType.Object);
            item.o = trap.gameObject;
            item.startCount = 2;
            MapScene.Map("Forest", section: Woods);
            MapActivityScene.TrapList("Trap");
        }
        string folder = Game.NewFolder();
        MapActivityScene.Boot(Scene, folder);
        MapActivityScene.Go("Forest");
        MapScreen screen = MapScene.screen;
        Host.Do(screen.selectSpaceships);
        Host.Frames(1);
        Assert.True(screen.cabinsView.activeSelf);
        DragDropObject entry = screen.huntCabinList.GetComponentsInChildren<DragDropObject>().Single();
        Assert.Equal("x2", entry.countText.text);
        Vector2 Screen(int i, int j) => Camera.main.WorldToScreenPoint(Maps.instance.getMap().objects.tileMap.tileToPoint(i, j));

        // Dropped off the map, the trap's picture flies back to the list.
        MapActivityScene.Drag(entry, new Vector2(2, 2));
        Host.Frames(10);
        Assert.True(entry.baseImage.enabled);
        Assert.Empty(Maps.instance.getMap().objects.getObjects());
        Assert.Equal("x2", entry.countText.text);

        MapActivityScene.Drag(entry, Screen(2, 2));
        Host.Frames(1);
        Assert.Equal("x1", entry.countText.text);
        WorkerObject placed = MapScene.At(2, 2).GetComponent<WorkerObject>();
        Assert.True(placed.hasMonsters());
        Assert.True(placed.getBarFill() < 1);
        Assert.True(Wait(placed.complete, 5));
        Host.Frames(1);
        Assert.True(placed.o.rotations[0].o.GetComponentInChildren<Animator>().GetBool("Idle"));

        MonsterValues wisp = MonsterAttrs.instance.get("Wisp");
        MapScene.Tap(placed.gameObject);
        Assert.Equal(2, wisp.quantity);
        Assert.Equal(new[] { "2" }, MapActivityScene.Toasts());
        Assert.True(placed.getBarFill() < 1);
        System.DateTime started = placed.t;

        Application.Quit();
        SecurePrefs prefs = SecurePrefs.instance;
        Assert.Equal("Trap", prefs.getString("mapForest,0.n="));
        Assert.Equal((2, 2), (prefs.getInt("mapForest,0.y="), prefs.getInt("mapForest,0.x=")));
        Assert.Equal("Wisp", prefs.getString("mapForest,0.m"));
        Assert.Equal(started.ToBinary().ToString(), prefs.getString("mapForest,0.t"));

        // After a restart the trap stands where it was, its hunt going on.
        MapActivityScene.Boot(Scene, folder);
        MapActivityScene.Go("Forest");
        placed = MapScene.At(2, 2).GetComponent<WorkerObject>();
        Assert.Equal(started, placed.t);
        Assert.Equal((1, 2), (ItemsAttrs.instance.get("Trap").count, MonsterAttrs.instance.get("Wisp").quantity));

        // A trap that pays coins instead stays full while the wallet cannot take them.
        placed.convertToMoney = true;
        Host.Do(() => Money.instance.money = Money.instance.max - 1);
        Assert.True(Wait(placed.complete, 5));
        MapScene.Tap(placed.gameObject);
        Assert.Equal(Money.instance.max - 1, Money.instance.money);
        Assert.True(placed.complete());
        Game.NoErrors();
    }
}
