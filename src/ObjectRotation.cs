/*
 * Pairs a rotation component with its per-cell space flags.
 */
using UnityEngine;

[System.Serializable]
public class ObjectRotation
{
    public TileObjectRotation o;
    public bool[] space;
}
