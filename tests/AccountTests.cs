// Moving an account to another device with the code CloudView shows; finding players by
// name and visiting their base in view mode, then coming back to one's own. Each device is a fresh
// start over its own data folder; the devices of a test share the local server (AccountScene).
using System.IO;
using System.Linq;
using Firebase.Database;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static AccountScene;

public class AccountTests
{
    static JObject Users() { return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(server, "database.json")))["Users"]; }

    // Bea_7 plays and goes online on her device. On device A (one Blob caught) the player starts
    // to go online but cancels the nickname screen, then redeems a code that matches no one and
    // one that is no code (Invalid Code), then Bea's: her user now points at A's device, and the
    // Game scene reloads with her save (her ship, her monsters, not A's), where she is logged in.
    [Fact]
    public void ARedeemedCodeBringsTheAccountAndItsSaveToThisDevice()
    {
        var (uid, code) = Bea();
        Assert.StartsWith("Code: ", code);
        Assert.True(code.Length > "Code: ".Length);
        Game.NoErrors();

        Device();
        Host.Do(() => MonsterAttrs.instance.get("Blob").add(1));
        Host.Click(online);
        Host.Frames(3);
        Host.Click(msg.okButton);
        Host.Click(cancelNick);
        Host.Frames(3);
        Assert.False(nick.gameObject.activeSelf);
        Assert.False(loading.view.activeSelf);
        Assert.Equal("Code: ", Code());
        string device = SystemInfo.deviceUniqueIdentifier;
        menu.goOptionsMenu();
        Host.Frames(2);
        Host.Click(redeem);
        Assert.True(prompt.screen.activeSelf);
        prompt.input.text = "QmVhXzg=";
        Host.Click(okCode);
        Host.Frames(3);
        Assert.Equal("Invalid Code", Message);
        Assert.Equal("", Uid);
        Host.Click(msg.okButton);
        Host.Click(redeem);
        prompt.input.text = "Bea_7";
        Host.Click(okCode);
        Assert.Equal("Invalid Code", Message);
        Host.Click(msg.okButton);

        MenuManager before = menu;
        Host.Click(redeem);
        prompt.input.text = code.Substring("Code: ".Length);
        Host.Click(okCode);
        Host.Frames(5);
        Assert.True(before == null && menu != null);
        Assert.Equal(uid, Uid);
        Assert.Equal(device, (string)Users()[uid]["device"]);
        Assert.Equal(Ship, Spaceships.instance.get().name);
        Assert.Equal(0, MonsterAttrs.instance.get("Blob").quantity);
        Assert.Equal(2, MonsterAttrs.instance.get("Spike").quantity);
        Game.Until(() => social.getNickName() != "", 2);
        Assert.Equal("Bea_7", social.getNickName());
        Assert.Equal(code, Code());
        Game.NoErrors();
    }

    static string[] Listed() { return find.contentArea.GetComponentsInChildren<FindPlayerItem>().Select(i => i.nameText.text).ToArray(); }

    // Whether the objects show on the screen that go opens; then back to the main menu.
    static bool Shown(System.Action go, params GameObject[] objects)
    {
        go();
        Host.Frames(2);
        bool shown = objects.All(o => o.activeInHierarchy);
        menu.goMainMenu();
        Host.Frames(2);
        return shown;
    }

    static bool CanBuy() { return Shown(menu.goShopMenu, robotItem.buyButton); }

    static bool CanEdit() { return Shown(menu.goMyBoatMenu, shipScreen.itemsButton.gameObject, shipScreen.spaceshipsButton.gameObject); }

    // Bea_7 plays and goes online on her device; two more players are on the server. On device A, Ana_42 (one Blob) goes online and searches: "Be" lists no one, "bea"
    // lists Bea_7 and Beatrix, not Bob_1. Viewing Bea_7 reloads the Game scene in view mode with
    // her ship and monsters, the buy button and the ship's edit tabs off and the Leave button on;
    // leaving brings Ana's own save back, where a catch counts and is saved.
    [Fact]
    public void PlayersAreFoundByNameAndVisitedInViewMode()
    {
        Bea();
        foreach (var (uid, name) in new[] { ("u2", "Beatrix"), ("u3", "Bob_1") })
        {
            DatabaseReference user = FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(uid);
            user.Child("name").SetValueAsync(name);
            user.Child("low_name").SetValueAsync(name.ToLower());
            user.Child("data_src").SetValueAsync("d" + uid);
        }

        Device();
        Host.Do(() => MonsterAttrs.instance.get("Blob").add(1));
        Assert.True(CanBuy());
        Assert.True(CanEdit());
        Login("Ana_42");
        Assert.Empty(Listed());
        find.inputText.text = "Be";
        Host.Click(findButton);
        Assert.Empty(Listed());
        find.inputText.text = "bea";
        Host.Click(findButton);
        Assert.Equal(new[] { "Bea_7", "Beatrix" }, Listed());

        Host.Click(find.contentArea.GetComponentsInChildren<FindPlayerItem>()[0].gameObject);
        Host.Frames(5);
        Assert.True(social.isView());
        Assert.Equal("Bea_7", social.getNickName());
        Assert.Equal(Ship, Spaceships.instance.get().name);
        Assert.True(Spaceships.instance.get().gameObject.activeInHierarchy);
        Assert.Equal(2, MonsterAttrs.instance.get("Spike").quantity);
        Assert.Equal(0, MonsterAttrs.instance.get("Blob").quantity);
        Assert.False(CanBuy());
        Assert.False(CanEdit());
        Assert.True(leave.activeSelf);
        Assert.False(online.activeSelf);

        Host.Click(leave);
        Host.Frames(5);
        Assert.False(social.isView());
        Assert.Equal(GameScene.StarterShip, Spaceships.instance.get().name);
        Assert.True(CanBuy());
        Assert.True(online.activeSelf);
        Assert.True(CanEdit());
        MonsterValues blob = MonsterAttrs.instance.get("Blob");
        Assert.True(blob != null);
        Assert.Equal(1, blob.quantity);
        Host.Do(() => { blob.add(1); SecurePrefs.instance.forceSave(); });
        Assert.Equal(2, SecurePrefs.instance.getInt("mBlob.q="));
        Game.Until(() => social.getNickName() != "", 2);
        Assert.Equal("Ana_42", social.getNickName());
        Game.NoErrors();
    }
}
