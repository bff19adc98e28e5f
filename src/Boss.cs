/*
 * Shows a map's boss object once the map's unlocked area reaches the boss area and that boss is
 * not yet defeated. Start registers the component with the current map, so the map can call show
 * later. A click opens the boss screen, whose callback starts a hunt. Winning hides the boss,
 * records the defeat and announces the next map; either result forces a save.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss : MonoBehaviour
{
    public GameObject boss;
    public Transform center;

    // Use this for initialization
    void Start()
    {
        MapValues map = Maps.instance.get();
        Maps.instance.getMap().setBoss(this);
        // For example, areaUnlocked 3 with bossArea 3 shows the boss, while areaUnlocked 2 keeps
        // it hidden.
        boss.SetActive(map.areaUnlocked >= map.bossArea && !Bosses.instance.isDefeated(map.bossName));
    }

    public void show()
    {
        boss.SetActive(true);
    }

    void OnClick()
    {
        MapValues map = Maps.instance.get();
        MissionAttrs mission = new MissionAttrs();

        mission.nameText = "boss_name_" + map.bossName;
        mission.text = "boss_desc_" + map.bossName;
        mission.mission = map.bossMission;

        BossScreen.show(this, delegate { battle(); });
    }

    void battle()
    {
        MapValues map = Maps.instance.get();
        MonsterCatchManager.startHunt(map.bossName, (win) =>
        {
            if (win)
            {
                MonsterValues attrs = MonsterAttrs.instance.get(map.bossName);

                boss.SetActive(false);
                Bosses.instance.defeat(map.bossName);
                Analytics.LogEvent("Boss_Defeat", map.bossName, 1);

                Maps.instance.get(Maps.instance.getMap().name);
                MsgManager.show(string.Format(TextLang.get("boss_defeated"), attrs.showName, Maps.instance.getNext(map.name).showName), MsgMode.Msg);
            }
            else
            {
                Analytics.LogEvent("Boss_Lose", map.bossName, 1);
            }

            // This runs after a win or a loss, so the defeat flag is persisted straight away.
            SecurePrefs.instance.forceSave();
        });
    }
}
