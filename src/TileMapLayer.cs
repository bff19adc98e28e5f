/*
 * Implements a layer where one object covers a footprint of lines by cols cells, chosen by
 * getSpace, and every covered cell in map points to that same object. Placement checks bounds,
 * needs every groundSpaces layer except index groundType to have something under each footprint
 * cell, and lets a new object take a cell only from an object with a higher priority value; add
 * destroys what it displaces. Any change marks the layer dirty, and the next Update renumbers draw
 * order so that objects in the next rows and lower columns around a footprint cell are numbered
 * first.
 */
using UnityEngine;
using UnityEngine.Rendering;

using System.Collections.Generic;

public class TileOrder
{
    public TileObject o;
    public int order;
}

public class TileMapLayer: MapLayer
{
    [Space]
    public MapLayer[] groundSpaces;

    List<TileObject> toRemove = new List<TileObject>();

    bool dirty;
    int[,] priority;

    /// <summary>
    /// The grids are allocated in Awake so they exist before MapLayer.Start places objects.
    /// </summary>
    void Awake()
    {
        map = new TileObject[tileMap.lines, tileMap.cols];
        priority = new int[tileMap.lines, tileMap.cols];

        updateMap();
    }

    void updateMap()
    {
        dirty = true;
    }

    /// <summary>
    /// Draw order is recomputed at most once per frame, however many changes marked the layer.
    /// </summary>
    void Update()
    {
        if (!dirty) return;

        updateDrawOrder();      

        dirty = false;
    }

    /// <summary>
    /// Greedy ordering: each outer round scans objects in list order, gives the next number n to
    /// the first unvisited object with no unvisited neighbour in its checked cells, then starts a
    /// new round. With k objects this is at most k rounds of k scans, and visited is keyed by each
    /// object's anchor cell.
    /// </summary>
    void updateDrawOrder()
    {
        bool[,] visited = new bool[tileMap.lines, tileMap.cols];

        int n = 0;
        int v;
        for (v = 0; v < objects.Count; v++)
        {
            int i;
            for (i = 0; i < objects.Count; i++)
            {
                if (visited[objects[i].i, objects[i].j]) continue;

                bool valid = true;
                for (int a = objects[i].i; valid && a < objects[i].i + objects[i].lines; a++)
                    for (int b = objects[i].j; b < objects[i].j + objects[i].cols; b++)
                    {                        
                        if (objects[i].getSpace(a - objects[i].i, b - objects[i].j))
                        {
                            // For h from 0 to the object's height, the three checked cells step
                            // one row down and one column left. For cell (2,5) and height 1:
                            // (3,5), (3,4), (2,4), then (4,4), (4,3), (3,3).
                            for (int h = 0; h < objects[i].height + 1; h++)
                            {
                                TileObject o = getObject(a + 1 + h, b - h);
                                // The object itself is ignored, since a multi-cell object fills
                                // several of these cells.
                                if (o != null && o != objects[i] && !visited[o.i, o.j])
                                {
                                    valid = false;
                                    break;
                                }

                                o = getObject(a + 1 + h, b - h - 1);
                                if (o != null && o != objects[i] && !visited[o.i, o.j])
                                {
                                    valid = false;
                                    break;
                                }

                                o = getObject(a + h, b - h - 1);
                                if (o != null && o != objects[i] && !visited[o.i, o.j])
                                {
                                    valid = false;
                                    break;
                                }
                            }

                            // The breaks above leave only the h loop; this one leaves the column
                            // loop, and the valid test in the row loop's condition ends that loop
                            // too.
                            if (!valid) break;
                        }
                    }

                if (valid)
                {
                    visited[objects[i].i, objects[i].j] = true;
                    objects[i].setDrawOrder(SortingLayer.NameToID(spriteLayer), layerOffset, n);
                    n++;

                    break;
                }
            }

            // Stops once every object is numbered; a round that finds no valid object leaves n
            // unchanged.
            if (n >= objects.Count) break;
        }

        // Objects still unnumbered, such as two that each block the other, get no new order, and a
        // message is printed.
        if (n < objects.Count) print("draw order problem");
    }

    /// <summary>
    /// Clears only cells that still point to o, so a cell now held by another object is left alone;
    /// off-grid cells are skipped.
    /// </summary>
    void remove(TileObject o)
    {
        objects.Remove(o);

        for (int i = o.i; i < o.i + o.lines; i++)
            for (int j = o.j; j < o.j + o.cols; j++)
            {
                if (i < 0 || i >= tileMap.lines || j < 0 || j >= tileMap.cols) continue;

                if (o.getSpace(i - o.i, j - o.j))
                {
                    if (map[i, j] == o)
                        map[i, j] = null;
                }
            }
    }

    /// <summary>
    /// Two passes: first every object already in o's footprint is removed from the grid and
    /// destroyed, then the footprint cells are pointed at o.
    /// </summary>
    void add(TileObject o)
    {
        objects.Add(o);

        for (int i = o.i; i < o.i + o.lines; i++)
            for(int j = o.j; j < o.j + o.cols; j++)
            {
                if (i < 0 || i >= tileMap.lines || j < 0 || j >= tileMap.cols) continue;

                if (o.getSpace(i - o.i, j - o.j))
                {
                    if (map[i, j] != null)
                    {
                        GameObject ol = map[i, j].gameObject;
                        remove(map[i, j]);
                        // The displaced object's cells are cleared by remove before its GameObject
                        // is destroyed; Unity carries out Destroy at the end of the frame.
                        Destroy(ol);
                    }
                }
            }

        for (int i = o.i; i < o.i + o.lines; i++)
            for (int j = o.j; j < o.j + o.cols; j++)
            {
                if (i < 0 || i >= tileMap.lines || j < 0 || j >= tileMap.cols) continue;

                if (o.getSpace(i - o.i, j - o.j))
                    map[i, j] = o;
            }
    }

    /// <summary>
    /// Only footprint cells where getSpace is true are tested, so a shape may extend past the grid
    /// where it has no space.
    /// </summary>
    public override bool validObject(TileObject o, int i, int j, int rotation = 0)
    {
        for (int a = i; a < i + o.lines; a++)
            for (int b = j; b < j + o.cols; b++)
            {
                if (o.getSpace(a - i, b - j, rotation))
                {
                    if (a < 0 || a >= tileMap.lines || b < 0 || b >= tileMap.cols)
                        return false;

                    // Each ground layer except index groundType must have an object under the
                    // cell, and null entries are skipped; with two ground layers and groundType 0,
                    // only groundSpaces[1] is checked.
                    for (int l = 0; l < groundSpaces.Length; l++)
                        if (l != o.groundType) {
                            if (groundSpaces[l] != null && groundSpaces[l].map[a, b] == null) return false;
                        }

                    // A lower priority value wins: a cell can be taken only when the new object's
                    // priority is below the occupant's. Equal priority blocks, so an object still
                    // on the grid is never valid over its own cells; that is why moveObject and
                    // rotateObject remove it first.
                    if (map[a, b] != null && o.priority >= map[a, b].priority)
                        return false;
                }
            }

        return true;
    }

    public override bool validObject(TileObject o)
    {
        return validObject(o, o.i, o.j, o.rotation);
    }

    public override bool objectInside(TileObject o, int i, int j, int rotation = 0)
    {
        for (int a = i; a < i + o.lines; a++)
            for (int b = j; b < j + o.cols; b++)
            {
                if (o.getSpace(a - i, b - j, rotation))
                {
                    if (a < 0 || a >= tileMap.lines || b < 0 || b >= tileMap.cols)
                        return false;
                }
            }

        return true;
    }

    public override bool objectInside(TileObject o)
    {
        return objectInside(o, o.i, o.j, o.rotation);
    }

    public override void removeObject(TileObject o)
    {
        if (o == null) return;
        remove(o);
        o.map = null;
        updateMap();
    }

    /// <summary>
    /// setObject runs before add because add reads o.i and o.j to fill the footprint.
    /// </summary>
    public override void placeObject(TileObject o, int i, int j, int r = 0)
    {
        if (o == null || !validObject(o, i, j, r)) return;

        o.map = this;

        o.transform.SetParent(gameObject.transform);
        o.gameObject.SetActive(true);
        o.updateMaterial();
            
        setObject(o, i, j, r);
        add(o);
    }

    public override void moveObject(TileObject o, int i, int j)
    {
        if (o == null) return;

        // o leaves the grid first so its own cells do not fail the priority test; if the target is
        // invalid, it goes back unchanged to its old place.
        remove(o);
        updateMap();

        if (!validObject(o, i, j, o.rotation))
        {
            add(o);
            updateMap();
            return;
        }

        setObject(o, i, j, o.rotation);
        add(o);
    }

    void setObject(TileObject o, int i, int j, int r)
    {
        o.i = i; o.j = j;
        o.rotation = r;        

        // With centerOrigin the position moves half the footprint along both axes; a 2 by 3 object
        // moves by 1.5*width + 1*height.
        o.transform.position = o.tileToWorld(i, j)
            + (o.centerOrigin ? (Vector3)((TileSize.width) * o.cols * 0.5f + (TileSize.height) * o.lines * 0.5f) : Vector3.zero);
        o.updateSprite();

        updateMap();
    }

    public override void rotateObject(TileObject o)
    {
        if (o == null) return;

        remove(o);
        updateMap();

        // Keeps rotating until validObject accepts the shape at its current cell, skipping
        // rotations that do not fit there.
        do
        {
            o.rotate();
        } while (!validObject(o));
        
        add(o);
        updateMap();
    }
}
