/*
 * Holds per-map settings: display texts, boss data, the previous map and a time scale. getTime
 * multiplies the global game time by that scale, so a scale of 2 doubles it.
 */
using System;
using UnityEngine;

public class MapValues : MonoBehaviour
{
    public string name;
	public string showName;
	public string hintText;
	public string analyticsName;
    [Space]
    public string bossName;
    public int bossArea;
    public string bossMission;

    public string prev;

    public float timeScale = 1f;

    [NonSerialized]
    public int areaUnlocked;
    [NonSerialized]
    public bool intro;

    public float getTime()
    {
        return TimeSystem.getTime() * timeScale;
    }
}
