/*
 * Keeps this object next to a UI rect every frame: it takes the world corners of the target's
 * RectTransform, or of one of its children, and places itself at the centre or on an edge
 * midpoint. set() chooses which edge and turns the sprite to match.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

    public GameObject target;
    public float xOffset;
    public float yOffset;
    /// <summary>
    /// -1 uses the target's own RectTransform; any other value picks that direct child by index.
    /// </summary>
    public int child = -1;

    Vector3[] corners = new Vector3[4];

    /// <summary>
    /// Runs the placement at once so the arrow is already in position on the first frame it is
    /// enabled.
    /// </summary>
    void OnEnable () {
        Update ();
    }

    void Update () {
        // With no target the corners from the last update are kept, so the arrow stays on the last
        // rect it followed, or on the origin if it never had one.
        if (target != null) {
            if (child == -1) {
                target.GetComponent<RectTransform> ().GetWorldCorners (corners);
            } else {
                target.transform.GetChild (child).GetComponent<RectTransform> ().GetWorldCorners (corners);
            }
        }

        // Negative-infinite extents make the first Encapsulate snap the bounds onto that corner
        // instead of growing from the origin.
        Bounds r = new Bounds (Vector3.zero, Vector3.one * float.NegativeInfinity);
        foreach (Vector3 c in corners) {
            r.Encapsulate (c);
        }

        // Offsets are in half-extents. Right (xOffset 1) lands on the right edge midpoint, and Up
        // (yOffset -1) flips Vector3.down so the arrow lands on the top edge.
        transform.position = r.center + Vector3.right * r.extents.x * xOffset + Vector3.down * r.extents.y * yOffset;
    }

    public void set (GameObject target, ArrowDir dir) {
        this.target = target;

        switch (dir) {
            case ArrowDir.Left:
                xOffset = -1;
                yOffset = 0;
                transform.rotation = Quaternion.Euler (0, 0, 0);
                break;
            case ArrowDir.Right:
                xOffset = 1;
                yOffset = 0;
                transform.rotation = Quaternion.Euler (0, 0, 180);
                break;
            case ArrowDir.Up:
                xOffset = 0;
                yOffset = -1;
                transform.rotation = Quaternion.Euler (0, 0, 270f);
                break;
            case ArrowDir.Down:
                xOffset = 0;
                yOffset = 1;
                transform.rotation = Quaternion.Euler (0, 0, 90);
                break;
            case ArrowDir.Center:
                xOffset = 0;
                yOffset = 0;
                transform.rotation = Quaternion.Euler (0, 0, 0);
                break;
        }
    }
}
