/*
 * Base of the screen overlays a tile object shows (CraftTableUI, PVPSkullUI). Manager creates one
 * per active UI slot of the object: onlySelected overlays exist only while the object is selected,
 * alignObject ones follow the object on screen. Update refreshes what the overlay shows.
 */
using UnityEngine;

public class TileObjectUI : MonoBehaviour
{
    public TileObject o;
    public bool onlySelected;
    public bool alignObject;

    public virtual void Update()
    {
    }
}
