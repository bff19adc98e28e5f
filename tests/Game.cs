// Test helper: starts the program afresh over a data folder, as a new process would (the game's
// static fields back to their first values, the engine stand-in reset), and builds the first
// scene the way the start does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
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
                if (!f.IsLiteral && !f.IsInitOnly) list.Add((f, f.GetValue(null)));
        }
        return list;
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
            field.SetValue(null, value);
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

    public static void NoErrors() { Assert.Empty(Host.errors); }
}
