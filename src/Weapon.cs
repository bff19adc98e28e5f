/*
 * Weapon item data with separate day and night damage ranges and a rank; value and off are read
 * from RemoteConfig, with the serialized fields passed as defaults.
 */
using Newtonsoft.Json;
using UnityEngine;

public class Weapon : ItemValues
{
    public int dayMin;
    public int dayMax;
    public int nightMin;
    public int nightMax;
    public int rank;
    public StrokeAnimType strokeAnim;

    [Space]
    public WeaponSkill primary;

    [System.NonSerialized]
    public bool available;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void getDamage(WeaponSkill skill , out int dayMin , out int dayMax , out int nightMin , out int nightMax)
    {
        // The multiplier is 1, so each output equals its stored value after rounding.
        float m = 1;

        dayMin = Mathf.RoundToInt(m * this.dayMin);
        dayMax = Mathf.RoundToInt(m * this.dayMax);
        nightMin = Mathf.RoundToInt(m * this.nightMin);
        nightMax = Mathf.RoundToInt(m * this.nightMax);
    }

    public override int getValue()
    {
        string n = string.IsNullOrEmpty(analyticsName) ? this.name : analyticsName;
        // The key has the form weapon_ + getAnalitycsName() + _value, and the serialized value is
        // passed as the default.
        return RemoteConfig.instance.getInt("weapon_" + getAnalitycsName() + "_value", value);
    }

    public override float getOff()
    {
        string n = string.IsNullOrEmpty(analyticsName) ? this.name : analyticsName;
        return RemoteConfig.instance.getFloat("weapon_" + getAnalitycsName() + "_off", off);
    }
}
