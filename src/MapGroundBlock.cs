/*
 * Holds the ground type read by Map.getGround for this tile.
 */
using UnityEngine;

public class MapGroundBlock : MonoBehaviour {
    
    public MonsterTile tile;

}
