/*
 * Moves a cloud sprite in one direction at constant speed. It fades in until it passes maxPos
 * along that direction, then fades out and destroys itself once fully transparent.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public GameObject origin;
    public float alphaSpeed = 1;

    Vector2 maxPos;
    Vector2 dir;
    float speed;
    int layer;

    public void set(Vector2 pos, Vector2 maxPos, Vector2 dir, float speed)
    {
        // Subtracting origin's local position puts that point, rather than the transform's pivot,
        // at pos.
        transform.position = (Vector3) pos - origin.transform.localPosition;
        this.maxPos = maxPos;
        this.dir = dir.normalized;
        this.speed = speed;
        this.layer = layer;
        var sr = GetComponentInChildren<SpriteRenderer>();
        Color c = sr.color;
        c.a = 0;
        sr.color = c;
    }

    // Update is called once per frame
    void Update()
    {
        var sr = GetComponentInChildren<SpriteRenderer>();
        // Lower clouds get a higher sorting order, so they draw on top. For example, y = -2 gives
        // an order of 4.
        sr.sortingOrder = (int) (-transform.position.y / 0.5f);

        transform.position += (Vector3) dir * speed * Time.deltaTime;

        // A positive dot product means the cloud has moved past maxPos in the direction of travel.
        if (Vector2.Dot((Vector2)transform.position - maxPos, dir) > 0) 
        {
            Color c = sr.color;
            c.a -= alphaSpeed * Time.deltaTime;
            sr.color = c;
            if (c.a <= 0f)
                Destroy(gameObject);
        } else
        {
            Color c = sr.color;
            c.a = Mathf.Min(1, c.a + alphaSpeed * Time.deltaTime);
            sr.color = c;
        }
    }
}
