/*
 * Keeps the global game clock in hours, starting at 6 and advancing speed hours per unscaled
 * second. It derives each map's local time by multiplying by that map's timeScale and wrapping to
 * 24. The static accessors rely on the instance stored in Awake. It also publishes a smoothed
 * night factor as the _Night shader global. The clock is persisted through SecurePrefs using the
 * SaveLoad cycle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeSystem : SaveLoad
{

    public float speed;

    static TimeSystem t;

    float time;
    float night;

    bool loaded;

    private void Awake()
    {
        t = this;
        time = 6;
    }

    private void FixedUpdate()
    {
        // Each fixed step moves night one tenth of the way toward 1 at night or 0 by day, so
        // shader changes fade in over several steps.
        night += ((TimeSystem.isNight() ? 1 : 0) - night) / 10.0f;
    }

    public override void Update()
    {
        // Calling base.Update keeps the 60-second autosave running.
        base.Update();

        time = time + speed * Time.unscaledDeltaTime;

        Shader.SetGlobalFloat("_Night", night);
    }

    public static float getGlobalTime()
    {
        return t.time;
    }

    public static float getTime()
    {
        MapValues v = Maps.instance.get();

        // Returns 0 when Maps has no current MapValues.
        if (v == null)
            return 0;

        // For example, a global time of 15 with timeScale 2 gives 30, which wraps to 6.
        return Mathf.Repeat(v.timeScale * t.time, 24);
    }

    public static float getTime(string name)
    {
        MapValues v = Maps.instance.get(name);

        if (v == null)
            return 0;

        return Mathf.Repeat(v.timeScale * t.time, 24);
    }

    public static int getDay()
    {
        MapValues v = Maps.instance.get();

        if (v == null)
            return 0;

        // For example, a global time of 30 with timeScale 1 is day 1.
        return Mathf.FloorToInt((v.timeScale * t.time) / 24.0f);
    }

    public static float getTimeFactor()
    {
        return getTime() / 24.0f;
    }

    public static float getTimeFactor(string name)
    {
        return getTime(name) / 24.0f;
    }

    public static bool isNight()
    {
        float time = getTime();

        // Night means before 05:00 or after 19:00 in map-local time.
        return (time < 5 || time > 19);
    }

    public static bool isNight(string name)
    {
        float time = getTime(name);
        return (time < 5 || time > 19);
    }

    /// <summary>
    /// t is in minutes, so 125 gives "2:05".
    /// </summary>
    public static string getFormatedTime(int t)
    {
        int h = t / 60;
        int m = t % 60;

        return h + ":" + m.ToString("00");
    }

    /// <summary>
    /// t is a day fraction. For example, 0 gives 12 am, 0.25 gives (6 + 11) % 12 + 1 = 6 am, 0.5
    /// gives 12 pm, and 0.75 gives 6 pm.
    /// </summary>
    public static int getHour(float t, out bool am)
    {
        int h = 0;
        am = false;
        if (t < 0.5)
        {
            h = ((int)(t * 24) + 11) % 12 + 1;
            am = true;

        }
        else
        {
            h = ((int)((t - 0.5f) * 24) + 11) % 12 + 1;
            am = false;
        }
        return h;
    }

    public static void setToDay()
    {
        MapValues v = Maps.instance.get();

        if (v == null)
            return;

        // Sets the global time so local time is 06:00. This also brings getDay back to 0.
        t.time = 6 / v.timeScale;
    }

    public static void setToNight()
    {
        MapValues v = Maps.instance.get();

        if (v == null)
            return;

        t.time = 20 / v.timeScale;
    }

    public override void save()
    {
        // Without a completed load, a save from OnDisable before Start would replace the stored
        // time with the default of 6.
        if (!loaded)
            return;
        SecurePrefs.instance.set("time", time, false);
    }
    public override void load()
    {
        // The current time is the fallback when nothing is stored yet.
        time = SecurePrefs.instance.getFloat("time", time, false);

        loaded = true;
    }
}
