// Test helper: starts the program afresh over a data folder, as a new process would (the game's
// static fields back to their first values, the engine stand-in reset), and builds the first
// scene the way the start does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    static readonly List<(FieldInfo field, object value)> statics = Snapshot();

    static List<(FieldInfo, object)> Snapshot()
    {
        var list = new List<(FieldInfo, object)>();
        foreach (Type t in typeof(SecurePrefs).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) list.Add((f, Copy(f.GetValue(null))));
        }
        return list;
    }

    // A static collection is restored as a new one with its first elements, as a new process has.
    static object Copy(object value)
    {
        if (value is IDictionary d)
        {
            var copy = (IDictionary)Activator.CreateInstance(d.GetType());
            foreach (DictionaryEntry e in d) copy[e.Key] = e.Value;
            return copy;
        }
        if (value is IList l && !(value is Array))
        {
            var copy = (IList)Activator.CreateInstance(l.GetType());
            foreach (object e in l) copy.Add(e);
            return copy;
        }
        return value is Array a ? a.Clone() : value;
    }

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A fresh start over the folder (a new one when null); returns the folder.
    public static string Start(string folder = null)
    {
        folder ??= NewFolder();
        foreach (var (field, value) in statics)
        {
            if (field.GetValue(null) is IDisposable d && !ReferenceEquals(d, value)) d.Dispose();
            field.SetValue(null, Copy(value));
        }
        Host.Start(folder);
        Environment.SetEnvironmentVariable("GAME_SERVER_DIR", Path.Combine(folder, "server"));
        return folder;
    }

    // The first scene: SecurePrefs and Global, which outlive scene loads, and StartGame.
    public static void Boot(bool startGame = true)
    {
        Host.Scene(() =>
        {
            Host.Add<SecurePrefs>(new GameObject("SecurePrefs")).autoSaveDelay = 60;
            Host.Add<Global>(new GameObject("Global"));
            if (startGame) Host.Add<StartGame>(new GameObject("StartGame"));
        });
    }

    public static T Add<T>(string name) where T : Component { return Host.Add<T>(new GameObject(name)); }

    // A fresh start that boots into the start's Game scene (GameScene) and runs to the main menu.
    // A scene hook adds to the Game scene's own build (catalogues read their entries at boot).
    public static MenuManager BootGame(string folder = null, Action scene = null)
    {
        Start(folder);
        Host.OnSceneLoaded("Game", () => Host.Scene(() => { GameScene.Build(); scene?.Invoke(); }));
        Boot();
        Host.Frames(5);
        return MenuManager.instance;
    }

    // Runs frames until done() holds or the seconds (unscaled) run out; answers done().
    public static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Time.unscaledDeltaTime) Host.Frames(1);
        return done();
    }

    // A button on go whose onClick calls the game's method, as a scene or prefab wires it.
    public static GameObject Button(GameObject go, UnityAction call) { return GameScene.Button(go, call); }

    // The object named so under parent, active or not.
    public static GameObject Child(GameObject parent, string name)
    {
        return parent.transform.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    public static void NoErrors() { Assert.Empty(Host.errors); }
}
