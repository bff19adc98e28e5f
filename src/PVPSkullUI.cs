/*
 * Shows the player name of the PVPSkull on the tile object, looking the component up each frame
 * until it is found and then reusing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPSkullUI : TileObjectUI
{
    public Text text;
    PVPSkull s;

    public override void Update()
    {
        if (this.s == null)
        {
            this.s = o.GetComponent<PVPSkull>();
        }
        if(this.s != null)
        {
            text.text = this.s.playerName;
        }
    }
}
