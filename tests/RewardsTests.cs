// J26 free credits for a rewarded ad, J27 the daily reward, J30 subscribe items, J31 the other
// apps, J32 rating: each from the button or frame the game calls, through MsgManager's answer,
// the ads and OpenURL stand-ins and RewardScreen, to the wallets, counts and save keys.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardsTests
{
    const string Ads = "{\"enable_ads\":true,\"rewarded_video\":10,\"rewarded_video_special\":50}";

    // The free-credit button shows once remote config has let the ad load; yes plays the ad and
    // pays the special amount once, then the normal one; FreeItem pays its credits; no plays
    // nothing, and a press before the ad has reloaded pays nothing.
    [Fact]
    public void RewardedAdsPayCredits()
    {
        RewardsScene s = RewardsScene.Boot(null, Ads);
        Assert.True(Game.Until(() => s.freeCoin.button.activeSelf, 30));
        Assert.Equal("50 free", s.freeCoin.valueText.text);
        Host.Click(s.freeCoin.button);
        Assert.Equal("ask_rewarded_video", s.message);
        Host.Click(s.msg.yesButton);
        Host.Frames(3);
        Assert.Equal(1, s.ads);
        Assert.Equal("50", s.reward.reward.valueText.text);
        Host.Click(s.closeReward);
        Assert.Equal(52, s.credits);
        Assert.Equal(1, SecurePrefs.instance.getInt("RewardedVideoSpecial", 0));

        Assert.True(Game.Until(() => s.freeCoin.button.activeSelf, 30));
        Assert.Equal("10 free", s.freeCoin.valueText.text);
        Host.Click(s.freeCoin.button);
        Host.Click(s.msg.noButton);
        Host.Frames(3);
        Assert.Equal(1, s.ads);
        Assert.Null(s.message);
        Assert.False(s.reward.screen.activeSelf);

        s.Open("ShopButton");
        Host.Click(s.freeItemButton);
        Host.Click(s.msg.yesButton);
        Host.Frames(3);
        Assert.Equal(2, s.ads);
        Assert.Equal("2", s.reward.reward.valueText.text);
        Host.Click(s.closeReward);
        Assert.Equal(54, s.credits);
        Host.Click(s.freeItemButton);
        Host.Click(s.msg.yesButton);
        Host.Frames(3);
        Assert.Equal(2, s.ads);
        Assert.False(s.reward.screen.activeSelf);
        Application.Quit();
        Assert.Equal(54, SecurePrefs.instance.getInt("cs=", -1, true));
        Game.NoErrors();
    }

    // A start on a new calendar day opens the daily rewards (the string given, its trailing ';'
    // an empty third day); take gives that day's reward and moves on to the next day (rd=, drn=
    // saved), and the screen stays shut for the rest of the day; the empty day gives nothing and
    // the calendar starts over.
    [Fact]
    public void DailyRewardGivesOneDayEachNewDay()
    {
        string folder = Game.NewFolder();
        string[] shown = { "300", "5", "0" };
        float[] coins = { 2300, 2300, 2300 }, credits = { 2, 7, 7 };
        for (int day = 0; day < 3; day++)
        {
            RewardsScene.SavedOn(folder, DateTime.Now.AddDays(-1));
            RewardsScene s = RewardsScene.Boot(folder, null, "coins=300;credits=5;");
            Assert.True(s.daily.screen.activeSelf);
            Assert.Equal(new[] { "day 1", "day 2", "day 3" }, s.daily.view.GetComponentsInChildren<DailyRewardItem>().Select(i => i.dayText.text));
            Host.Click(s.takeDaily);
            Assert.False(s.daily.screen.activeSelf);
            Assert.Equal(shown[day], s.reward.reward.valueText.text);
            Host.Click(s.closeReward);
            Host.Frames(5);
            Assert.False(s.daily.screen.activeSelf);
            Assert.Equal(coins[day], s.coins);
            Assert.Equal(credits[day], s.credits);
            Application.Quit();
            Assert.Equal((day + 1) % 3, SecurePrefs.instance.getInt("rd=", -1));
            Assert.Equal(day < 2 ? 3 : 0, SecurePrefs.instance.getInt("drn=", -1));
            Game.NoErrors();
        }
    }
}
