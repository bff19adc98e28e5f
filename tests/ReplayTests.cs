// Battle replays: the records screen lists the last PvP battles (showLocal) and the server's
// (showMultiplayer), a tap on a record (press) replays it through MonsterCatchManager.replayHunt to
// the same end with no reward, and a LastBattle written on the server drops a skull on the PvP map
// whose tap replays it; a replay of a newer version asks for an update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ReplayTests
{
    static BattleEntityInfo Info(string name, int hp) => new BattleEntityInfo { playerName = name, playerSkin = "Man", maxHP = hp, maxMP = 20, mp = 20, level = 7, damage = 1, power = 1 };

    static BattleReplayAction Act(float time, bool first, int pd) => new BattleReplayAction
    {
        time = time,
        action = pd == 0 ? new BattleAction { pass = true } : new BattleAction { isSelf = first, selfName = first ? "Dan" : "Eve", pd = pd, effectName = "" },
    };

    // Another device's battle: Dan (first) beats Eve (50 HP) with two hits of 30, Eve hits back 10.
    static string Replay()
    {
        var r = new BattleReplay { player = Info("Dan", 80), monster = Info("Eve", 50), startTurn = 1, winner = 1 };
        r.actions = new List<BattleReplayAction> { Act(0.5f, true, 30), Act(1, true, 0), Act(2.5f, false, 10), Act(3, false, 0), Act(4.5f, true, 30) };
        return Convert.ToBase64String(r.serialize());
    }

    static PVPSkull Skull(string name) => UnityEngine.Object.FindObjectsOfType<PVPSkull>().Single(s => s.playerName == name);

    [Fact]
    public void TheLastBattlesAreListedAndReplayedToTheirEndWithNoRewardAsAreTheServersAndASkullsBattle()
    {
        PvpScene.Boot();
        MonsterCatchManager m = PvpScene.battle;
        BattleRecordsManager records = PvpScene.records;

        // Two battles: won against Bea, then lost against Cid.
        new PvpScene.Peer("Bea", 70, 5);
        PvpScene.TapTile("PVP");
        Host.Click(PvpScene.water);
        Assert.True(Game.Until(() => m.screen.activeSelf, 5));
        BattleScene.Fight();
        Assert.True(m.win.activeSelf);
        int hp = m.player.hpBar.value;
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
        Host.Do(PvpScene.reward.hide);
        // Records are dated by the device's clock (to the second): the next battle comes later.
        System.Threading.Thread.Sleep(1100);
        new PvpScene.Peer("Cid", 200, 60);
        PvpScene.TapTile("PVP");
        Assert.True(Game.Until(() => m.screen.activeSelf, 5));
        BattleScene.Fight();
        Assert.True(m.loose.activeSelf);
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
        int coins = PVPMoney.instance.money, stars = Stars.instance.stars;

        // Newest first, the winner's name coloured.
        Host.Do(records.showLocal);
        Assert.True(records.screen.activeSelf);
        BattleRecordItem[] items = records.contentArea.GetComponentsInChildren<BattleRecordItem>();
        string me = PvpScene.Nick + " lv" + Stars.instance.rank;
        Assert.Equal(new[] { (me, "Cid lv3"), (me, "Bea lv3") }, items.Select(i => (i.player_A.text, i.player_B.text)));
        Assert.Equal(new[] { (false, true), (true, false) }, items.Select(i => (i.player_A.color.Equals(Color.green), i.player_B.color.Equals(Color.green))));
        Assert.Matches(@"^0:\d+$", items[1].durationText.text);

        // The won battle plays again by itself to the same end, and pays nothing.
        Host.Click(items[1].gameObject);
        Assert.False(records.screen.activeSelf);
        Assert.True(m.screen.activeSelf && m.replayView.activeSelf);
        Assert.True(Game.Until(() => m.win.activeSelf, 60));
        Assert.False(m.attackButtons.activeSelf);
        Assert.Equal(PvpScene.Nick + " win", m.winText.text);
        Assert.Equal((0, hp), (m.monster.hpBar.value, m.player.hpBar.value));
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
        Assert.False(PvpScene.reward.screen.activeSelf);
        Assert.Equal((coins, stars), (PVPMoney.instance.money, Stars.instance.stars));

        // The server's records: the two sent by the player (the starting side), another device's,
        // and one of a newer version, left out.
        long day = DateTime.Now.Subtract(DateTime.MinValue).Days;
        foreach (var (key, version) in new[] { ("other", 1), ("newer", 2) })
            PvpScene.Db("BattleRecord/" + key, new Dictionary<string, object> { ["data"] = Replay(), ["day"] = day - 1, ["date"] = DateTime.Now.AddDays(-1).ToBinary(), ["version"] = version, ["duration"] = 4 });
        Host.Do(records.showMultiplayer);
        items = records.contentArea.GetComponentsInChildren<BattleRecordItem>();
        Assert.Equal(new[] { "Cid lv3", "Bea lv3", "Eve lv7" }, items.Select(i => i.player_B.text));
        Assert.Equal("0:04", items[2].durationText.text);
        Host.Do(records.hide);

        // Another device's event battle announced: Eve's skull in the event area replays it.
        PvpScene.Db("LastBattle", new Dictionary<string, object> { ["Player2"] = "Eve", ["IsEvent"] = true, ["Replay"] = Replay() });
        Host.Frames(3);
        TileObject at = Skull("Eve").GetComponent<TileObject>();
        Assert.True(at.i >= 3 && at.j >= 3);
        int mp = Player.instance.mp;
        MapScene.Tap(Skull("Eve").gameObject);
        Assert.True(m.screen.activeSelf);
        Assert.True(Game.Until(() => m.win.activeSelf, 20));
        Assert.Equal("Dan win", m.winText.text);
        Assert.Equal(mp, Player.instance.mp);    // Dan's mana stays his
        Assert.Equal((0, 70), (m.monster.hpBar.value, m.player.hpBar.value));
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));

        // A battle of a newer version of the game asks for an update.
        BattleReplay.version = 3;
        string newer = Replay();
        BattleReplay.version = 2;
        PvpScene.Db("LastBattle", new Dictionary<string, object> { ["Player2"] = "Fay", ["IsEvent"] = false, ["Replay"] = newer });
        Host.Frames(3);
        MapScene.Tap(Skull("Fay").gameObject);
        Assert.False(m.screen.activeSelf);
        Assert.Equal("update_app", PvpScene.msg.text.text);
        Game.NoErrors();
    }
}
