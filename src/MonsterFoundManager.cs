/*
 * Shows a discovery panel for a monster by name, builds its view and logs the discovery to
 * analytics; hide closes the panel. Awake publishes the instance that other code calls.
 */
using UnityEngine;

public class MonsterFoundManager : MonoBehaviour
{
    public static MonsterFoundManager instance;
    public GameObject screen;
    public MonsterView monsterView;

    private void Awake()
    {
        instance = this;
    }

    public void show(string monsterName)
    {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        screen.SetActive(true);
        monsterView.Build(monsterName);
        Analytics.LogEvent("Monster_discovered", monsterValues.section.ToString(), monsterValues.name, 1);
    }

    public void hide()
    {
        screen.SetActive(false);
    }
}
