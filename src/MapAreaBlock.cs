/*
 * Holds the area index read by Map.getArea for this tile.
 */
using UnityEngine;

public class MapAreaBlock : MonoBehaviour {

	public int area;

}
