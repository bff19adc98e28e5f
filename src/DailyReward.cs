/*
 * One day of the daily reward calendar.
 */
public class DailyReward
{
	public RewardAttr reward;
}
