/*
 * Defines the common base for tile layers. Each layer finds its TileMap in a parent, keeps a grid
 * map of placed TileObjects plus a list of them, and leaves the placement rules to subclasses
 * through the abstract validity, place, move and rotate methods. On Start it places a copy of each
 * tilePlace entry that passes validObject and then, if fill is set, a copy of fill in every cell
 * validObject still allows. The map grid is allocated by the subclasses in their Awake, so it
 * exists before Start or any lookup.
 */
using UnityEngine;
using UnityEngine.Rendering;

using System;
using System.Collections.Generic;

[System.Serializable]
public class TilePlace
{
    public int i, j, r;
    public TileObject tile;
}

public abstract class MapLayer : MonoBehaviour
{
    TileMap _tileMap;
    /// <summary>
    /// Cached lazily from the nearest TileMap on this object or its parents; the setter replaces
    /// the cached value.
    /// </summary>
    public TileMap tileMap
    {
        get
        {
            if (_tileMap == null)
                _tileMap = GetComponentInParent<TileMap>();
            return _tileMap;
        }
        set { _tileMap = value; }
    }

    public abstract bool validObject(TileObject o, int i, int j, int rotation = 0);
    public abstract bool validObject(TileObject o);

    public abstract bool objectInside(TileObject o, int i, int j, int rotation = 0);
    public abstract bool objectInside(TileObject o);

    public abstract void removeObject(TileObject o);
    public abstract void placeObject(TileObject o, int i, int j, int r = 0);
    public abstract void moveObject(TileObject o, int i, int j);
    public abstract void rotateObject(TileObject o);

    [System.NonSerialized]
    public TileObject[,] map;

    [Space]
    public TileObject fill;

    [Space]
    public TilePlace[] tilePlace;

    [Space]
    public string[] baseTiles;

    protected List<TileObject> objects = new List<TileObject>();
    public string spriteLayer;
    public int layerOffset;

    void Start()
    {
        List<TileObject> aux = new List<TileObject>();
        foreach (var i in tilePlace)
            if (validObject(i.tile, i.i, i.j, i.r))
            {
                aux.Add(Instantiate(i.tile.gameObject).GetComponent<TileObject>());
                placeObject(aux[aux.Count - 1], i.i, i.j, i.r);
            }

        // Fill runs after the explicit placements, so validObject already sees them and fill only
        // goes where they leave room.
        if (fill != null)
            for (int i = 0; i < tileMap.lines; i++)
                for (int j = tileMap.cols - 1; j >= 0; j--)
                    if (validObject(fill, i, j, 0))
                    {
                        aux.Add(Instantiate(fill.gameObject).GetComponent<TileObject>());
                        placeObject(aux[aux.Count - 1], i, j, 0);
                    }
    }

    void Update()
    {
        
    }

    public List<TileObject> getObjects()
    {
        return objects;
    }

    public TileObject getObject(Vector2 p)
    {
        // Scans rows from 0 upward and columns from the last down, returning the first occupied
        // cell whose object contains p; an object spanning several cells can be reached through
        // any of them.
        for(int i = 0; i < tileMap.lines; i++)
            for(int j = tileMap.cols - 1; j >= 0; j--)
                if (map[i, j] != null && map[i, j].pointInside(p))
                    return map[i, j];
        return null;
    }

    public TileObject getObject(int i, int j)
    {
        // Out-of-grid coordinates return null instead of indexing outside the array.
        if (!tileMap.validTile(i, j)) return null;
        return map[i, j];
    }

    /// <summary>
    /// True when every occupied cell's object reports loaded, so an empty grid counts as loaded.
    /// </summary>
    public bool loaded()
    {
        for (int i = 0; i < tileMap.lines; i++)
            for (int j = tileMap.cols - 1; j >= 0; j--)
                if (map[i, j] != null && !map[i, j].loaded()) return false;
        return true;
    }

    public void setMask(bool mask)
    {
        foreach (var o in objects)
            o.setMask(mask);
    }
}
