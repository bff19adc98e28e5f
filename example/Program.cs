// The start: plays the engine's part. It sets the data folder, creates the first scene
// (SecurePrefs, Global, StartGame), and when StartGame loads "Game" it builds that scene
// (GameScene: the managers of the start chain, their catalogue data, the starter ship and the
// screens); it runs frames until the main menu shows the player's ship, prints what the game
// logged and what it reached, and quits, which saves. A second run loads what the first saved.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Directory.GetCurrentDirectory(), "data");
        Host.echo = true;
        Host.Start(folder);
        Console.WriteLine("Data folder: " + Application.persistentDataPath);

        Host.OnSceneLoaded("Game", () =>
        {
            SecurePrefs saved = SecurePrefs.instance;
            Console.WriteLine("Scene Game loaded; saved by the last run: ship '" + saved.getString("ass=") + "', tutorial "
                + saved.getInt("Tutorial", 0, false) + ", " + saved.getInt("m=", -1, true) + " coins");
            GameScene.Build();
        });
        Host.Scene(() =>
        {
            Host.Add<SecurePrefs>(new GameObject("SecurePrefs")).autoSaveDelay = 60;
            Host.Add<Global>(new GameObject("Global"));
            Host.Add<StartGame>(new GameObject("StartGame"));
        });
        Console.WriteLine("Boot scene started");

        // Frames run until the main menu is up with the ship baked and shown (10 s at most).
        bool shown = false;
        for (int frame = 0; frame < 600 && !shown; frame++)
        {
            Host.Frames(1);
            shown = MainMenuWithShip();
        }
        Host.Frames(10);
        shown = MainMenuWithShip();

        SecurePrefs prefs = SecurePrefs.instance;
        int runs = prefs.getInt("ExampleRuns", 0) + 1;
        prefs.set("ExampleRuns", runs);
        Console.WriteLine("Run " + runs + " over this data folder");
        Console.WriteLine(shown ? "Main menu reached" : "Main menu NOT reached");
        Spaceship ship = Spaceships.instance != null ? Spaceships.instance.get() : null;
        Console.WriteLine(ship != null && ship.gameObject.activeInHierarchy
            ? "Ship shown: " + ship.name + " (" + ship.floors.Length + " floor), camera size " + MainCamera.getSize()
            : "No ship shown");
        if (Money.instance != null)
            Console.WriteLine("Wallets: " + Money.instance.money + " coins, " + PremiumMoney.instance.money + " credits, "
                + PVPMoney.instance.money + " PvP coins; rank " + Stars.instance.rank);

        Application.Quit();
        Console.WriteLine(Host.errors.Count == 0 ? "Quit and saved; no errors" : "Quit and saved; " + Host.errors.Count + " errors logged");
        return Host.errors.Count == 0 && shown ? 0 : 1;
    }

    static bool MainMenuWithShip()
    {
        return MenuManager.instance != null && MenuManager.instance.mainMenu.activeInHierarchy
            && MenuManager.instance.mainScreen.activeInHierarchy && Spaceships.instance.get() != null
            && Spaceships.instance.get().gameObject.activeInHierarchy && Spaceships.instance.bakeFinished();
    }
}
