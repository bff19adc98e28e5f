/*
 * Opens a monster detail screen by name. It builds the monster and status views, then rebuilds two
 * icon rows: the distinct special skill effects and the distinct drop items. Both rows are filled
 * from templates after their old children are cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterInfoScreen : MonoBehaviour
{
    public static MonsterInfoScreen instance;

    public GameObject screen;
    public MonsterStatusView statusView;
    public MonsterView monsterView;

    [Space]
    public Transform skillsView;
    public MonsterSkillItem skillItem;
    public Transform dropsView;
    public MapMaterialInfoItem dropItem;


    void Awake()
    {
        instance = this;
    }

    public void show(string name)
    {
        screen.SetActive(true);

        monsterView.Build(name);

        statusView.build(name);

        MonsterValues monster = MonsterAttrs.instance.get(name);

        //Skills
        HashSet<EffectType> skills = new HashSet<EffectType>();
        foreach(MonsterSkill monsterSkill in monster.skills)
        {
            // None and Normal effects are left out, and the HashSet lists an effect shared by
            // several skills only once.
            if(monsterSkill.effect != EffectType.None && monsterSkill.effect != EffectType.Normal)
            {
                skills.Add(monsterSkill.effect);
            }
        }

        while (skillsView.childCount > 0) DestroyImmediate(skillsView.GetChild(0).gameObject);
        // Old icons were removed with DestroyImmediate, which lowers childCount at once, so the
        // clearing while loop ends; a deferred Destroy would never reduce it.
        foreach (EffectType effect in skills)
        {
            MonsterSkillItem item = Instantiate(skillItem.gameObject, skillsView).GetComponent<MonsterSkillItem>();
            item.build(effect);
            item.gameObject.SetActive(true);
        }

        //Drops
        HashSet<string> drops = new HashSet<string>();
        foreach (Drop drop in monster.drops.drops)
        {
            // Distinct item names, so an item dropped by several entries shows once.
            drops.Add(drop.itemName);
        }

        while (dropsView.childCount > 0) DestroyImmediate(dropsView.GetChild(0).gameObject);
        foreach (string itemName in drops)
        {
            MapMaterialInfoItem mapMaterialInfoItem = Instantiate(dropItem.gameObject, dropsView).GetComponent<MapMaterialInfoItem>();
            mapMaterialInfoItem.build(itemName);
            mapMaterialInfoItem.gameObject.SetActive(true);
        }
    }

    public void hide()
    {
        screen.SetActive(false);
    }
}
