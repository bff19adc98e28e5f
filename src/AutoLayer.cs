/*
 * Walks this transform's hierarchy depth-first and hands out rising sort orders on one sorting
 * layer. A Renderer takes one slot, MapLayer reserves 999, SubShipport 99 and TrophysPlace 9.
 */
using UnityEngine;

public class AutoLayer : MonoBehaviour {

    public string layerID;

    void build(Transform t, ref int layer) {
        Renderer r = t.GetComponent<Renderer>();
        if (r != null) {
            r.sortingLayerName = layerID;
            // Example: a root Renderer gets 0, a child MapLayer gets offset 1, and the next
            // Renderer gets 1000.
            r.sortingOrder = layer;
            layer++;
        }
        MapLayer m = t.GetComponent<MapLayer>();
        if (m != null) {
            m.spriteLayer = layerID;
            m.layerOffset = layer;
            layer += 999;
        }

        SubShipport s = t.GetComponent<SubShipport>();
        if (s != null) {
            s.layerName = layerID;
            s.layerOffset = layer;
            layer += 99;
        }

        TrophysPlace tp = t.GetComponent<TrophysPlace>();
        if (tp != null) {
            tp.layerName = layerID;
            tp.layerOffset = layer;
            layer += 9;
        }

        int cnt = t.childCount;
        for (int i = 0; i < cnt; i++) {
            Transform c = t.GetChild(i);
            build(c, ref layer);
        }
    }

    /// <summary>
    /// Call this again after the hierarchy changes, since orders are only assigned here.
    /// </summary>
    public void updateLayers() {
        int layer = 0;
        build(transform, ref layer);
    }
}
