/*
 * Rarity tier of a monster species. Real tiers start at 1 and are contiguous, because
 * MonsterAttrs reads monsterRarityAttrs[(int)rarity - 1]; None (0) means "no rarity" (no bait in
 * use). Common is the lowest tier, Alpha, under another name: the tutorial lets through only
 * monsters of rarity Common or lower.
 */
public enum MonsterRarity
{
    None = 0,
    Alpha = 1,
    Common = Alpha,
    Beta = 2,
    Gamma = 3,
    Delta = 4,
    Omega = 5,
    Lendary = 6
}
