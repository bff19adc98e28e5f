/*
 * A single trophy group that TrophysPlace moves into position; place sets its child sprites' layer
 * and consecutive orders, so offset 20 with three sprite children gives 20, 21, 22.
 */
using UnityEngine;

public class Trophys : MonoBehaviour {

    public static Trophys instance;

	// Use this for initialization
	void Awake () {
        instance = this;
	}
	
    public void place(Vector3 pos , string layerName , int layerOffset)
    {
        transform.position = pos;

        int offsetL = layerOffset;
        int count = transform.childCount;

        for (int i = 0; i < count; ++i)
        {
            Transform ch = transform.GetChild(i);
            SpriteRenderer s = ch.GetComponent<SpriteRenderer>();
            if (s != null)
            {
                s.sortingLayerName = layerName;
                s.sortingOrder = offsetL++;
            }
        }
    }

}
