/*
 * Kind of a mission requirement parsed from its text.
 */
public enum RequireType
{
    Monster,
    Item,
    MonsterSize,
    Available,
    OneOfEach,
    AllRarity,
    Boss
}
