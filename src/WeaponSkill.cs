/*
 * A weapon's attack: its effect (by level of the effects table, or the custom numbers and anim
 * when effectLevel is below 0), the chance the effect lands and the effect's power.
 */
using System;

[Serializable]
public class WeaponSkill
{
    public string name;
    public float accuracy;
    public EffectType effect;
    public int effectLevel;
    public EffectAttrs custom;
    public int anim;
    public int power;
}
