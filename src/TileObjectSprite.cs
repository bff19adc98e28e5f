/*
 * Per-sprite flags that exempt a renderer from the material, order or mask changes made by
 * TileObjectRotation.
 */
using UnityEngine;

public class TileObjectSprite : MonoBehaviour
{
    public bool lockMaterial = false;
    public bool lockOrder = false;
    public bool lockMask = false;

    void Start()
    {

    }

    void Update()
    {

    }
}
