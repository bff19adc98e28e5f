/*
 * Serializable boss data filled in when a mission requirement is parsed as a boss.
 */
using System;

[Serializable]
public class MissionBossInfo {
    public string name;
    public string showName;

    public float damageFactor;
    public float powerFactor;
    public float HPFactor;
}
