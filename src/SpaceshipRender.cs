/*
 * When enabled with bake data, it puts the baked day and night textures on its material and scales
 * itself to the baked bounds' width and height.
 */
using UnityEngine;

public class SpaceshipRender : MonoBehaviour
{
    [HideInInspector]
    public BakeSpaceshipData bakeData;

    private void OnEnable()
    {
        if (bakeData == null)
            return;

        Renderer r = GetComponent<Renderer>();
        r.material.SetTexture("_Tex", bakeData.dayTex);
        r.material.SetTexture("_LightTex", bakeData.nightTex);

        Bounds bo = bakeData.bounds;

        transform.localScale = new Vector3(bo.size.x , bo.size.y , 1);
    }
}
