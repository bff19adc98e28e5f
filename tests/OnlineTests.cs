// The online profile: login from the Players button through the Firebase stand-ins, the
// nickname screen for a new player, the user written under Users, the save's copy in the cloud
// storage, and the login of a later start.
using System.IO;
using System.Linq;
using Firebase.Database;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    [Fact]
    public void ANewPlayerPicksANicknameAndIsFoundAtTheNextStart()
    {
        ShopOnlineScene s = ShopOnlineScene.Start();
        string folder = s.folder;
        Host.Click(s.playersButton);
        Host.Frames(3);
        Assert.True(s.loading.view.activeSelf);
        Assert.Equal("social_desc", s.message);
        Host.Click(s.okButton);
        Assert.True(s.nick.gameObject.activeSelf);

        s.nick.nickInput.text = "Ana";
        Host.Click(s.confirmNick);
        Assert.Equal("short_name", s.message);
        Host.Click(s.okButton);
        s.nick.nickInput.text = "Ana_42";
        Host.Click(s.confirmNick);
        Host.Frames(3);
        Assert.False(s.nick.gameObject.activeSelf);
        Assert.False(s.loading.view.activeSelf);
        Assert.True(s.menu.playersMenu.activeSelf);
        Assert.Equal("Ana_42", MultiplayerSocial.instance.getNickName());

        string uid = SecurePrefs.instance.getString("uid", "", true);
        Assert.NotEqual("", uid);
        JObject users = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(folder, "server", "database.json")))["Users"];
        Assert.Equal(new[] { uid }, users.Properties().Select(p => p.Name));
        Assert.Equal("ana_42", (string)users[uid]["low_name"]);
        string dataSrc = (string)users[uid]["data_src"];
        Assert.True(File.Exists(Path.Combine(folder, "server", "UsersData", dataSrc, "data.dat")));
        Application.Quit();
        Game.NoErrors();

        s = ShopOnlineScene.Start(folder);
        Host.Click(s.playersButton);
        Host.Frames(3);
        Assert.False(s.showing);
        Assert.False(s.nick.gameObject.activeSelf);
        Assert.True(s.menu.playersMenu.activeSelf);
        Assert.Equal("Ana_42", MultiplayerSocial.instance.getNickName());
        Game.NoErrors();
    }

    // The nickname's rules: a name of 12 letters, one with a character outside [A-Za-z0-9_], one
    // another player holds in any case (the REST query on low_name) are refused and the screen
    // stays; cancelling makes no profile, and the Players button starts the login again.
    [Fact]
    public void NicknamesAreCheckedAndCancelLeavesNoProfile()
    {
        ShopOnlineScene s = ShopOnlineScene.Start();
        DatabaseReference other = FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child("other");
        other.Child("name").SetValueAsync("Bea_7");
        other.Child("low_name").SetValueAsync("bea_7");
        Host.Click(s.playersButton);
        Host.Frames(3);
        Host.Click(s.okButton);
        foreach (var (name, refusal) in new[] { ("Abcdefghijkl", "long_name"), ("Ana-42", "invalid_name"), ("BEA_7", "exists_name") })
        {
            s.nick.nickInput.text = name;
            Host.Click(s.confirmNick);
            Assert.Equal(refusal, s.message);
            Host.Click(s.okButton);
            Assert.True(s.nick.gameObject.activeSelf);
        }
        Host.Click(s.cancelNick);
        Host.Frames(3);
        Assert.False(s.nick.gameObject.activeSelf);
        Assert.False(s.menu.playersMenu.activeSelf);
        Assert.Equal("", SecurePrefs.instance.getString("uid", "", true));
        Assert.False(s.showing);

        Host.Click(s.playersButton);
        Host.Frames(3);
        Assert.True(s.showing);
        Assert.Equal("social_desc", s.message);
        Game.NoErrors();
    }
}
