// Moving between screens with MenuManager's buttons (through Transition), the deep link of
// the wallet icons, and the Back key. The Game scene is the start's (GameScene).
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{

    /// <summary>
    /// The eight screens of MenuManager; Shown checks them all.
    /// </summary>
    static GameObject[] Screens(MenuManager m)
    {
        return new[] { m.mainMenu, m.worldMenu, m.mySpaceshipMenu, m.mapMenu, m.shopMenu, m.monstersMenu, m.optionsMenu, m.playersMenu };
    }

    static void Shown(MenuManager m, GameObject screen)
    {
        // Exactly one of the eight may be active, and it must be the one given.
        Assert.Equal(new[] { screen }, Screens(m).Where(s => s.activeSelf));
    }

    [Fact]
    public void ButtonsSwitchTheScreenThroughTheTransition()
    {
        MenuManager menu = Game.BootGame();
        Shown(menu, menu.mainMenu);
        GameObject ship = Spaceships.instance.get().gameObject;
        Assert.True(ship.activeInHierarchy);

        Host.Click(Game.Child(menu.mainMenu, "TravelButton"));
        // Right after the click the main menu is still showing and the transition's cover is up;
        // the switch happens two frames later.
        Shown(menu, menu.mainMenu);
        Assert.True(Transition.instance.altCover.activeSelf);
        Host.Frames(2);
        Shown(menu, menu.worldMenu);
        Assert.False(Transition.instance.altCover.activeSelf);
        // The ship is hidden while the world menu shows, and shown again on the way back to the
        // main menu.
        Assert.False(ship.activeInHierarchy);
        Assert.True(menu.background.activeSelf);

        Host.Click(Game.Child(menu.worldMenu, "BackButton"));
        Host.Frames(2);
        Shown(menu, menu.mainMenu);
        Assert.True(ship.activeInHierarchy);
        Assert.False(menu.background.activeSelf);

        Host.Click(Game.Child(menu.mainMenu, "ShopButton"));
        Host.Frames(2);
        Shown(menu, menu.shopMenu);
        Host.Click(Game.Child(menu.shopMenu, "BackButton"));
        Host.Frames(2);

        // The wallet icon's deep link opens the shop screen.
        Money.instance.click();
        Host.Frames(2);
        Shown(menu, menu.shopMenu);
        // Of the shop's 8 pages, only page 7 is active.
        Assert.Equal(new[] { 7 }, Enumerable.Range(0, 8).Where(i => menu.shopSwap.pages[i].activeSelf));
        Game.NoErrors();
    }

    [Fact]
    public void BackKeyGoesBackOrAsksToQuit()
    {
        MenuManager menu = Game.BootGame();
        MsgManager msg = Object.FindObjectsOfType<MsgManager>().Single();
        Host.Click(Game.Child(menu.mainMenu, "OptionsButton"));
        Host.Frames(2);
        Shown(menu, menu.optionsMenu);
        // Asking for the screen that is already showing starts no transition cover.
        menu.goOptionsMenu();
        Assert.False(Transition.instance.cover.activeSelf);

        // Cancel on a sub-screen returns to the main menu without a message.
        Host.Press("Cancel");
        Host.Frames(3);
        Shown(menu, menu.mainMenu);
        Assert.False(msg.screen.activeSelf);

        // Cancel on the main menu asks to quit instead.
        Host.Press("Cancel");
        Host.Frames(1);
        Assert.True(msg.screen.activeSelf);
        Assert.Equal("quit", msg.text.text);
        Host.Click(msg.noButton);
        Host.Frames(1);
        Assert.False(msg.screen.activeSelf);
        // Answering No closes the box and does not quit.
        Assert.False(Host.quit);

        Host.Press("Cancel");
        Host.Frames(1);
        Host.Click(msg.yesButton);
        Assert.True(Host.quit);
        Game.NoErrors();
    }
}
