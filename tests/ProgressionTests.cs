// J3 tutorial, J4 options and music, J33 XP and rank, J34 status points, J35 spells, J36 affinity:
// each driven from its buttons (or the call the game makes) on the start's Game scene with the
// job's objects (tests/ProgressionScene.cs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class ProgressionTests
{
    static bool Interactable(GameObject go) { return go.GetComponent<Selectable>().interactable; }

    [Fact]
    public void TutorialStepsLockAllButTheirButtonAdvanceOnTheirWaitAndFinishForGood()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Tutorial);
        string folder = Application.persistentDataPath;
        TutorialManager tutorial = TutorialManager.instance;
        GameObject shop = Game.Child(menu.mainMenu, "ShopButton"), options = Game.Child(menu.mainMenu, "OptionsButton");
        Host.Seconds(1.2f);
        Assert.False(TutorialManager.isFinish());
        Assert.True(tutorial.screen.activeSelf);
        Assert.Equal("tutorial_shop", tutorial.text.text);
        Assert.Same(shop, tutorial.arrow.target);
        Assert.True(Interactable(shop));
        Assert.False(Interactable(options));
        Host.Click(options);
        Host.Frames(3);
        Assert.False(menu.optionsMenu.activeSelf);

        Host.Do(menu.goFishsMenu);
        Host.Frames(3);
        Host.Do(menu.goMainMenu);
        Host.Frames(3);
        Assert.Equal("ShopMenu", TutorialManager.getStep().wait);

        Host.Click(shop);
        Host.Seconds(1.2f);
        Assert.True(menu.shopMenu.activeSelf);
        Assert.Equal("Done", TutorialManager.getStep().name);
        Assert.Equal("tutorial_done", tutorial.text.text);
        Assert.True(tutorial.nextButton.activeSelf);
        GameObject back = Game.Child(menu.shopMenu, "BackButton");
        Assert.False(Interactable(back));

        Host.Click(tutorial.nextButton);
        Assert.True(TutorialManager.isFinish());
        Assert.False(tutorial.screen.activeSelf);
        Assert.True(Interactable(back) && Interactable(shop) && Interactable(options));
        Application.Quit();
        Assert.Equal(1, ProgressionScene.Saved("Tutorial"));
        Game.NoErrors();

        ProgressionScene.Boot(ProgressionScene.Tutorial, folder);
        Host.Seconds(1.2f);
        Assert.True(TutorialManager.isFinish());
        Assert.False(TutorialManager.instance.screen.activeSelf);
        Assert.True(Interactable(Game.Child(MenuManager.instance.mainMenu, "OptionsButton")));
        Game.NoErrors();
    }

    [Fact]
    public void SkippingTheTutorialGrantsTheStarterShipWeaponAndTableAndKeepsThem()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Tutorial);
        string folder = Application.persistentDataPath;
        TutorialManager tutorial = TutorialManager.instance;
        ItemsAttrs items = ItemsAttrs.instance;
        Host.Seconds(1.2f);
        Assert.Equal(0, items.get("Spaceship").globalCount);
        GameObject skip = Game.Child(tutorial.gameObject, "Skip");
        Host.Click(skip);
        Assert.Equal("ask_skip_tutorial", ProgressionScene.Message);
        Host.Click(ProgressionScene.msg.noButton);
        Assert.False(TutorialManager.isFinish());

        Host.Click(skip);
        Host.Click(ProgressionScene.msg.yesButton);
        Assert.True(TutorialManager.isFinish());
        Assert.False(tutorial.screen.activeSelf);
        Assert.True(Interactable(Game.Child(menu.mainMenu, "OptionsButton")));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "Spaceship", "LaserPistol", "MesaCraft" }.Select(n => items.get(n).globalCount));
        Assert.Equal("LaserPistol", Weapons.instance.actual);
        Assert.Equal("Spaceship", Spaceships.instance.get().name);
        Game.NoErrors();
        Application.Quit();

        ProgressionScene.Boot(ProgressionScene.Tutorial, folder);
        Assert.True(TutorialManager.isFinish());
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "Spaceship", "LaserPistol", "MesaCraft" }.Select(n => ItemsAttrs.instance.get(n).globalCount));
        Assert.Equal("LaserPistol", Weapons.instance.actual);
        Assert.Equal("Spaceship", Spaceships.instance.get().name);
        Game.NoErrors();
    }

    [Fact]
    public void OptionsToggleTheMusicForGoodAndShowTheirPanelsAndMessages()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Options);
        string folder = Application.persistentDataPath;
        Host.Click(Game.Child(menu.mainMenu, "OptionsButton"));
        Host.Frames(3);
        GameObject options = menu.optionsMenu, music = Game.Child(options, "Music");
        AudioMixer mixer = Object.FindObjectsOfType<Sounds>().Single().musicMixer;
        float volume;
        Assert.True(music.GetComponent<Toggle>().isOn);
        Host.Click(music);
        Host.Frames(1);
        Assert.True(mixer.GetFloat("Volume", out volume) && volume == -80);
        Assert.Equal(0, ProgressionScene.Saved("Music"));
        Host.Click(music);
        Host.Frames(1);
        Assert.True(mixer.GetFloat("Volume", out volume) && volume == 0);
        Assert.Equal(1, ProgressionScene.Saved("Music"));
        Host.Click(music);
        Host.Frames(1);

        GameObject buttons = Game.Child(options, "Buttons"), boards = Game.Child(options, "Leaderboards"), trophies = Game.Child(options, "Achievements");
        Host.Click(Game.Child(options, "AchievementsButton"));
        Host.Frames(1);
        Assert.Equal(new[] { false, false, true }, new[] { buttons, boards, trophies }.Select(g => g.activeSelf));
        Host.Click(Game.Child(trophies, "Close"));
        Host.Click(Game.Child(options, "LeaderboardsButton"));
        Host.Frames(1);
        Assert.Equal(new[] { false, true, false }, new[] { buttons, boards, trophies }.Select(g => g.activeSelf));
        boards.SetActive(false);
        Host.Frames(1);
        Assert.True(buttons.activeSelf);

        GameObject help = Object.FindObjectsOfType<HelpScreen>().Single().screen;
        Host.Click(Game.Child(options, "HelpButton"));
        Assert.True(help.activeSelf);
        Host.Click(Game.Child(help, "Close"));
        Assert.False(help.activeSelf);

        Host.Click(Game.Child(options, "Store"));
        Host.Click(Game.Child(options, "Chat"));
        Assert.Equal("coming_soon", ProgressionScene.Message);
        ProgressionScene.Ok();
        Assert.Equal("comming_soon", ProgressionScene.Message);
        ProgressionScene.Ok();
        Assert.Null(ProgressionScene.Message);
        Game.NoErrors();
        Application.Quit();

        menu = ProgressionScene.Boot(ProgressionScene.Options, folder);
        Assert.True(Object.FindObjectsOfType<Sounds>().Single().musicMixer.GetFloat("Volume", out volume) && volume == -80);
        Host.Click(Game.Child(menu.mainMenu, "OptionsButton"));
        Host.Frames(3);
        Assert.False(Game.Child(menu.optionsMenu, "Music").GetComponent<Toggle>().isOn);
        Assert.Equal(0, ProgressionScene.Saved("Music"));
        Game.NoErrors();
    }

    [Fact]
    public void XPFromABuyAndAMissionRewardRanksUpWithPointsAndHPAndIsSaved()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Ranks);
        Stars stars = Stars.instance;
        Player player = Player.instance;
        Assert.Equal((1, 0, 1, 0, 101), (stars.rank, player.spellPoints, player.statusPoints, stars.stars, player.maxHP));
        Host.Click(Game.Child(menu.mainMenu, "ShopButton"));
        Host.Frames(3);
        GameObject buy = Game.Child(menu.shopMenu, "Buy");
        Host.Click(buy);
        Host.Click(buy);
        Host.Frames(1);
        Assert.Equal(1990, Money.instance.get());
        Assert.Equal(1, ItemsAttrs.instance.get("Crate").globalCount);
        Assert.Equal("25/70", stars.text.text);
        Assert.Null(ProgressionScene.Message);

        Host.Do(() => RewardScreen.show(new RewardAttr("xp=50")));
        RewardScreen reward = Object.FindObjectsOfType<RewardScreen>().Single();
        Host.Click(Game.Child(reward.screen, "Close"));
        Assert.Equal("rank_up", ProgressionScene.Message);
        Host.Frames(1);
        Assert.Equal((2, 1, 2, 5), (stars.rank, player.spellPoints, player.statusPoints, stars.stars));
        Assert.Equal((104, 20, 104), (player.maxHP, player.maxMP, player.hp));
        Assert.True(player.notification.activeSelf);
        Assert.Equal(("2", "5/90"), (stars.numberText.text, stars.text.text));

        ClassViewManager view = Object.FindObjectsOfType<ClassViewManager>().Single();
        Host.Click(Game.Child(stars.gameObject, "StarsButton"));
        Assert.True(view.screen.activeSelf && view.xpView.activeSelf && !view.maxRankView.activeSelf);
        Assert.Equal(new[] { "0", "90", "5", "85" }, new[] { view.minText, view.maxText, view.fillText, view.emptyText }.Select(t => t.text));
        Game.NoErrors();
        Application.Quit();
        Assert.Equal(new[] { 5, 2, 1, 2, 104 }, new[] { "xp=", "lv=", "psp=", "pstp=", "pmh=" }.Select(ProgressionScene.Saved));
    }

    [Fact]
    public void StatusPointsRaiseTwoStatsUntilTheCapOrNoPointsAndAreSaved()
    {
        ProgressionScene.Boot(ProgressionScene.Status);
        Player player = Player.instance;
        Host.Do(() => Stars.instance.addStars(160, "Mission"));
        ProgressionScene.Ok();
        Host.Frames(1);
        Assert.Equal((3, 3), (Stars.instance.rank, player.statusPoints));
        Assert.True(player.notification.activeSelf);

        Host.Click(Game.Child(player.gameObject, "PlayerButton"));
        GameObject screen = PlayerScreen.instance.screen;
        Assert.True(screen.activeSelf);
        Assert.False(player.notification.activeSelf);
        GameObject strength = Game.Child(screen, "Strength"), speed = Game.Child(screen, "Speed"), lucky = Game.Child(screen, "Lucky");
        for (int i = 0; i < 3; i++) Host.Click(Game.Child(strength, "Add"));
        Host.Click(Game.Child(speed, "Add"));
        Host.Click(Game.Child(lucky, "Add"));
        Host.Frames(1);
        Assert.Equal(new[] { "status_strength: 2", "status_speed: 1", "status_lucky: 0" },
            new[] { strength, speed, lucky }.Select(g => g.GetComponent<StatusItem>().text.text));
        Assert.Equal(0, player.statusPoints);
        Assert.Equal(1.2f, player.getDamage(), 4);
        Game.NoErrors();
        Application.Quit();
        Assert.Equal(new[] { 2, 0, 1, 0, 0 }, new[] { "psst=", "psi=", "pss=", "psl=", "pstp=" }.Select(ProgressionScene.Saved));
    }
}
