// Save and load through SecurePrefs, PlayerPrefs and data.dat; saving on quit; the boot
// scene's objects that outlive the load of "Game".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
    class Probe : SaveLoad
    {
        public int saves;
        public override void save() { saves++; }
        public override void load() { }
    }

    [Fact]
    public void ValuesSurviveAQuitAndAFreshStart()
    {
        string folder = Game.Start();
        Game.Boot(false);
        Host.Frames(2);
        SecurePrefs.instance.set("coins", 120);
        SecurePrefs.instance.set("speed", 1.5f);
        SecurePrefs.instance.set("name", "Ana");
        SecurePrefs.instance.set("blob", new byte[] { 1, 2, 3 });
        // The values are read back only after this quit and a fresh start over the same folder, so
        // they must have reached storage by the time the quit returns.
        Application.Quit();
        Assert.True(Host.quit);

        Game.Start(folder);
        Game.Boot(false);
        Host.Frames(1);
        SecurePrefs prefs = SecurePrefs.instance;
        Assert.Equal(120, prefs.getInt("coins"));
        Assert.Equal(1.5f, prefs.getFloat("speed"));
        Assert.Equal("Ana", prefs.getString("name"));
        Assert.Equal(new byte[] { 1, 2, 3 }, prefs.getBytes("blob"));
        // A key that was never set returns the default passed in, null when asking for bytes, and
        // hasKey reports false.
        Assert.Equal(7, prefs.getInt("never", 7));
        Assert.Equal("none", prefs.getString("never", "none"));
        Assert.Null(prefs.getBytes("never"));
        Assert.False(prefs.hasKey("never"));

        // Reading data.dat directly with DataHash.load checks that each value is stored with its
        // own type (int, float, string and byte array), not only that SecurePrefs can read it
        // back.
        using (var file = File.OpenRead(Path.Combine(folder, "data.dat")))
        {
            Dictionary<string, object> saved = DataHash.load(new BinaryReader(file));
            Assert.Equal(120, saved["coins"]);
            Assert.Equal(1.5f, saved["speed"]);
            Assert.Equal("Ana", saved["name"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])saved["blob"]);
        }
        Game.NoErrors();
    }

    [Fact]
    public void GlobalsSavesEverySaveLoadWhenTheAppQuitsOrPauses()
    {
        Game.Start();
        Game.Boot(false);
        Probe first = null, second = null;
        Host.Scene(() =>
        {
            Game.Add<Globals>("Globals");
            first = Game.Add<Probe>("First");
            second = Game.Add<Probe>("Second");
        });
        Host.Frames(2);
        // The two earlier frames may already have saved, so the checks below count from this value
        // and see only the quit message and the pause.
        int before = first.saves;
        Object.FindObjectsOfType<Globals>().Single().SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
        Assert.Equal(before + 1, first.saves);
        Assert.Equal(before + 1, second.saves);
        // A pause adds one more save on top of the one from the quit message.
        Host.Pause(true);
        Assert.Equal(before + 2, second.saves);
        Game.NoErrors();
    }

    [Fact]
    public void StartGameLoadsGameAndOnlyTheKeptObjectsSurvive()
    {
        Game.Start();
        bool loaded = false;
        Host.OnSceneLoaded("Game", () => loaded = true);
        Game.Boot();
        // The lookup runs right after Boot, before the frames that load Game, so the object it
        // finds is still alive.
        StartGame start = Object.FindObjectsOfType<StartGame>().Single();
        Host.Frames(2);
        Assert.True(loaded);
        // Unity's == reports a destroyed object as null, so this shows StartGame did not outlive
        // the load of Game.
        Assert.True(start == null);
        // NotNull checks the plain reference, and the next line checks Unity's own null test,
        // which also fails for a destroyed object; together they show SecurePrefs survived the
        // load.
        Assert.NotNull(SecurePrefs.instance);
        Assert.True(SecurePrefs.instance != null);
        Assert.Single(Object.FindObjectsOfType<Global>());
        Game.NoErrors();
    }
}
