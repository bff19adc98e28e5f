// The base's jobs on the ship of the Game scene (ShipScene): editing the floors in
// MySpaceshipManager's screen, buying and switching ships, crafting at the craft tables, pets in
// the port, trophies with achievements and leaderboards on the Google Play Games stand-in.
using System.Linq;
using UnityEngine;
using Xunit;
using static ShipScene;

public class ShipTests
{
    // Decor dragged from the list is placed through Manager.place (the count drops), refused
    // on an occupied tile or off the floor; the sofa is moved by Manager's drag, rotated and
    // recoloured, the chair removed (back in the inventory); the layout is saved and restored.
    [Fact]
    public void DecorIsPlacedMovedRotatedRecolouredRemovedAndRestored()
    {
        string folder = Game.NewFolder();
        Boot(folder);
        OpenEditor();
        Game.NoErrors();
        ItemValues chair = Item(Chair), sofa = Item(Sofa);
        DragFromList(Chair, 1, 1);
        DragFromList(Sofa, 2, 3);
        TileMapLayer layer = Layer();
        TileObject placedChair = layer.getObject(1, 1), placedSofa = layer.getObject(2, 3);
        Assert.Equal(new[] { Chair, Sofa }, layer.getObjects().Select(o => o.id));
        Assert.Same(placedSofa, layer.getObject(2, 4));
        Assert.Equal(1, chair.count);
        Assert.Equal(0, sofa.count);
        Host.Frames(2);
        Assert.DoesNotContain(Object.FindObjectsOfType<DragDropObject>(), icon => icon.name == Sofa);

        DragFromList(Chair, 2, 3);
        DragFromList(Chair, -1, 3);
        Assert.Equal(2, layer.getObjects().Count);
        Assert.Equal(1, chair.count);

        Drag(manager.gameObject, Camera.main.WorldToScreenPoint(placedSofa.transform.position), TileOnScreen(4, 1));
        Assert.Equal((4, 1), (placedSofa.i, placedSofa.j));
        Assert.Null(layer.getObject(2, 3));
        Host.Click(Game.Child(editor.gameObject, "Rotate"));
        Assert.Equal(1, placedSofa.rotation);
        Assert.Same(placedSofa, layer.getObject(5, 1));
        Assert.Null(layer.getObject(4, 2));
        Host.Click(Game.Child(editor.gameObject, "Colors"));
        Host.Click(Game.Child(manager.colorsMenu, "Orange"));
        Assert.Equal(new Color(1, 128 / 255f, 0), placedSofa.getBaseColor());
        Assert.False(manager.colorsMenu.activeSelf);

        Tap(Camera.main.WorldToScreenPoint(placedChair.transform.position));
        Host.Click(Game.Child(editor.gameObject, "Remove"));
        Host.Frames(1);
        Assert.True(placedChair == null);
        Assert.Null(layer.getObject(1, 1));
        Assert.Equal(2, chair.count);
        Game.NoErrors();

        Application.Quit();
        SecurePrefs prefs = SecurePrefs.instance;
        Assert.Equal(1, prefs.getInt("ss0.n="));
        Assert.Equal(Sofa, prefs.getString("ss0,0.n="));
        Assert.Equal((4, 1, 1), (prefs.getInt("ss0,0.y="), prefs.getInt("ss0,0.x="), prefs.getInt("ss0,0.rot=")));

        Boot(folder);
        TileObject restored = Spaceships.instance.get().floors[0].GetComponentInChildren<TileMapLayer>().getObject(4, 1);
        Assert.Equal(Sofa, restored.id);
        Assert.Equal(1, restored.rotation);
        Assert.Equal(new Color(1, 128 / 255f, 0), restored.getBaseColor());
        Assert.Equal((2, 0), (Item(Chair).count, Item(Sofa).count));
        Game.NoErrors();
    }

    // The XP earned since rank 1.
    static int Xp() { return Enumerable.Range(1, Stars.instance.rank - 1).Sum(r => Stars.instance.ranks[r].maxStars) + Stars.instance.stars; }

    // In the shop, the Frigate is refused below its rank; the Cruiser is bought with coins and
    // materials (available, both consumed, its XP added, its prefab shown, ass= saved), which lifts
    // the rank; the Frigate, short of gold and coins, is bought through the Pay message for the
    // credits calcCreditsRemaining gives; the ship list of the editor switches back to the Cruiser.
    [Fact]
    public void ShipsAreBoughtWithMaterialsOrCreditsAndSwitched()
    {
        string folder = Game.NewFolder();
        Boot(folder);
        Host.Click(Game.Child(menu.mainMenu, "ShopButton"));
        Host.Frames(2);
        SpaceshipItem cruiser = Find<SpaceshipItem>(Cruiser), frigate = Find<SpaceshipItem>(Frigate);
        Host.Do(() => { Item(Iron).add(5, true, false); Item(Crystal).add(1, true, false); });

        Host.Click(frigate.buyButton);
        Assert.Equal("need_rank", Message());
        Ok();
        Assert.False(Item(Frigate).isAvailable());
        Assert.Equal(2000, Money.instance.get());

        int xp = Xp();
        Host.Click(cruiser.buyButton);
        Assert.True(Item(Cruiser).isAvailable());
        Assert.Equal(500, Money.instance.get());
        Assert.Equal((2, 0), (Item(Iron).count, Item(Crystal).count));
        Assert.Equal(xp + 3750, Xp());
        Assert.Equal("rank_up", Message());
        Ok();
        Host.Frames(1);
        Spaceship ship = Spaceships.instance.get();
        Assert.Equal(Cruiser, ship.name);
        Assert.Equal(2, ship.getCraftTables().Count);
        Assert.Equal(Cruiser, SecurePrefs.instance.getString("ass="));

        Host.Click(frigate.buyButton);
        Assert.Equal("no_resources", Message());
        Assert.True(msg.payButton.activeSelf);
        Assert.Equal(Item(Frigate).calcCreditsRemaining().ToString(), msg.moneyView.text.text);
        Assert.Equal("2", msg.moneyView.text.text);
        Host.Click(msg.payButton);
        Assert.True(Item(Frigate).isAvailable());
        Assert.Equal((0, 0, 0), (Money.instance.get(), PremiumMoney.instance.get(), Item(Iron).count));
        Assert.Equal(Frigate, Spaceships.instance.get().name);
        Assert.Equal(Frigate, SecurePrefs.instance.getString("ass="));
        Host.Frames(2);
        Assert.True(ship == null);

        Host.Click(Game.Child(menu.shopMenu, "BackButton"));
        Host.Frames(2);
        OpenEditor();
        Host.Click(editor.spaceshipsButton.gameObject);
        Host.Frames(1);
        Assert.True(editor.spaceshipsView.activeSelf);
        Host.Click(Find<SpaceshipSelectItem>(Cruiser).gameObject);
        Host.Frames(2);
        Assert.Equal(Cruiser, Spaceships.instance.get().name);
        Assert.True(Find<SpaceshipSelectItem>(Cruiser).selectedView.activeSelf);
        Assert.False(Find<SpaceshipSelectItem>(Frigate).selectedView.activeSelf);
        Application.Quit();
        Assert.Equal(Cruiser, SecurePrefs.instance.getString("ass="));
        Game.NoErrors();

        // The Cruiser written to binary is the second ship built from it while the Frigate is shown.
        var bin = new System.IO.MemoryStream();
        Host.Do(() => Spaceships.instance.toBinary(new System.IO.BinaryWriter(bin)));
        Host.Do(() => Spaceships.instance.set(Frigate));
        bin.Position = 0;
        Host.Do(() => Spaceships.instance.setSecSpaceship(1, new System.IO.BinaryReader(bin)));
        Assert.Equal((Cruiser, Cruiser), (Spaceships.instance.get().name, Spaceships.instance.actualSpaceship[1]));
        Game.NoErrors();
    }

    // With no craft table the craft button says so; on the Cruiser's two tables, the lamp
    // (iron and crystal, 1 s) is crafted on the first and taken once it has run, the vase (no gold)
    // does not start on the second, and the statue (2 minutes) started there is paid for.
    [Fact]
    public void ItemsAreCraftedTakenAndPaidForAtTheCraftTables()
    {
        Boot();
        Host.Click(craftButton);
        Assert.Equal("need_craft_table", Message());
        Ok();
        Assert.False(craft.screen.activeSelf);
        Host.Do(() =>
        {
            Item(Cruiser).setAvailable(false);
            Spaceships.instance.set(Cruiser);
            Item(Iron).add(3, true, false);
            Item(Crystal).add(2, true, false);
            PremiumMoney.instance.add(100);
        });
        Host.Frames(1);

        Host.Click(craftButton);
        CraftItemView view = craft.itemView;
        Assert.True(craft.screen.activeSelf);
        Assert.Equal("craft_table: 1", craft.tableView.nameText.text);
        Assert.False(view.gameObject.activeSelf);
        Host.Click(Find<CraftRecipeItem>(Lamp).gameObject);
        Host.Click(view.craftButton);
        Assert.Equal((1, 1), (Item(Iron).count, Item(Crystal).count));
        CraftTable first = craft.getTable();
        Assert.True(first.isCrafting(Lamp));

        Host.Click(craft.tableView.nextButton);
        Assert.Equal("craft_table: 2", craft.tableView.nameText.text);
        Host.Click(Find<CraftRecipeItem>(Vase).gameObject);
        Host.Click(view.craftButton);
        Assert.Equal("need_materials", Message());
        Ok();
        Assert.False(craft.getTable().isCrafting());
        Assert.Equal(1, Item(Crystal).count);
        Host.Click(Find<CraftRecipeItem>(Statue).gameObject);
        Host.Click(view.craftButton);
        Host.Frames(2);
        Assert.Equal(0, Item(Iron).count);
        Assert.True(view.payButton.activeSelf);
        Assert.Equal("60", view.moneyView.text.text);
        Host.Click(view.payButton);
        Assert.Equal(42, PremiumMoney.instance.get());
        Assert.False(craft.getTable().isCrafting());
        RewardScreen rewards = Object.FindObjectsOfType<RewardScreen>().Single();
        Assert.True(rewards.screen.activeSelf);
        Host.Do(rewards.hide);
        Assert.Equal(1, Item(Statue).count);

        Host.Click(craft.tableView.prevButton);
        Assert.True(view.gameObject.activeSelf);
        System.Threading.Thread.Sleep(1100);
        Host.Frames(2);
        Assert.True(view.takeButton.activeSelf);
        Assert.True(Object.FindObjectsOfType<CraftButton>().Single().doneView.activeSelf);
        Host.Click(view.takeButton);
        Assert.False(first.isCrafting());
        Host.Do(rewards.hide);
        Assert.Equal(1, Item(Lamp).count);
        Game.NoErrors();
    }

    static string[] Pets() { return Spaceships.instance.get().GetComponentsInChildren<SubShip>().Select(p => p.name).ToArray(); }

    // From the editor's pet list, a dragon and a drone go into the port (counts drop, the pets
    // wander on the ship), four more fill it, a seventh is refused with pets_limit, one is taken
    // back; the port's pets are saved and come back after a restart.
    [Fact]
    public void PetsGoIntoThePortUpToSixAndComeBack()
    {
        string folder = Game.NewFolder();
        Boot(folder);
        OpenEditor();
        SubShipSelectItem dragon = Find<SubShipSelectItem>(Dragon), drone = Find<SubShipSelectItem>(Drone);
        Host.Click(dragon.addButton);
        Host.Click(drone.addButton);
        Assert.Equal((3, 2), (Item(Dragon).count, Item(Drone).count));
        Assert.Equal(new[] { Dragon, Drone }, Pets());
        Host.Seconds(3);
        Assert.True(dragon.removeButton.activeSelf);

        for (int i = 0; i < 3; i++) Host.Click(dragon.addButton);
        Host.Click(drone.addButton);
        Host.Click(drone.addButton);
        Assert.Equal("pets_limit", Message());
        Ok();
        Assert.Equal(6, Pets().Length);
        Assert.Equal((0, 1), (Item(Dragon).count, Item(Drone).count));
        Host.Click(dragon.removeButton);
        Assert.Equal(new[] { Drone, Dragon, Dragon, Dragon, Drone }, Pets());
        Assert.Equal(1, Item(Dragon).count);
        Game.NoErrors();

        Application.Quit();
        Assert.Equal(5, SecurePrefs.instance.getInt("sspss.n="));
        Assert.Equal(Drone, SecurePrefs.instance.getString("sspss0.i="));
        Boot(folder);
        Assert.Equal(new[] { Drone, Dragon, Dragon, Dragon, Drone }, Pets());
        Assert.Equal((1, 1), (Item(Dragon).count, Item(Drone).count));
        Game.NoErrors();
    }

    static bool Shelf(int i) { return Object.FindObjectsOfType<Trophy>().Single(t => t.i == i).GetComponent<Renderer>().enabled; }

    // A million coins shows the first trophy; all species known waits while its popup is open
    // and shows the second once it is closed; both become owned and shown on the shelf, are reported
    // to Play Games with the coin and monster scores, and saved. After a restart signed out, the
    // show buttons sign in first, and an achievement already complete on Play Games unlocks its
    // trophy.
    [Fact]
    public void TrophiesUnlockAndReachPlayGames()
    {
        string folder = Game.NewFolder();
        Boot(folder);
        TrophyManager trophies = TrophyManager.instance;
        Host.Do(() => Money.instance.add(999000));
        Host.Frames(10);
        Assert.True(trophies.trophyScreen.activeSelf);
        Assert.Equal("trophy_millionaire", trophies.text.text);
        Host.Do(() => { MonsterAttrs.instance.get("Blob").add(2); MonsterAttrs.instance.get("Spike").add(1); });
        Host.Frames(20);
        Assert.Equal("trophy_millionaire", trophies.text.text);
        Assert.False(trophies.isActive(1));
        Host.Click(trophyClose);
        Host.Frames(10);
        Assert.True(trophies.trophyScreen.activeSelf);
        Assert.Equal("trophy_collector", trophies.text.text);
        Host.Click(trophyClose);
        Host.Frames(10);
        Assert.True(Item(GameScene.TrophyItems[0]).isAvailable() && Item(GameScene.TrophyItems[1]).isAvailable());
        Assert.Equal(new[] { true, true, false }, new[] { Shelf(0), Shelf(1), Shelf(3) });

        var achievements = GooglePlayGames.PlayGamesPlatform.Achievements();
        Assert.Equal(100, achievements["YOUR_GOOGLE_ACHIEVEMENT_ID_0"]);
        Assert.Equal(100, achievements["YOUR_GOOGLE_ACHIEVEMENT_ID_1"]);
        var scores = GooglePlayGames.PlayGamesPlatform.Scores();
        Assert.Equal(1001000, scores["YOUR_GOOGLE_LEADERBOARD_ID_0"]);
        Assert.Equal(3, scores["YOUR_GOOGLE_LEADERBOARD_ID_1"]);
        Social.ReportProgress("YOUR_GOOGLE_ACHIEVEMENT_ID_3", 100, null);
        SecurePrefs.instance.set("SocialLogout", 1, false);
        Application.Quit();
        Assert.Equal((1, 1), (SecurePrefs.instance.getInt("tp0"), SecurePrefs.instance.getInt("tp1")));
        Game.NoErrors();

        Boot(folder);
        Assert.False(Social.localUser.authenticated);
        Assert.True(Shelf(1));
        Host.Do(SocialController.instance.ShowAchievements2);
        Host.Do(SocialController.instance.ShowLeaderboard2);
        Assert.DoesNotContain(Host.log, l => l.StartsWith("Play Games:"));
        Host.Frames(20);
        Assert.True(Social.localUser.authenticated);
        Assert.True(Item(GameScene.TrophyItems[3]).isAvailable());
        Assert.True(Shelf(3));
        Host.Do(SocialController.instance.ShowAchievements2);
        Host.Do(SocialController.instance.ShowLeaderboard2);
        Assert.Equal(new[] { "Play Games: achievements UI", "Play Games: leaderboard UI" }, Host.log.Where(l => l.StartsWith("Play Games:")));
        Application.Quit();
        Assert.Equal(1, SecurePrefs.instance.getInt("tp3"));
        Game.NoErrors();
    }
}
