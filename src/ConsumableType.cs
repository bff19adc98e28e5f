/*
 * What a consumable does: a bait that boosts one monster rarity, or an item that turns the time
 * to day or to night (usable only when it is not already so).
 */
public enum ConsumableType
{
    Bait,
    Day,
    Night
}
