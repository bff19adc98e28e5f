/*
 * In-map HUD with a button row and three panels (cabins, weapons, drops), chosen by an integer
 * mode. Mode 0 shows the button row with no panel, modes 1 to 3 show one panel with the row
 * hidden, and -1 marks buttons hidden from outside. Each Update works out which panels are
 * available, drops back to mode 0 if the open panel is not, and only calls SetActive when a state
 * differs. OnEnable enters the map through Maps, and OnDisable exits it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapScreen : MonoBehaviour
{
    public static MapScreen instance;

    public GameObject cabinsView;
    public GameObject weaponsView;
    public GameObject dropsView;

    [Space]
    public GameObject buttons;
    public GameObject cabinsButton;
    public GameObject weaponsButton;
    public GameObject dropsButton;
    public GameObject sailButton;
    public GameObject exitButton;

    [Space]
    public GameObject mapNameView;
    public Text mapNameText;

    [Space]
    public GameObject pvpView;

    [Space]
    public DynamicList huntCabinList;
    public DynamicList dropsList;

    /// <summary>
    /// 0 is the button row, 1 cabins, 2 weapons, 3 drops, and -1 means the buttons are hidden by
    /// hideButtons.
    /// </summary>
    int mode = 0;

    /// <summary>
    /// Start already runs Update on the first enable, so OnEnable only calls it directly on later
    /// enables.
    /// </summary>
    bool first = false;
    Vector3 pos0, pos1;

    int lastYouScore;
    int lastOpponentScore;
    int lastTime;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Update();
    }

    void Update()
    {
        bool activeCabins = false;
        // Cabins are offered only outside MultiplayerSocial view mode, on non-PVP maps, and when
        // at least one listed cabin has a count above zero.
        if (!MultiplayerSocial.instance.isView() && !Maps.instance.getMap().isPVP)
        {
            foreach (string name in huntCabinList.names)
            {
                if (ItemsAttrs.instance.get(name).count > 0)
                {
                    activeCabins = true;
                    break;
                }
            }
        }

        // More than one available weapon is needed, so a single weapon hides the weapons button.
        bool activeWeapons = ItemsAttrs.instance.countAvailables(ItemType.Weapon) > 1 && !MultiplayerSocial.instance.isView();
        bool activeDrops = false;
        if (!MultiplayerSocial.instance.isView())
        {
            foreach (string name in dropsList.names)
            {
                if (ItemsAttrs.instance.get(name).count > 0)
                {
                    activeDrops = true;
                    break;
                }
            }
        }



        // An open panel that stops being available closes back to the button row.
        if (mode == 1 && !activeCabins) mode = 0;
        if (mode == 2 && !activeWeapons) mode = 0;
        if (mode == 3 && !activeDrops) mode = 0;

        
        if(cabinsButton.activeSelf != activeCabins) cabinsButton.SetActive(activeCabins);
        if(weaponsButton.activeSelf != activeWeapons) weaponsButton.SetActive(activeWeapons);
        if (dropsButton.activeSelf != activeDrops) dropsButton.SetActive(activeDrops);

        // Mode -1 matches none of these branches, so panels and buttons are left as they are while
        // hidden.
        if (mode == 0)
        {
            if (cabinsView.activeSelf) cabinsView.SetActive(false);
            if (weaponsView.activeSelf) weaponsView.SetActive(false);
            if (dropsView.activeSelf) dropsView.SetActive(false);

            if (!buttons.activeSelf) buttons.SetActive(true);
        }

        if (mode == 1)
        {
            if (cabinsView.activeSelf != activeCabins) cabinsView.SetActive(activeCabins);
            if (weaponsView.activeSelf) weaponsView.SetActive(false);
            if (dropsView.activeSelf) dropsView.SetActive(false);

            if (buttons.activeSelf) buttons.SetActive(false);
        }

        if (mode == 2)
        {
            if (cabinsView.activeSelf) cabinsView.SetActive(false);
            if (weaponsView.activeSelf != activeWeapons) weaponsView.SetActive(activeWeapons);
            if (dropsView.activeSelf) dropsView.SetActive(false);

            if (buttons.activeSelf) buttons.SetActive(false);
        }
        if (mode == 3)
        {
            if (cabinsView.activeSelf) cabinsView.SetActive(false);
            if (weaponsView.activeSelf) weaponsView.SetActive(false);
            if (dropsView.activeSelf != activeDrops) dropsView.SetActive(activeDrops);

            if (buttons.activeSelf) buttons.SetActive(false);
        }
    }

    /// <summary>
    /// Pressing the same button again returns to mode 0; the other two select methods behave the
    /// same way.
    /// </summary>
    public void selectSpaceships()
    {
        if (mode != 1)
            mode = 1;
        else
            mode = 0;
    }

    public void selectWeapons()
    {
        if (mode != 2)
            mode = 2;
        else
            mode = 0;
    }

    public void selectDrops()
    {
        if (mode != 3)
            mode = 3;
        else
            mode = 0;
    }

    /// <summary>
    /// Static, so the instance must already have run Awake.
    /// </summary>
    public static void selectNone()
    {
        instance.mode = 0;
    }

    public void hide()
    {
        instance.mode = 0;
    }

    public void unlockArea()
    {
        // Unlocks the next area; for example, with areaUnlocked at 2, area 3 is unlocked.
        Maps.instance.getMap().unlockArea(Maps.instance.get().areaUnlocked + 1);
    }

    public static void hideButtons()
    {
        if (instance != null)
        {
            // Order matters here. Mode 0 lets Update close any panel, then the row is hidden and
            // mode becomes -1 so later Updates do not show it again.
            selectNone();
            instance.Update();
            instance.buttons.SetActive(false);
            instance.mode = -1;
        }
    }

    public static void showButtons()
    {
        if (instance != null)
        {
            instance.buttons.SetActive(true);
            // An open panel is kept; only the hidden state -1 is turned back into 0.
            if (instance.mode == -1) instance.mode = 0;
        }
    }

    void OnEnable()
    {
        mode = 0;
        Maps.instance.showMap();

        buttons.SetActive(true);

        Map map = Maps.instance.getMap();
        mapNameText.text = Maps.instance.getMapName();

        pvpView.SetActive(map.isPVP);

        MainCamera.resetSize();


        if (first)
        {
            Update();
        }
        first = true;
    }

    void OnDisable()
    {
        Maps.instance.exitMap();
        // Leaving the screen exits the map and clears any hidden-buttons state.
        showButtons();
    }
}
