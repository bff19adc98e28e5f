/*
 * Scrolls the normal and main texture offsets each frame at speed scaled by m and m2; the local
 * material variable shadows field m, hence this.m.
 */
using UnityEngine;

public class Water : MonoBehaviour {

    public Vector2 speed;
    public float m;
    public float m2;

	// Update is called once per frame
	void Update () {

        Material m = GetComponent<MeshRenderer>().material;
        Vector2 o = m.GetTextureOffset("_NormalTex");

        m.SetTextureOffset("_NormalTex", o + (speed * this.m) * Time.deltaTime);

        o = m.GetTextureOffset("_MainTex");

        m.SetTextureOffset("_MainTex", o + (speed * m2) * Time.deltaTime);

        GetComponent<MeshRenderer>().material = m;
    }
}
