/*
 * Data for a battle event: name, expiry, color, rewards and a battle count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleEventInfo {
	public int dayBattles;
	public string name;
	public DateTime expireDate;
	public Color color;
	public List<BattleEventReward> rewards;
}
