/*
 * Switches between the top-level menus through Transition and remembers where Back should lead.
 * Awake hides every menu and the background, and Start opens the main menu. Each go method changes
 * state only when Transition.Play accepts the switch. Update handles the Cancel button: it closes
 * the topmost back target, or on the main menu asks whether to quit. A lock counter shows a lock
 * screen and blocks Cancel while any lock is held.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;

    public GameObject transition;

    public GameObject mainScreen;
    public GameObject background;

    public GameObject mainMenu;
    public GameObject worldMenu;
    public GameObject mySpaceshipMenu;
    public GameObject mapMenu;

    public GameObject shopMenu;
    public GameObject monstersMenu;
    public GameObject optionsMenu;
    public GameObject playersMenu;
    public GameObject lockScreen;

    public SwapMenu shopSwap;
    public SwapMenu monsterSwap;

    /// <summary>
    /// Nested lock count; each lockActions needs a matching unlockActions, or the lock screen stays
    /// up.
    /// </summary>
    private int lockCount;
    /// <summary>
    /// Method name of the menu above the current one; only its nullness is read here, and null
    /// means the main menu.
    /// </summary>
    private string back;

    /// <summary>
    /// Callback for the quit question; only a yes answer quits.
    /// </summary>
    static System.Action<bool> quitOnYes = (bool yes) =>
    {
        if (yes)
            Application.Quit();
    };

    void Awake()
    {
        instance = this;

        transition.SetActive(true);
        mainMenu.SetActive(false);
        worldMenu.SetActive(false);
        mySpaceshipMenu.SetActive(false);
        mapMenu.SetActive(false);
        shopMenu.SetActive(false);
        monstersMenu.SetActive(false);
        optionsMenu.SetActive(false);
        playersMenu.SetActive(false);

        background.SetActive(false);

        BackButton.reset();
    }

    void Start()
    {
        Transition.start(mainMenu);
    }

    public void lockActions()
    {
        lockCount++;
        lockScreen.SetActive(lockCount != 0);
    }

    public void unlockActions()
    {
        lockCount--;
        lockScreen.SetActive(lockCount != 0);
    }

    public void showMainScreen()
    {
        if (!mainScreen.activeSelf)
            mainScreen.SetActive(true);
    }

    public void hideMainScreen()
    {
        if (mainScreen.activeSelf)
            mainScreen.SetActive(false);
    }

    public void showBackground()
    {
        if (!background.activeSelf)
            background.SetActive(true);
    }

    public void hideBackground()
    {
        if (background.activeSelf)
            background.SetActive(false);
    }

    void Update()
    {
        // BackHide targets come first, then BackButton, and the quit prompt appears only on the
        // main menu.
        if (Input.GetButtonDown("Cancel") && TutorialManager.isFinish() && lockCount == 0)
        {
            if (BackHide.isBack())
            {
                BackHide.back();
            }
            else if (BackButton.isBack())
            {
                BackButton.back();
            }
            else if (back == null)
            {
                MsgManager.show(TextLang.get("quit"), MsgMode.Ask, null, quitOnYes);
            }
        }
    }

    void go()
    {
        MsgManager.forceHide();
    }

    public void goMainMenu()
    {
        // Nothing changes when Transition.Play refuses, for example while a transition is running.
        if (Transition.Play(mainMenu))
        {
            go();
            back = null;
            Analytics.LogScreen("Main_Menu");
            TutorialManager.instance.set("MainMenu");
        }
    }

    public void goWorldMenu()
    {
        if (Transition.Play(worldMenu, true))
        {
            go();
            back = "goMainMenu";
            Analytics.LogScreen("World_Map");
            TutorialManager.instance.set("WorldMenu");
        }
    }

    public void goMyBoatMenu()
    {
        if (Transition.Play(mySpaceshipMenu))
        {
            go();
            back = "goMainMenu";
            Analytics.LogScreen("My_Spaceship");
            TutorialManager.instance.set("MySpaceship");
        }
    }

    public void goMapMenu(string name)
    {
        if (Transition.Play(mapMenu))
        {
            go();
            back = "goWorldMenu";
            // The map is shown after the transition starts, and the analytics and tutorial keys
            // use the name Maps reports rather than the argument.
            Maps.instance.showMap(name);
            Analytics.LogScreen("Map_" + Maps.instance.getMapName());
            TutorialManager.instance.set("Map" + Maps.instance.getMapName());
        }
    }

    public void goFishsMenu()
    {
        if (Transition.Play(monstersMenu))
        {
            go();
            back = "goMainMenu";
            Analytics.LogScreen("Fish_Menu");
            TutorialManager.instance.set("MonstersMenu");
        }
    }

    public void goShopMenu()
    {
        if (Transition.Play(shopMenu))
        {
            go();
            back = "goMainMenu";
            Analytics.LogScreen("Shop_Menu");
            TutorialManager.instance.set("ShopMenu");
        }
    }

    public void goOptionsMenu()
    {
        if (Transition.Play(optionsMenu))
        {
            go();
            back = "goMainMenu";
            Analytics.LogScreen("Options_Menu");
            TutorialManager.instance.set("OptionsMenu");
        }
    }

    public void goPlayersMenu()
    {
        if (Transition.Play(playersMenu))
        {
            go();
            back = "goMainMenu";
            Analytics.LogScreen("Players_Menu");
            TutorialManager.instance.set("PlayersMenu");
        }
    }

    /// <summary>
    /// location is "screen,tab,pos", for example "2,1,0.5" opens the shop and calls shopSwap.set(1,
    /// 0.5). All three parts must be present even for screens that ignore tab and pos, pos always
    /// uses '.' as decimal point, and unknown screen numbers do nothing.
    /// </summary>
    public void goDirect(string location)
    {
        string[] sp = location.Split(',');
        int screen = int.Parse(sp[0]);
        int tab = int.Parse(sp[1]);
        float pos = float.Parse(sp[2], System.Globalization.CultureInfo.InvariantCulture);

        switch (screen)
        {
            case 0: goMainMenu(); break;
            case 1: goMyBoatMenu(); break;
            case 2: goShopMenu(); shopSwap.set(tab, pos); break;
            case 3: goFishsMenu(); monsterSwap.set(tab, pos); break;
            case 4: goWorldMenu(); break;
            case 5: goOptionsMenu(); break;
        }
    }
}
