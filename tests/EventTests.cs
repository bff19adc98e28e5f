// The battle event: the king of the PvP map shows the server's event with its point
// thresholds, enterEvent joins it, each event battle (a gold PVP-Event tile, or the screen's battle
// button) counts against the day's battles and its win adds points that pay each threshold
// crossed; a restart keeps the joined event and its rewards; an expired event ends.
using System.Collections.Generic;
using System.Linq;
using SpaceLife;
using UnityEngine;
using Xunit;

public class EventTests
{
    static Dictionary<string, object> Event(int days) => new Dictionary<string, object>
    {
        ["enable"] = true, ["days"] = days, ["day_battles"] = 2, ["name"] = "Galaxy Cup", ["color"] = "#FF8000", ["rewards"] = 4,
        ["reward_0"] = new Dictionary<string, object> { ["points"] = 50, ["type"] = "credits", ["item"] = "3" },
        ["reward_1"] = new Dictionary<string, object> { ["points"] = 100, ["type"] = "coins", ["item"] = "250" },
        ["reward_2"] = new Dictionary<string, object> { ["points"] = 200, ["type"] = "pvp_coins", ["item"] = "5" },
        // No kind: the event's reading skips it.
        ["reward_3"] = new Dictionary<string, object> { ["points"] = 300 },
    };

    static BattleEventRewardItem[] Listed() => PvpScene.events.rewardsView.GetComponentsInChildren<BattleEventRewardItem>();

    static void King() => MapScene.Tap(Object.FindObjectsOfType<PVPKing>().Single().gameObject);

    static void Win()
    {
        MonsterCatchManager m = PvpScene.battle;
        Assert.True(Game.Until(() => m.screen.activeSelf, 5));
        BattleScene.Fight();
        Assert.True(m.win.activeSelf);
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
    }

    [Fact]
    public void TheKingsEventIsJoinedItsWinsPayTheThresholdsCrossedAndARestartKeepsIt()
    {
        PvpScene.Boot();
        BattleEventManager ev = PvpScene.events;
        MsgManager msg = PvpScene.msg;
        RewardScreen reward = PvpScene.reward;
        new PvpScene.Peer("Bea", 30, 5);

        // An event of 0 days, joined, ends at once.
        PvpScene.Db("BattleEvent", Event(0));
        King();
        Assert.True(ev.screen.activeSelf);
        Host.Click(ev.enterButton);
        Host.Frames(2);
        Assert.Equal("battle_event_end", msg.text.text);
        Host.Click(msg.okButton);

        // The server's event of 3 days: its three rewards listed by threshold, the first one next.
        PvpScene.Db("BattleEvent", Event(3));
        King();
        Assert.True(ev.screen.activeSelf && ev.enterButton.activeSelf && !ev.battleButton.activeSelf);
        Assert.Equal(("Galaxy Cup", "0"), (ev.titleText.text, ev.pointsText.text));
        Assert.Equal(new Color(1, 128 / 255f, 0), ev.titleImage.color);
        Assert.StartsWith("util " + System.DateTime.Now.AddDays(3).ToShortDateString(), ev.expireText.text);
        Assert.Equal(new[] { ("50", "next"), ("100", ""), ("200", "") }, Listed().Select(r => (r.pointsText.text, r.text.text)));
        Host.Click(ev.enterButton);
        Assert.False(ev.screen.activeSelf);

        // A gold tile's battle: 100 points cross two thresholds at once; both rewards show in turn.
        (int coins, int credits) = (Money.instance.money, PremiumMoney.instance.money);
        PvpScene.TapTile("PVP-Event");
        Host.Click(PvpScene.water);
        Win();
        Assert.Equal(1, ev.dayBattles);
        Host.Do(reward.hide);
        Assert.Equal(100, ev.points);
        Assert.Equal("3", reward.reward.valueText.text);
        Host.Do(reward.hide);
        Assert.Equal("250", reward.reward.valueText.text);
        Host.Do(reward.hide);
        Assert.False(reward.screen.activeSelf);
        Assert.Equal((coins + 250, credits + 3), (Money.instance.money, PremiumMoney.instance.money));

        // The screen's battle button: the second of the day, 200 points pay the 5 PvP coins.
        King();
        Assert.True(ev.battleButton.activeSelf && !ev.enterButton.activeSelf);
        Assert.Equal(("100", "1"), (ev.pointsText.text, ev.battlesText.text));
        Assert.Equal(new[] { ("50", "obtained"), ("100", "obtained"), ("200", "next") }, Listed().Select(r => (r.pointsText.text, r.text.text)));
        Host.Click(ev.battleButton);
        Win();
        Host.Do(reward.hide);
        Host.Do(reward.hide);
        Assert.Equal((200, 2, 5), (ev.points, ev.dayBattles, PVPMoney.instance.money));
        // The event's battles are announced as such: the loser's skulls drop inside the event area.
        TileObject[] skulls = Object.FindObjectsOfType<PVPSkull>().Select(s => s.GetComponent<TileObject>()).ToArray();
        Assert.Equal(2, skulls.Length);
        Assert.All(skulls, s => Assert.True(s.i >= 3 && s.j >= 3));

        // No battles are left today.
        King();
        Host.Click(ev.battleButton);
        Assert.Equal("no_battles_left", msg.text.text);
        Assert.False(MultiplayerBattleManager.instance.waitRoomScreen.gameObject.activeSelf);
        Host.Click(msg.okButton);
        Application.Quit();
        Assert.Equal((1, 200), (SecurePrefs.instance.getInt("be="), SecurePrefs.instance.getInt("bep=")));
        Assert.InRange(System.DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString("bee="))), System.DateTime.Now.AddDays(2.9), System.DateTime.Now.AddDays(3));
        Game.NoErrors();

        // A restart keeps the joined event, its points, the day's battles and its rewards' kinds.
        PvpScene.Boot(PvpScene.folder);
        King();
        Assert.Equal(("Galaxy Cup", "200", "0"), (ev.titleText.text, ev.pointsText.text, ev.battlesText.text));
        Assert.True(ev.battleButton.activeSelf);
        Reward[] views = Listed().Select(r => r.reward).ToArray();
        Assert.Equal(new[] { ("3", "coinImage"), ("250", "moneyImage"), ("5", "pvpCoinImage") }, views.Select(v => (v.valueText.text, new[] { v.coinImage, v.moneyImage, v.pvpCoinImage }.Single(i => i.gameObject.activeSelf).name)));
        Assert.Equal(new[] { "obtained", "obtained", "obtained" }, Listed().Select(r => r.text.text));
        Game.NoErrors();
    }
}
