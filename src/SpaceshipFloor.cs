/*
 * One floor of the spaceship: it toggles its TileMap mask and base sprite between the normal and
 * edit views, reports whether the TileMap has loaded, and collects the CraftTables under it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpaceshipFloor : MonoBehaviour {
    public GameObject baseSprite;
    public bool underground;
    public bool showBase = true;

    // Use this for initialization
    void Start () {
	
	}

    public void showAll()
    {
        GetComponent<TileMap>().setMask(true);

        if (baseSprite != null)
            baseSprite.SetActive(showBase);
    }

    public void showInEdit()
    {
        GetComponent<TileMap>().setMask(false);

        if (baseSprite != null)
            baseSprite.SetActive(true);
    }

    // Update is called once per frame
    void Update () {
	
	}

    public bool loaded()
    {
        return GetComponent<TileMap>().loaded();
    }

    public void getCraftTables(List<CraftTable> tables)
    {
        // Passing true includes inactive children, so tables on hidden floors are still collected.
        tables.AddRange(GetComponentsInChildren<CraftTable>(true));
    }
}
