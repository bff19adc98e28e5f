/*
 * Keeps a static three-slot table of enabled layers, indexed by each layer's i, so i must be 0 to
 * 2. The instance is set in Awake, and every add or remove raises a flag that isDirt reports once
 * and then clears.
 */
using UnityEngine;

public class EditableLayers : MonoBehaviour
{
    EditableLayer[] layers = new EditableLayer[3];

    bool dirt;

    static EditableLayers e;
    void Awake() { e = this; }

    public static void add(EditableLayer l)
    {
        e.layers[l.i] = l;
        e.dirt = true;
    }

    public static void remove(EditableLayer l)
    {
        e.layers[l.i] = null;
        e.dirt = true;
    }

    public static EditableLayer[] get()
    {
        return e.layers;
    }

    public static bool isDirt()
    {
        if (e.dirt)
        {
            e.dirt = false;
            return true;
        }
        return false;
    }
    
    public static TileMap getMap()
    {
        // Returns the tile map of the first non-empty slot, or null when all three are empty.
        foreach (var layer in e.layers)
            if (layer) return layer.GetComponent<MapLayer>().tileMap;
        return null;
    }

    void Update()
    {
    }
}
