// The start: plays the engine's part. It sets the data folder, creates the first scene
// (SecurePrefs, Global, StartGame), and when StartGame loads "Game" it creates the managers of
// the Game scene with blank placeholders for their UI references; it runs frames, prints what the
// game logged, and quits, which saves. A second run loads what the first saved.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Directory.GetCurrentDirectory(), "data");
        Host.echo = true;
        Host.Start(folder);
        Console.WriteLine("Data folder: " + Application.persistentDataPath);

        Host.OnSceneLoaded("Game", () =>
        {
            Console.WriteLine("Scene Game loaded");
            Host.Add<Globals>(new GameObject("Globals"));
        });
        Host.Scene(() =>
        {
            Host.Add<SecurePrefs>(new GameObject("SecurePrefs")).autoSaveDelay = 60;
            Host.Add<Global>(new GameObject("Global"));
            Host.Add<StartGame>(new GameObject("StartGame"));
        });
        Console.WriteLine("Boot scene started");

        Host.Seconds(2);
        SecurePrefs prefs = SecurePrefs.instance;
        int runs = prefs.getInt("ExampleRuns", 0) + 1;
        prefs.set("ExampleRuns", runs);
        Console.WriteLine("Run " + runs + " over this data folder");

        Application.Quit();
        Console.WriteLine(Host.errors.Count == 0 ? "Quit and saved; no errors" : "Quit and saved; " + Host.errors.Count + " errors logged");
    }
}
