// Free credits for a rewarded ad, the daily reward, subscribe items, the other
// apps, rating: each from the button or frame the game calls, through MsgManager's answer,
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
        // Reloads add no handlers: the shared video object holds the one set of the only type loaded.
        var rewarded = typeof(GoogleMobileAds.Api.RewardBasedVideoAd).GetField("OnAdRewarded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.Single(((Delegate)rewarded.GetValue(GoogleMobileAds.Api.RewardBasedVideoAd.Instance)).GetInvocationList());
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

    // Subscribe items show a sub button instead of buy (the plain item, with no subscribe entry,
    // shows buy); the timed popup asks for one of them and no opens nothing; yes on an item's sub
    // button opens its link, gives the item and saves its key, and its buy button unlocks.
    [Fact]
    public void SubscribeOpensTheLinkAndUnlocksTheItem()
    {
        RewardsScene s = RewardsScene.Boot();
        GameObject[] popup = s.subscribe.button;
        Assert.True(Game.Until(() => popup[1].activeSelf, 10));
        Host.Click(popup[1]);
        Assert.Equal("subyoutube_text", s.message);
        Host.Click(s.msg.noButton);
        Assert.Empty(s.opened);

        s.Open("ShopButton");
        Item drone = s.items[0], lamp = s.items[1], chair = s.items[2];
        Assert.Equal(new[] { false, false, true }, s.items.Select(i => i.buyButton.activeSelf));
        Assert.Equal(new[] { true, false }, drone.subButton.Select(b => b.activeSelf));
        Assert.Equal(new[] { false, true }, lamp.subButton.Select(b => b.activeSelf));
        Assert.Equal(new[] { false, false }, chair.subButton.Select(b => b.activeSelf));
        Host.Click(lamp.subButton[1]);
        Host.Click(s.msg.yesButton);
        Assert.Equal(new[] { RewardsScene.SubLinks[1] }, s.opened);
        Assert.Equal("1", s.reward.reward.quantityText.text);
        Host.Click(s.closeReward);
        Host.Frames(1);
        Assert.Equal(1, ItemsAttrs.instance.get("Lamp").count);
        Assert.Equal(new[] { false, true, true }, s.items.Select(i => i.buyButton.activeSelf));
        Assert.False(lamp.subButton[1].activeSelf);
        Assert.False(popup[1].activeSelf);
        Application.Quit();
        Assert.Equal(1, SecurePrefs.instance.getInt("SubYoutube", 0));
        Assert.Equal(0, SecurePrefs.instance.getInt("SubFacebook", 0));
        Assert.Equal(1, SecurePrefs.instance.getInt("iLamp.c=", 0));
        Game.NoErrors();
    }

    // The timed promo button asks and yes opens the store page of its app; pressing saves
    // CrossApp=1, after which no promo button shows, also after a restart; the options' button
    // opens its own app's page.
    [Fact]
    public void OtherAppsOpenTheirStorePages()
    {
        const string store = "https://play.google.com/store/apps/details?id=";
        RewardsScene s = RewardsScene.Boot();
        string folder = Application.persistentDataPath;
        Assert.True(Game.Until(() => s.crossApp.button[0].activeSelf, 5));
        Host.Click(s.crossApp.button[0]);
        Assert.Equal("cross_app_app1", s.message);
        Host.Click(s.msg.yesButton);
        Assert.True(s.opened.Single().StartsWith(store) && s.opened.Single().EndsWith(".app1"));
        Assert.False(Game.Until(() => s.crossApp.button.Any(b => b.activeSelf), 40));
        Application.Quit();
        Assert.Equal(1, SecurePrefs.instance.getInt("CrossApp", 0, true));

        s = RewardsScene.Boot(folder);
        Assert.False(Game.Until(() => s.crossApp.button.Any(b => b.activeSelf), 40));
        s.Open("OptionsButton");
        Host.Click(s.crossAppButton.gameObject);
        Assert.True(s.opened.Single().StartsWith(store) && s.opened.Single().EndsWith(".app3"));
        Game.NoErrors();
    }

    // The ship screen asks for a rating only once a second ship is owned; no saves Review=1 and
    // opens nothing, and it does not ask again; on a fresh start yes opens the game's store page.
    [Fact]
    public void RatingIsAskedOnceWithTwoShips()
    {
        foreach (bool yes in new[] { false, true })
        {
            RewardsScene s = RewardsScene.Boot();
            if (!yes)
            {
                s.Open("MySpaceshipButton");
                Assert.Null(s.message);
                s.Back(s.menu.mySpaceshipMenu);
            }
            Host.Do(() => ItemsAttrs.instance.get(RewardsScene.Ship2).add(1, true, false));
            s.Open("MySpaceshipButton");
            Assert.Equal("rate", s.message);
            Host.Click(yes ? s.msg.yesButton : s.msg.noButton);
            Assert.Null(s.message);
            Assert.Equal(yes ? 1 : 0, s.opened.Count(url => url.StartsWith("http://play.google.com/store/apps/details?id=")));
            Assert.Equal(1, SecurePrefs.instance.getInt("Review", 0, true));
            s.Back(s.menu.mySpaceshipMenu);
            s.Open("MySpaceshipButton");
            Assert.Null(s.message);
            Game.NoErrors();
        }
    }
}
