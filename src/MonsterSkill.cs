/*
 * A monster attack. The monster uses it only when chance hits, it has lost at least activeHPLoss
 * of its HP and still has at least disableHP. effectLevel below 0 uses custom and anim.
 */
using System;

[Serializable]
public class MonsterSkill
{
    public EffectType effect;
    public int effectLevel;
    public EffectAttrs custom;
    public int anim;
    public float power;
    public float chance;
    public float activeHPLoss;
    public float disableHP;
}
