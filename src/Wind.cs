/*
 * Sways the object about the world z axis around the rotation captured on first enable. The angle
 * is sin(t × frequency × i) × intensity × i × 22.5°, where i is Perlin noise clamped to 0.33..1
 * and offset by position so nearby objects differ. For example, intensity 1 and i 1 give ±22.5°.
 */
using UnityEngine;

public class Wind : MonoBehaviour {
    public float intensity;
    public float frequency;

    private float t;
    private float speed;

    private bool started;
    private Quaternion r0 = Quaternion.identity;
    
    private void Update()
    {
        t += Time.deltaTime;

        float i = Mathf.Clamp(Mathf.PerlinNoise(t / 10 , (transform.position.y + transform.position.x) / 10), 0.33f, 1);

        float f2 = frequency * i;
        float d = intensity * i;

        // Resetting to r0 first keeps the rotations from adding up frame after frame.
        transform.rotation = r0;
        
        transform.Rotate(Vector3.forward, Mathf.Sin(t * f2 ) * d * 22.5f, Space.World);
    }

    public void start()
    {
        if (!started)
        {
            r0 = transform.rotation;
            started = true;
        }

        transform.rotation = r0;
    }

    private void OnEnable()
    {
        start();
    }
}
