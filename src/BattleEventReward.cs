/*
 * A battle event reward: given once the player's event points reach points.
 */
public class BattleEventReward
{
	public int points;
	public RewardAttr reward;
}
