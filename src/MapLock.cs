/*
 * One entry in the map selection. On enable it shows the lock icon and greyscale effect if Maps
 * reports the map as locked, and sets the map's display name. Each frame it switches the day and
 * night images and the top colour from TimeSystem, and updates the hour label. go() opens the map
 * menu or refuses with an error.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLock : MonoBehaviour
{
    public string mapName;

    public GameObject lockImage;
    public Text nameText;
    public Text timeText;

    public Image dayImage;
    public Image nightImage;
    public Image topImage;
    public Color dayColor;
    public Color nightColor;

    int lastHour;

    void OnEnable()
    {
        bool locked = Maps.instance.isLocked(mapName);
        lockImage.gameObject.SetActive(locked);
        if(locked)
            GetComponent<BlackWhiteGroup>().set();
        else
            GetComponent<BlackWhiteGroup>().reset();

        nameText.text = Maps.instance.get(mapName).showName;
    }

    void Update()
    {
        bool isNigh = TimeSystem.isNight(mapName);
        dayImage.gameObject.SetActive(!isNigh);
        nightImage.gameObject.SetActive(isNigh);
        topImage.color = isNigh ? nightColor : dayColor;

        bool am = false;
        int h = TimeSystem.getHour(TimeSystem.getTimeFactor(mapName), out am);
        // The label is only rebuilt when the hour changes; for example h = 7 with am true gives
        // "7am".
        if (h != lastHour)
        {
            timeText.text = h + (am?"am":"pm");
            lastHour = h;
        }
    }

    public void go()
    {
        MapValues mapValues = Maps.instance.getPrev(mapName);
        // Entry is refused only when a previous map exists and this map is still locked. The error
        // names the previous map's boss first and the previous map second, in that argument order.
        if(mapValues != null && Maps.instance.isLocked(mapName))
        {
            MsgManager.showError(string.Format(TextLang.get("need_boss"), MonsterAttrs.instance.get(mapValues.bossName).showName, mapValues.showName));
            return;
        }
        MenuManager.instance.goMapMenu(mapName);
    }
    public void commingSoon()
    {
        MsgManager.show(TextLang.get("map_coming_soon"), MsgMode.Msg, null, null, 0);
    }
}
