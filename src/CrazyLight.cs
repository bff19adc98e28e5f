/*
 * At night a sine wave drives the material's _Shadeless value and the light sprite's alpha. By day
 * both are held at zero.
 */
using UnityEngine;

public class CrazyLight : MonoBehaviour {

    public float speed = 1;
    public float intensity = 1;
    public float offset;

    public SpriteRenderer light;

    float startLightAlpha;

    void Start () {
        startLightAlpha = light.color.a;
    }

	void Update () {
        Renderer r = GetComponent<Renderer>();
        Color c = light.color;
        Material m = r.material;

        if (TimeSystem.isNight()) {
            // offset shifts the phase. Negative halves of the wave give 0 here.
            m.SetFloat("_Shadeless", Mathf.Max(0, Mathf.Sin(Time.time * speed + offset) * intensity));
            // Example: with a sine of 0.5 and intensity 2, the clamp gives 1, which yields the
            // full starting alpha.
            c.a = Mathf.Clamp(Mathf.Sin(Time.time * speed + offset) * intensity, 0, 1) * startLightAlpha;
        } else {
            m.SetFloat("_Shadeless", 0);
            c.a = 0;
        }

        light.color = c;
        r.material = m;
    }
}
