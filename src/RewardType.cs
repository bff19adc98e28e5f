/*
 * Kind of a mission, daily or event reward. Daily rewards are saved by number, so the numbers
 * stay fixed. Item (0) is any item given by name, and the default of a new RewardAttr.
 */
public enum RewardType
{
    Item = 0,
    Coins = 1,
    Credits = 2,
    PvPCoins = 3,
    EventPoints = 4,
    XP = 5,
    Card = 6,
    Event = 7
}
