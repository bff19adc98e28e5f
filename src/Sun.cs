/*
 * Tints the scene by time of day. In mode 0 it samples the gradient at TimeSystem's time factor,
 * and other modes use white. The result sets the global _LightColor, and the camera background
 * becomes waterColor multiplied by it channel by channel.
 */
using UnityEngine;

public class Sun : MonoBehaviour {

    public Gradient colors;
    public bool onlyDay;

    public Color waterColor;

    private int mode;

    private void Awake()
    {
        s = this;
    }

    private void Update()
    {
        Color c = Color.white;
        if(mode == 0)
        {
            float f = TimeSystem.getTimeFactor();
            c = colors.Evaluate(f);
        }

        Shader.SetGlobalColor("_LightColor", c);

        Camera.main.backgroundColor = new Color(waterColor.r * c.r , waterColor.g * c.g , waterColor.b * c.b , 1);
    }

    private static Sun s;
    public static void setMode(int i)
    {
        s.mode = i;
    }
}
