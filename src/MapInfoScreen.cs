/*
 * Fills a map info screen for the current map in Maps: its display name, a translated hint, and
 * two icon rows. The first row lists materials dropped by mineable objects on the map, the second
 * those dropped by monsters of the map's section. Both rows are cleared and rebuilt from the
 * itemBase template on every show. HashSets are used so each item name appears once per row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapInfoScreen : MonoBehaviour
{
    public static MapInfoScreen instance;

    public GameObject screen;

    [Space]
    public Text nameText;
    public Transform mapView;
    public Transform monsterView;
    public MapMaterialInfoItem itemBase;

    public Text hintText;


    void Awake()
    {
        instance = this;
    }

    public void show()
    {
        screen.SetActive(true);

        nameText.text = Maps.instance.get().showName;
        // The translated "hint" label and the map's translated hint key are joined across a line
        // break.
        hintText.text = TextLang.get("hint") + ":\n" + TextLang.get(Maps.instance.get().hintText);

        //map
        HashSet<string> material = new HashSet<string>();
        // Only tile objects carrying a MineObject contribute drops; others are skipped.
        List<TileObject> objects =  Maps.instance.getMap().objects.getObjects();
        foreach (TileObject to in objects)
        {
            MineObject mo = to.GetComponent<MineObject>();
            if(mo != null)
            {
                foreach(Drop drop in mo.drops.drops)
                {
                    material.Add(drop.itemName);
                }
            }
        }
        //monster
        HashSet<string> materialMob = new HashSet<string>();
        MonsterSection section = Maps.instance.getMap().section;
        // Monsters are matched to the map by comparing their section with the map's section.
        foreach (MonsterValues mv in MonsterAttrs.instance.monstersAttrs)
        {
            if(mv.section == section)
            {
                foreach (Drop drop in mv.drops.drops)
                {
                    materialMob.Add(drop.itemName);
                }
            }
        }


        // Destroy is deferred until the end of the frame, so childCount and the indices stay fixed
        // while the loop visits every old child.
        for (int i = 0; i < mapView.childCount; i++) Destroy(mapView.GetChild(i).gameObject);
        for (int i = 0; i < monsterView.childCount; i++) Destroy(monsterView.GetChild(i).gameObject);


        foreach (string name in material)
        {
            // Clones copy the template's active state, so each is activated after build sets its
            // sprite.
            MapMaterialInfoItem mapMaterialInfoItem = Instantiate(itemBase.gameObject, mapView).GetComponent<MapMaterialInfoItem>();
            mapMaterialInfoItem.build(name);
            mapMaterialInfoItem.gameObject.SetActive(true);
        }

        foreach (string name in materialMob)
        {
            MapMaterialInfoItem mapMaterialInfoItem = Instantiate(itemBase.gameObject, monsterView).GetComponent<MapMaterialInfoItem>();
            mapMaterialInfoItem.build(name);
            mapMaterialInfoItem.gameObject.SetActive(true);
        }
    }

    public void hide()
    {
        screen.SetActive(false);
    }
}
