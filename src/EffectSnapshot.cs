/*
 * A frozen, already scaled copy of an effect carried by a battle action. It is a value type, so an
 * action that never sets it still reads as EffectType.None with zero values.
 */
public struct EffectSnapshot
{
	public EffectType e;
	public float damage;
	public float poisonDamage;
	public float power;
	public int turns;
	public int anim;
}
