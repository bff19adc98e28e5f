/*
 * Bobs the object along dir between its rest position and rest + 2 * size * dir, using (sin + 1) *
 * size.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Floating : MonoBehaviour
{

    public float size;
    public float speed;

    public Vector2 dir = Vector2.up;

    Vector3 pos;
    Vector3 centerLocal;
    bool start;

    void Update()
    {
        // The rest position is captured on the first Update, so movement starts one frame later.
        if (!start)
        {
            pos = transform.localPosition;
            start = true;
        }
        else
        {
            transform.localPosition = pos + (Vector3)(dir * (Mathf.Sin(Time.time * speed) + 1) * size);
        }
    }

    public void reset()
    {
        transform.localPosition = pos;
    }
}
