/*
 * On Start, moves the shared Trophys group to this object's position and sorting layer.
 */
using UnityEngine;

public class TrophysPlace : MonoBehaviour {

    public string layerName;
    public int layerOffset;

    // Use this for initialization
    void Start () {

        if (Trophys.instance != null)
            Trophys.instance.place(this.transform.position, layerName, layerOffset);
	}
}
