/*
 * Registers with the current map and opens the battle event screen on click.
 */
using UnityEngine;

public class PVPKing : MonoBehaviour {
    
    private void Start() {
        Maps.instance.getMap().setKing(this);
    }

    private void OnClick() {
        BattleEventManager.instance.show();
    }

}
