/*
 * Codes of MultiplayerBattleManager.battleMode: 0 is a battle with a friend by invitation (no
 * reward, not announced), 1 a quick online match (PvP coins) and 2 a battle of the battle event
 * (event points). The end of a battle announces every match but the friend ones, and tells
 * whether it was an event battle by comparing with ONLINE, so ONLINE is the event code.
 */
public class MultiplayerBattleMode
{
    public const int SINGLEPLAYER = 0;
    public const int ONLINE = 2;
}
