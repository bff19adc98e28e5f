/*
 * Battle effect or spell kind; EffectTypesAttrs sorts them into categories. It travels as an int
 * in replays, and None (0) means "no effect" (a skill slot whose effect is 0 is skipped).
 */
public enum EffectType
{
    None = 0,
    Normal,
    Super,
    Fire,
    Water,
    Metal,
    Thunder,
    Sleep,
    Ice,
    Poison,
    Silence,
    Drain,
    Dark,
    Light,
    Negative,
    Cure,
    Defence,
    MagicDefence,
    Agility,
    Purify
}
