// A PvP quick match: the PVP tile of the PvP map starts it through the version check, the
// login, Play Games and the affinity, the wait room's room connects with the opponent (the test's
// peer), START messages cross and the battle is fought with the actions crossing too; a win pays
// PvP coins, keeps the replay and announces the loser (LastBattle); the peer leaving ends a battle;
// a newer MaxBattleVersion on the server asks for an update.
using System.Linq;
using Firebase.Database;
using UnityEngine;
using Xunit;

public class PvpTests
{
    [Fact]
    public void AQuickMatchWithThePeerIsWonForPvPCoinsAndItsReplayAndLeavingEndsTheNext()
    {
        PvpScene.Boot();
        var bea = new PvpScene.Peer("Bea", 70, 5);
        MultiplayerWaitRoomScreen room = MultiplayerBattleManager.instance.waitRoomScreen;
        MonsterCatchManager m = PvpScene.battle;

        // No affinity chosen yet: the screen asks for one before the wait room opens.
        PvpScene.TapTile("PVP");
        Assert.True(PvpScene.affinity.screen.activeSelf);
        Assert.False(room.gameObject.activeSelf);
        Host.Click(PvpScene.water);
        Assert.True(room.gameObject.activeSelf);
        Assert.StartsWith("finding_players.", room.text.text);
        Assert.True(Game.Until(() => m.screen.activeSelf, 5));
        Assert.False(room.gameObject.activeSelf);
        Assert.Equal((PvpScene.Nick, Element.Water), (bea.player?.playerName, bea.player?.e));
        Assert.Equal(("Bea", "3"), (m.monster.playerView.nameText.text, m.monster.playerView.levelText.text));

        // The player's attacks reach the peer, and the peer's 5-point hits land on the player.
        int attacks = BattleScene.Fight();
        Assert.True(m.win.activeSelf);
        Assert.Equal(0, m.monster.hpBar.value);
        Assert.Equal(attacks, bea.got.Count(a => !a.pass && a.effectName == "shot" && a.pd > 0));
        Assert.Equal(Player.instance.maxHP - 5 * (attacks - 1), m.player.hpBar.value);
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
        Host.Frames(3);

        // 70 HP beaten with the player's 101: round(70 / (101 / 3)) = 2 PvP coins.
        Assert.True(PvpScene.reward.screen.activeSelf);
        Host.Do(PvpScene.reward.hide);
        Assert.Equal(2, PVPMoney.instance.money);
        // The battle is announced with its loser, whose skull drops outside the event area.
        DataSnapshot last = FirebaseDatabase.DefaultInstance.RootReference.Child("LastBattle").GetValueAsync().Result;
        Assert.Equal(("Bea", false), ((string)last.Child("Player2").Value, (bool)last.Child("IsEvent").Value));
        BattleReplay replay = BattleReplay.deserialize(System.Convert.FromBase64String((string)last.Child("Replay").Value));
        Assert.Equal((PvpScene.Nick, "Bea", 1), (replay.player.playerName, replay.monster.playerName, replay.winner));
        PVPSkull skull = Object.FindObjectsOfType<PVPSkull>().Single();
        TileObject at = skull.GetComponent<TileObject>();
        Assert.Equal("Bea", skull.playerName);
        Assert.False(at.i >= 3 && at.j >= 3);
        // The world records: Enable and the battle's record, sent by the side that started.
        Assert.Equal(2, FirebaseDatabase.DefaultInstance.RootReference.Child("BattleRecord").GetValueAsync().Result.ChildrenCount);

        // The next battle: the peer leaves on the player's first turn, which ends it as a win for
        // the one who stayed (paid), with no replay kept.
        bea.answer = false;
        PvpScene.TapTile("PVP");
        Assert.False(PvpScene.affinity.screen.activeSelf);
        Assert.True(Game.Until(() => m.attackButtons.activeSelf, 5));
        bea.peer.Leave();
        Assert.True(Game.Until(() => m.win.activeSelf, 5));
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
        Host.Do(PvpScene.reward.hide);
        Assert.Equal(4, PVPMoney.instance.money);
        Assert.False(MultiplayerBattleManager.instance.active);

        // A newer battle version on the server: the tile asks for an update instead.
        PvpScene.Db("MaxBattleVersion", 2);
        Host.Frames(2);
        PvpScene.TapTile("PVP");
        Assert.True(PvpScene.msg.screen.activeSelf);
        Assert.Equal("update_app", PvpScene.msg.text.text);
        Assert.False(room.gameObject.activeSelf);
        Host.Click(PvpScene.msg.okButton);

        Application.Quit();
        SecurePrefs prefs = SecurePrefs.instance;
        Assert.Equal((4, (int)Element.Water, 1), (prefs.getInt("pm=", true), prefs.getInt("pa="), prefs.getInt("brn=")));
        Assert.Equal((PvpScene.Nick, "Bea"), (prefs.getString("br0.pa="), prefs.getString("br0.pb=")));
        Game.NoErrors();
    }
}
