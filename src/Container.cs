/*
 * Handles a click on a container tile object. If its tile's area is unlocked, it processes the
 * drops, removes itself from its map layer and destroys itself. Otherwise it shows a locked-area
 * error.
 */
using UnityEngine;

public class Container : MonoBehaviour
{
    public Drops drops;

    // Use this for initialization
    void Start()
    {

    }

    public void OnClick()
    {
        TileObject to = GetComponent<TileObject>();
        if (Maps.instance.getMap().areaUnlocked(to.i, to.j))
        {
            drops.process(true, true);
            TileMapLayer layer = (TileMapLayer)GetComponent<TileObject>().map;
            layer.removeObject(GetComponent<TileObject>());
            Destroy(this.gameObject);
        }
        else
        {
            MsgManager.showError(TextLang.get("area_locked"));
        }
    }
}
