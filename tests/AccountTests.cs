// J38: moving an account to another device with the code CloudView shows; J39: finding players by
// name and visiting their base in view mode, then coming back to one's own. Each device is a fresh
// start over its own data folder; the devices of a test share the local server (AccountScene).
using System.IO;
using Firebase.Database;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static AccountScene;

public class AccountTests
{
    static JObject Users() { return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(server, "database.json")))["Users"]; }

    // Device B plays (a second ship, two Spikes caught), cancels the nickname screen once, then
    // makes the profile Bea_7 and reads its code on the options screen. Device A redeems a code
    // that matches no one (Invalid Code), then B's: the user now points at A's device, and the
    // Game scene reloads with B's save, where the Spikes count and are saved again.
    [Fact]
    public void ARedeemedCodeBringsTheAccountAndItsSaveToThisDevice()
    {
        Device(first: true);
        Host.Do(() =>
        {
            ItemsAttrs.instance.get(Ship).setAvailable(false);
            Spaceships.instance.set(Ship);
            MonsterAttrs.instance.get("Spike").add(2);
            SecurePrefs.instance.forceSave();
        });
        Host.Click(online);
        Host.Frames(3);
        Host.Click(msg.okButton);
        Host.Click(cancelNick);
        Host.Frames(3);
        Assert.False(nick.gameObject.activeSelf);
        Assert.False(loading.view.activeSelf);
        Login("Bea_7");
        Host.Frames(2);
        string uidB = Uid, codeB = Code();
        Assert.StartsWith("Code: ", codeB);
        Assert.True(codeB.Length > "Code: ".Length);
        Application.Quit();
        Game.NoErrors();

        Device();
        Host.Do(() => MonsterAttrs.instance.get("Blob").add(1));
        Assert.Equal("Code: ", Code());
        string deviceA = SystemInfo.deviceUniqueIdentifier;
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

        MenuManager before = menu;
        Host.Click(redeem);
        prompt.input.text = codeB.Substring("Code: ".Length);
        Host.Click(okCode);
        Host.Frames(5);
        Assert.True(before == null && menu != null);
        Assert.Equal(uidB, Uid);
        Assert.Equal(deviceA, (string)Users()[uidB]["device"]);
        Assert.Equal(Ship, Spaceships.instance.get().name);
        Assert.Equal(0, MonsterAttrs.instance.get("Blob").quantity);
        Assert.Equal(2, MonsterAttrs.instance.get("Spike").quantity);
        Game.Until(() => social.getNickName() != "", 2);
        Assert.Equal("Bea_7", social.getNickName());
        Assert.Equal(codeB, Code());
        Game.NoErrors();
    }
}
