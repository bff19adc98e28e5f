using UnityEngine;

/// <summary>
/// Shakes the object by rotating it about its local z axis around a rest rotation, with an
/// amplitude that fades to zero over the duration.
/// </summary>
public class Shake : MonoBehaviour
{
    float intensity;
    float frequency;
    float duration;

    float t;

    Quaternion r0 = Quaternion.identity;

    float speed;

    bool started;

    /// <summary>
    /// Restarts the clock at 0 so Update begins shaking, after returning the object to its rest
    /// rotation.
    /// </summary>
    public void shake(float i, float f, float d)
    {
        intensity = i;
        duration = d;
        frequency = f;
        t = 0;
        transform.rotation = r0;
    }

    /// <summary>
    /// Captures the rest rotation on the first call only, then cancels any running shake by setting
    /// t to duration.
    /// </summary>
    public void start()
    {
        if (!started)
        {
            r0 = transform.rotation;
            started = true;
        }

        transform.rotation = r0;
        t = duration;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.unscaledDeltaTime;

        if (t < duration)
        {
            transform.rotation = r0;
            // The angle is sin(t * f) * i * 22.5 degrees scaled by 1 - t/d. For example, intensity
            // 1 at half the duration peaks at 11.25°.
            transform.Rotate(Vector3.forward, Mathf.Sin(t * frequency) * intensity * 22.5f * ((1 - t / duration)), Space.Self);
        }
    }

    void OnEnable()
    {
        start();
    }
}
