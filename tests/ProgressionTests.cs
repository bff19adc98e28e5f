// The tutorial, options and music, XP and rank, status points, spells, affinity:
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
    /// <summary>
    /// Reads whether a button's Selectable accepts clicks; the tutorial locks buttons through this
    /// flag.
    /// </summary>
    static bool Interactable(GameObject go) { return go.GetComponent<Selectable>().interactable; }

    // Step 1 waits for the shop screen (a screen opened another way reports another id), step 2 is
    // passed with Next; finishing saves Tutorial=1, so the next start does not wipe the save.
    [Fact]
    public void TutorialStepsLockAllButTheirButtonAdvanceOnTheirWaitAndFinishForGood()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Tutorial);
        // Kept so that a later Boot can restart over the same save.
        string folder = Application.persistentDataPath;
        TutorialManager tutorial = TutorialManager.instance;
        GameObject shop = Game.Child(menu.mainMenu, "ShopButton"), options = Game.Child(menu.mainMenu, "OptionsButton");
        // Gives the tutorial time to show its first step.
        Host.Seconds(1.2f);
        Assert.False(TutorialManager.isFinish());
        Assert.True(tutorial.screen.activeSelf);
        Assert.Equal("tutorial_shop", tutorial.text.text);
        Assert.Same(shop, tutorial.arrow.target);
        Assert.True(Interactable(shop));
        // During step 1 every button but the shop is locked, so clicking Options does not open its
        // menu.
        Assert.False(Interactable(options));
        Host.Click(options);
        Host.Frames(3);
        Assert.False(menu.optionsMenu.activeSelf);

        // Opening another screen and coming back leaves step 1 still waiting for ShopMenu.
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
        // During step 2 even the shop screen's Back button is locked until Next is pressed.
        Assert.False(Interactable(back));

        Host.Click(tutorial.nextButton);
        Assert.True(TutorialManager.isFinish());
        Assert.False(tutorial.screen.activeSelf);
        // Finishing unlocks every button again.
        Assert.True(Interactable(back) && Interactable(shop) && Interactable(options));
        Application.Quit();
        Assert.Equal(1, ProgressionScene.Saved("Tutorial"));
        Game.NoErrors();

        // Same folder, so the saved Tutorial=1 is read and the tutorial does not show again.
        ProgressionScene.Boot(ProgressionScene.Tutorial, folder);
        Host.Seconds(1.2f);
        Assert.True(TutorialManager.isFinish());
        Assert.False(TutorialManager.instance.screen.activeSelf);
        Assert.True(Interactable(Game.Child(MenuManager.instance.mainMenu, "OptionsButton")));
        Game.NoErrors();
    }

    // Skip asks first; answered yes it hands over what the tutorial would have (the ship, which is
    // not owned at the start, the weapon and the craft table) and the next start keeps them.
    [Fact]
    public void SkippingTheTutorialGrantsTheStarterShipWeaponAndTableAndKeepsThem()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Tutorial);
        string folder = Application.persistentDataPath;
        TutorialManager tutorial = TutorialManager.instance;
        ItemsAttrs items = ItemsAttrs.instance;
        Host.Seconds(1.2f);
        // The starter ship starts with a count of 0, because ProgressionScene.Tutorial sets its
        // startCount to 0.
        Assert.Equal(0, items.get("Spaceship").globalCount);
        GameObject skip = Game.Child(tutorial.gameObject, "Skip");
        Host.Click(skip);
        Assert.Equal("ask_skip_tutorial", ProgressionScene.Message);
        // Answering No leaves the tutorial running.
        Host.Click(ProgressionScene.msg.noButton);
        Assert.False(TutorialManager.isFinish());

        Host.Click(skip);
        Host.Click(ProgressionScene.msg.yesButton);
        Assert.True(TutorialManager.isFinish());
        Assert.False(tutorial.screen.activeSelf);
        Assert.True(Interactable(Game.Child(menu.mainMenu, "OptionsButton")));
        // Skip grants one each of the ship, the weapon and the craft table.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "Spaceship", "LaserPistol", "MesaCraft" }.Select(n => items.get(n).globalCount));
        Assert.Equal("LaserPistol", Weapons.instance.actual);
        Assert.Equal("Spaceship", Spaceships.instance.get().name);
        Game.NoErrors();
        Application.Quit();

        // After a restart the granted items and their equipped choices are still there.
        ProgressionScene.Boot(ProgressionScene.Tutorial, folder);
        Assert.True(TutorialManager.isFinish());
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "Spaceship", "LaserPistol", "MesaCraft" }.Select(n => ItemsAttrs.instance.get(n).globalCount));
        Assert.Equal("LaserPistol", Weapons.instance.actual);
        Assert.Equal("Spaceship", Spaceships.instance.get().name);
        Game.NoErrors();
    }

    // A sub-menu hidden some other way (not through hide) brings the social buttons back.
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
        // Music starts on; the first click mutes it to -80 and saves 0, the second restores 0 and
        // saves 1.
        Assert.True(music.GetComponent<Toggle>().isOn);
        Host.Click(music);
        Host.Frames(1);
        Assert.True(mixer.GetFloat("Volume", out volume) && volume == -80);
        Assert.Equal(0, ProgressionScene.Saved("Music"));
        Host.Click(music);
        Host.Frames(1);
        Assert.True(mixer.GetFloat("Volume", out volume) && volume == 0);
        Assert.Equal(1, ProgressionScene.Saved("Music"));
        // A third click leaves the music off, so the restart below has to find it muted.
        Host.Click(music);
        Host.Frames(1);

        GameObject buttons = Game.Child(options, "Buttons"), boards = Game.Child(options, "Leaderboards"), trophies = Game.Child(options, "Achievements");
        Host.Click(Game.Child(options, "AchievementsButton"));
        Host.Frames(1);
        // Opening a sub-menu hides the button row and the other sub-menu.
        Assert.Equal(new[] { false, false, true }, new[] { buttons, boards, trophies }.Select(g => g.activeSelf));
        Host.Click(Game.Child(trophies, "Close"));
        Host.Click(Game.Child(options, "LeaderboardsButton"));
        Host.Frames(1);
        Assert.Equal(new[] { false, true, false }, new[] { buttons, boards, trophies }.Select(g => g.activeSelf));
        // Hiding the panel directly, not through hide, still brings the buttons back after a
        // frame.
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
        // Store and Chat are clicked one after the other; Chat's message shows only after Store's
        // is closed.
        Assert.Equal("coming_soon", ProgressionScene.Message);
        ProgressionScene.Ok();
        Assert.Equal("comming_soon", ProgressionScene.Message);
        ProgressionScene.Ok();
        Assert.Null(ProgressionScene.Message);
        Game.NoErrors();
        Application.Quit();

        menu = ProgressionScene.Boot(ProgressionScene.Options, folder);
        // The mute is applied at start, before the options menu is opened.
        Assert.True(Object.FindObjectsOfType<Sounds>().Single().musicMixer.GetFloat("Volume", out volume) && volume == -80);
        Host.Click(Game.Child(menu.mainMenu, "OptionsButton"));
        Host.Frames(3);
        Assert.False(Game.Child(menu.optionsMenu, "Music").GetComponent<Toggle>().isOn);
        Assert.Equal(0, ProgressionScene.Saved("Music"));
        Game.NoErrors();
    }

    // Rank 1 needs 70 stars: the 10-coin crate gives 25 (a second buy, past its limit, none) and the
    // mission's reward 50, so the player reaches rank 2 with 5 of 90 stars.
    [Fact]
    public void XPFromABuyAndAMissionRewardRanksUpWithPointsAndHPAndIsSaved()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Ranks);
        Stars stars = Stars.instance;
        Player player = Player.instance;
        // The start: rank 1, 0 spell points, 1 status point, 0 stars, max HP 101.
        Assert.Equal((1, 0, 1, 0, 101), (stars.rank, player.spellPoints, player.statusPoints, stars.stars, player.maxHP));
        Host.Click(Game.Child(menu.mainMenu, "ShopButton"));
        Host.Frames(3);
        GameObject buy = Game.Child(menu.shopMenu, "Buy");
        Host.Click(buy);
        // The second buy goes past maxCount 1, so it takes no coins, gives no stars and shows no
        // message: 2000 - 10 = 1990.
        Host.Click(buy);
        Host.Frames(1);
        Assert.Equal(1990, Money.instance.get());
        Assert.Equal(1, ItemsAttrs.instance.get("Crate").globalCount);
        Assert.Equal("25/70", stars.text.text);
        Assert.Null(ProgressionScene.Message);

        // Closing the reward adds 50 stars: 25 + 50 = 75 of 70, so the rank goes up to 2 and 5
        // stars carry over.
        Host.Do(() => RewardScreen.show(new RewardAttr("xp=50")));
        RewardScreen reward = Object.FindObjectsOfType<RewardScreen>().Single();
        Host.Click(Game.Child(reward.screen, "Close"));
        Assert.Equal("rank_up", ProgressionScene.Message);
        Host.Frames(1);
        // The rank-up adds 1 spell point and 1 status point.
        Assert.Equal((2, 1, 2, 5), (stars.rank, player.spellPoints, player.statusPoints, stars.stars));
        // Max HP goes from 101 to 104 and HP is filled to match.
        Assert.Equal((104, 20, 104), (player.maxHP, player.maxMP, player.hp));
        Assert.True(player.notification.activeSelf);
        Assert.Equal(("2", "5/90"), (stars.numberText.text, stars.text.text));

        ClassViewManager view = Object.FindObjectsOfType<ClassViewManager>().Single();
        Host.Click(Game.Child(stars.gameObject, "StarsButton"));
        Assert.True(view.screen.activeSelf && view.xpView.activeSelf && !view.maxRankView.activeSelf);
        // The bar runs from 0 to 90, with 5 filled and 90 - 5 = 85 empty.
        Assert.Equal(new[] { "0", "90", "5", "85" }, new[] { view.minText, view.maxText, view.fillText, view.emptyText }.Select(t => t.text));
        Game.NoErrors();
        Application.Quit();
        // Saved after quitting: 5 stars, rank 2, 1 spell point, 2 status points, max HP 104.
        Assert.Equal(new[] { 5, 2, 1, 2, 104 }, new[] { "xp=", "lv=", "psp=", "pstp=", "pmh=" }.Select(ProgressionScene.Saved));
    }

    // Two ranks up give 3 status points; strength stops at its cap of 2, luck finds no points left.
    [Fact]
    public void StatusPointsRaiseTwoStatsUntilTheCapOrNoPointsAndAreSaved()
    {
        ProgressionScene.Boot(ProgressionScene.Status);
        Player player = Player.instance;
        // 160 = 70 for rank 2 + 90 for rank 3, so the player reaches rank 3 with 1 + 2 = 3 status
        // points.
        Host.Do(() => Stars.instance.addStars(160, "Mission"));
        // Closes the rank_up message.
        ProgressionScene.Ok();
        Host.Frames(1);
        Assert.Equal((3, 3), (Stars.instance.rank, player.statusPoints));
        Assert.True(player.notification.activeSelf);

        Host.Click(Game.Child(player.gameObject, "PlayerButton"));
        GameObject screen = PlayerScreen.instance.screen;
        Assert.True(screen.activeSelf);
        Assert.False(player.notification.activeSelf);
        GameObject strength = Game.Child(screen, "Strength"), speed = Game.Child(screen, "Speed"), lucky = Game.Child(screen, "Lucky");
        // The third click on strength is refused at the cap of 2, so only 2 points are used; speed
        // takes the last one and luck gets none.
        for (int i = 0; i < 3; i++) Host.Click(Game.Child(strength, "Add"));
        Host.Click(Game.Child(speed, "Add"));
        Host.Click(Game.Child(lucky, "Add"));
        Host.Frames(1);
        Assert.Equal(new[] { "status_strength: 2", "status_speed: 1", "status_lucky: 0" },
            new[] { strength, speed, lucky }.Select(g => g.GetComponent<StatusItem>().text.text));
        Assert.Equal(0, player.statusPoints);
        // Compared to 4 decimal places.
        Assert.Equal(1.2f, player.getDamage(), 4);
        Game.NoErrors();
        Application.Quit();
        // Saved after quitting: strength 2, speed 1, luck 0, no points left.
        Assert.Equal(new[] { 2, 0, 1, 0, 0 }, new[] { "psst=", "psi=", "pss=", "psl=", "pstp=" }.Select(ProgressionScene.Saved));
    }

    // At rank 1 there are 2 slots and Thunder holds one; Cure's first level costs 5 credits (2 are
    // not enough), Fire's costs a spell point and its second needs rank 3.
    [Fact]
    public void SpellsAreLearntWithPointsOrCreditsEquippedWithinTheSlotsAndSaved()
    {
        ProgressionScene.Boot(ProgressionScene.Spells);
        SpellsScreen screen = SpellsScreen.instace;
        GameObject menu = screen.transform.parent.gameObject;
        // Opens a spell's detail screen through its Info button (or keeps the one already open
        // when spell is null), then presses a button on it.
        void Press(string spell, string button)
        {
            if (spell != null) Host.Click(Game.Child(Game.Child(menu, spell + "Item"), "Info"));
            Host.Click(Game.Child(screen.gameObject, button));
            Host.Frames(1);
        }
        Assert.Equal(2, Spells.instance.getSlots());
        Press("Cure", "Upgrade");
        // The player has 2 credits, fewer than Cure's 5.
        Assert.Equal("no_coins", ProgressionScene.Message);
        ProgressionScene.Ok();
        Assert.Equal(("cure", "not_learned"), (screen.nameText.text, screen.levelText.text));
        Host.Do(() => PremiumMoney.instance.add(10));
        Press(null, "Upgrade");
        Assert.Equal("rank 1", screen.levelText.text);
        // 2 + 10 - 5 = 7 credits left.
        Assert.Equal(7, PremiumMoney.instance.money);

        Host.Click(Game.Child(Game.Child(menu, "SkillPoints"), "Trade"));
        Host.Frames(1);
        // The pack costs 3 credits and gives 2 points: 7 - 3 = 4 credits, 0 + 2 = 2 points.
        Assert.Equal((4, 2), (PremiumMoney.instance.money, Player.instance.spellPoints));
        Assert.Equal("2", Game.Child(menu, "SkillPoints").GetComponent<SkillPointsItem>().quantityText.text);
        Press("Fire", "Upgrade");
        Press(null, "Upgrade");
        Assert.Equal("need_rank", ProgressionScene.Message);
        ProgressionScene.Ok();
        // The first Upgrade spent one point; the second needs rank 3 and is refused, so Fire's
        // stored level is still 0 and 1 point is left.
        Assert.Equal((0, 1), (Spells.instance.get("Fire").level, Player.instance.spellPoints));
        Assert.Equal(("rank 1", "Lv. 3"), (screen.levelText.text, screen.nextRankText.text));

        Press(null, "Equip");
        // Thunder and Fire now fill both slots.
        Assert.Equal("2/2", screen.slotsText.text);
        // With no free slot, Cure cannot be equipped.
        Press("Cure", "Equip");
        Assert.Equal("cannot_equip", ProgressionScene.Message);
        ProgressionScene.Ok();
        Press("Thunder", "Unequip");
        Press("Cure", "Equip");
        Assert.Equal(("2/2", false, true), (screen.slotsText.text, screen.equipButton.activeSelf, screen.unequipButton.activeSelf));
        Assert.Equal(new[] { false, true, true }, new[] { "Thunder", "Fire", "Cure" }.Select(n => Game.Child(menu, n + "Item").GetComponent<SpellItem>().equipedCheck.activeSelf));
        // Saved: Fire and Cure equipped, Thunder not; 1 spell point left.
        Assert.Equal(new[] { 0, 0, 0, 1, 0, 1, 1 }, new[] { "spThunder.l=", "spThunder.e=", "spFire.l=", "spFire.e=", "spCure.l=", "spCure.e=", "psp=" }.Select(ProgressionScene.Saved));
        Game.NoErrors();
    }

    // Nothing to reset before a choice; the reset costs 3 credits and reopens the chooser.
    [Fact]
    public void TheAffinityIsChosenOnceResetForCreditsAndChosenAgain()
    {
        MenuManager menu = ProgressionScene.Boot(ProgressionScene.Affinity);
        string folder = Application.persistentDataPath;
        // The reset item in the players menu.
        GameObject chooser = AffinityManager.instance.screen, reset = Game.Child(menu.playersMenu, "Buy");
        var chosen = new List<Element>();
        Host.Click(Game.Child(menu.mainMenu, "PlayersButton"));
        Host.Frames(3);
        Host.Click(reset);
        // With no affinity chosen yet there is nothing to reset, and the 2 credits stay.
        Assert.Equal("already_reset", ProgressionScene.Message);
        ProgressionScene.Ok();
        Assert.Equal(2, PremiumMoney.instance.money);

        Host.Do(() => AffinityManager.instance.get(e => chosen.Add(e)));
        Assert.True(chooser.activeSelf);
        Host.Click(Game.Child(Game.Child(chooser, "Fire"), "Select"));
        // Once an affinity is chosen, get returns it without showing the chooser again.
        Host.Do(() => AffinityManager.instance.get(e => chosen.Add(e)));
        Assert.False(chooser.activeSelf);
        Assert.Equal(new[] { Element.Fire, Element.Fire }, chosen);

        Host.Do(() => PremiumMoney.instance.add(5));
        Host.Click(reset);
        // 2 + 5 - 3 = 4 credits; the reset clears the affinity to None and opens the chooser
        // again.
        Assert.Equal((4, Element.None), (PremiumMoney.instance.money, Player.instance.affinity));
        Assert.True(chooser.activeSelf);
        Host.Do(() => AffinityManager.instance.get(e => chosen.Add(e)));
        Host.Click(Game.Child(Game.Child(chooser, "Water"), "Select"));
        Assert.False(chooser.activeSelf);
        Assert.Equal(new[] { Element.Fire, Element.Fire, Element.Water }, chosen);
        Game.NoErrors();
        Application.Quit();
        // The affinity is saved as the element's number.
        Assert.Equal((int)Element.Water, ProgressionScene.Saved("pa="));

        ProgressionScene.Boot(ProgressionScene.Affinity, folder);
        // After a restart the saved Water comes back through get without the chooser showing.
        Host.Do(() => AffinityManager.instance.get(e => chosen.Add(e)));
        Assert.False(AffinityManager.instance.screen.activeSelf);
        Assert.Equal(Element.Water, chosen.Last());
        Game.NoErrors();
    }
}
