/*
 * Numbers of one level of a battle effect (an element of Effect.levels / monsterLevels, or a
 * skill's custom effect).
 */
using System;

[Serializable]
public class EffectAttrs
{
	public float damage;
	public float poisonDamage;
	public float power;
	public float accuracy;
	public int minTurns;
	public int maxTurns;
}
