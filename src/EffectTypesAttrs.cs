/*
 * Serves per-level battle effect numbers from an inspector-filled effects table, through one scene
 * instance set in Awake. Lookups by type build a dictionary on first use, and the level overloads
 * pick the player or monster level array, then return only the field that fits the effect type.
 * The same getters exist for raw attribute records and for snapshots. getSnapshot rolls turns and
 * scales every value by a multiplier so battle code can keep a fixed copy. The remaining
 * predicates sort effect types into categories, and two methods compare an effect's element
 * against the element weakness table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Effect
{
	public string name;
	public EffectType effect;
	public Element element;
	public string showName;
	public Sprite sprite;
	public Sprite battleIcon;
	public EffectAttrs[] levels;
	public EffectAttrs[] monsterLevels;
	public bool repeat;
	public int cooldown;
}

public class EffectTypesAttrs : MonoBehaviour
{
	public static EffectTypesAttrs instance;
	public Effect[] effects;
	[Space] Dictionary<EffectType, Effect> hash;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The lookup is built once from effects, so later edits to that array are not seen; when two
	/// entries share a type the last one wins. An unknown type prints a message and returns null.
	/// </summary>
	public Effect get(EffectType e)
	{
		if (hash == null)
		{
			hash = new Dictionary<EffectType, Effect>();
			foreach (var effect in effects)
				hash[effect.effect] = effect;
		}

		if (!hash.ContainsKey(e))
		{
			print(e.ToString() + " not exists!");
			return null;
		}
		return hash[e];
	}

	/// <summary>
	/// An unknown type yields a fresh EffectAttrs instead of null. Otherwise level must be a valid
	/// index into monsterLevels or levels, or the array access throws.
	/// </summary>
	public EffectAttrs get(EffectType e, int level, bool isMonster = false)
	{
		var effect = get(e);
		if (effect == null)
			return new EffectAttrs();
		return isMonster ? get(e).monsterLevels[level] : get(e).levels[level];
	}

	/// <summary>
	/// Only types accepted by isDamage read the damage field; every other type returns 0 without
	/// touching the table.
	/// </summary>
	public float getDamage(EffectType e, int level, bool isMonster = false)
	{
		if (isDamage(e)) return get(e, level, isMonster).damage;
		return 0;
	}

	public float getPoisonDamage(EffectType e, int level, bool isMonster = false)
	{
		if (isPoisonDamage(e)) return get(e, level, isMonster).poisonDamage;
		return 0;
	}

	/// <summary>
	/// A negative level returns 0 before any indexing; Cure, Drain and Light all read power as
	/// their healing amount.
	/// </summary>
	public float getCure(EffectType e, int level, bool isMonster = false)
	{
		if (level < 0) return 0;
		if (e == EffectType.Cure) return get(e, level, isMonster).power;
		if (e == EffectType.Drain || e == EffectType.Light) return get(e, level, isMonster).power;

		return 0;
	}

	/// <summary>
	/// Each single-stat getter returns power only for the one type that owns that stat: Defence,
	/// Ice for physical weakness, Dark for magic weakness, MagicDefence and Agility.
	/// </summary>
	public float getDefence(EffectType e, int level, bool isMonster = false)
	{
		if (e == EffectType.Defence) return get(e, level, isMonster).power;
		return 0;
	}

	public float getPhysicalWeakness(EffectType e, int level, bool isMonster = false)
	{
		if (e == EffectType.Ice) return get(e, level, isMonster).power;
		return 0;
	}

	public float getMagicWeakness(EffectType e, int level, bool isMonster = false)
	{
		if (e == EffectType.Dark) return get(e, level, isMonster).power;
		return 0;
	}

	public float getMagicDefence(EffectType e, int level, bool isMonster = false)
	{
		if (e == EffectType.MagicDefence) return get(e, level, isMonster).power;
		return 0;
	}

	/// <summary>
	/// Like getCure, this guards a negative level, which the other level getters do not.
	/// </summary>
	public float getAgility(EffectType e, int level, bool isMonster = false)
	{
		if (level < 0) return 0;
		if (e == EffectType.Agility) return get(e, level, isMonster).power;
		return 0;
	}

	/// <summary>
	/// These overloads apply the same type filter to a record the caller has already fetched, so
	/// they never index a level array.
	/// </summary>
	public float getDamage(EffectType e, EffectAttrs attrs)
	{
		if (isDamage(e)) return attrs.damage;
		return 0;
	}

	public float getPoisonDamage(EffectType e, EffectAttrs attrs)
	{
		if (isPoisonDamage(e)) return attrs.poisonDamage;
		return 0;
	}

	public float getCure(EffectType e, EffectAttrs attrs)
	{
		if (e == EffectType.Cure) return attrs.power;
		if (e == EffectType.Drain || e == EffectType.Light) return attrs.power;

		return 0;
	}

	public float getDefence(EffectType e, EffectAttrs attrs)
	{
		if (e == EffectType.Defence) return attrs.power;
		return 0;
	}

	public float getPhysicalWeakness(EffectType e, EffectAttrs attrs)
	{
		if (e == EffectType.Ice) return attrs.power;
		return 0;
	}

	public float getMagicWeakness(EffectType e, EffectAttrs attrs)
	{
		if (e == EffectType.Dark) return attrs.power;
		return 0;
	}

	public float getMagicDefence(EffectType e, EffectAttrs attrs)
	{
		if (e == EffectType.MagicDefence) return attrs.power;
		return 0;
	}

	public float getAgility(EffectType e, EffectAttrs attrs)
	{
		if (e == EffectType.Agility) return attrs.power;
		return 0;
	}

	/// <summary>
	/// Snapshot values were already scaled by getSnapshot's multiplier, so these return them
	/// unchanged after the type filter.
	/// </summary>
	public float getDamage(EffectSnapshot effect)
	{
		if (isDamage(effect.e)) return effect.damage;
		return 0;
	}

	public float getPoisonDamage(EffectSnapshot effect)
	{
		if (isPoisonDamage(effect.e)) return effect.poisonDamage;
		return 0;
	}

	public float getCure(EffectSnapshot effect)
	{
		if (effect.e == EffectType.Cure || effect.e == EffectType.Drain || effect.e == EffectType.Light) return effect.power;

		return 0;
	}

	public float getDefence(EffectSnapshot effect)
	{
		if (effect.e == EffectType.Defence) return effect.power;
		return 0;
	}

	public float getPhysicalWeakness(EffectSnapshot effect)
	{
		if (effect.e == EffectType.Ice) return effect.power;
		return 0;
	}

	public float getMagicWeakness(EffectSnapshot effect)
	{
		if (effect.e == EffectType.Dark) return effect.power;
		return 0;
	}

	public float getMagicDefence(EffectSnapshot effect)
	{
		if (effect.e == EffectType.MagicDefence) return effect.power;
		return 0;
	}

	public float getAgility(EffectSnapshot effect)
	{
		if (effect.e == EffectType.Agility) return effect.power;
		return 0;
	}

	/// <summary>
	/// At most one of the six power getters is non-zero for any type, so the sum selects the right
	/// stat. For example, Defence with attrs.power 20 and power 1.5 gives power 30 and damage 0.
	/// Fire passes both isDamage and isPoisonDamage, so it carries both damage values. The integer
	/// Random.Range excludes its upper bound, hence maxTurns + 1, which makes the roll inclusive;
	/// None always gets 0 turns.
	/// </summary>
	public EffectSnapshot getSnapshot(EffectType e, EffectAttrs attrs, float power = 1, int anim = 0)
	{
		return new EffectSnapshot
		{
			e = e,
			damage = getDamage(e, attrs) * power,
			poisonDamage = getPoisonDamage(e, attrs) * power,
			power = (getDefence(e, attrs) + getMagicDefence(e, attrs) +
			         getPhysicalWeakness(e, attrs) + getMagicWeakness(e, attrs) +
			         getAgility(e, attrs) + getCure(e, attrs)) * power,
			turns = e == EffectType.None ? 0 : UnityEngine.Random.Range(attrs.minTurns, attrs.maxTurns + 1),
			anim = anim
		};
	}

	/// <summary>
	/// An unknown type reaches getSnapshot as a fresh EffectAttrs from the level lookup.
	/// </summary>
	public EffectSnapshot getSnapshot(EffectType e, int level, float power = 1, bool isMonster = false, int anim = 0)
	{
		return getSnapshot(e, get(e, level, isMonster), power, anim);
	}

	/// <summary>
	/// Light counts as a drain here and also heals through getCure.
	/// </summary>
	public bool isDrain(EffectType e)
	{
		return e == EffectType.Drain || e == EffectType.Light;
	}

	/// <summary>
	/// Fire, Dark and Light also belong to other categories, so one effect can both damage and
	/// apply another stat.
	/// </summary>
	public bool isDamage(EffectType e)
	{
		return (e == EffectType.Fire || e == EffectType.Super || e == EffectType.Water ||
		        e == EffectType.Metal || e == EffectType.Dark || e == EffectType.Light);
	}

	public bool isPoisonDamage(EffectType e)
	{
		return (e == EffectType.Fire || e == EffectType.Poison || e == EffectType.Thunder);
	}

	public bool isRepeat(EffectType e)
	{
		return (e == EffectType.Thunder);
	}

	/// <summary>
	/// Ice is treated as a sleep effect, as well as a physical weakness.
	/// </summary>
	public bool isSleep(EffectType e) {
		return e == EffectType.Sleep || e == EffectType.Ice;
	}

	public bool isSelfEffect(EffectType e) {
		return e == EffectType.Cure || 
			   e == EffectType.Defence || e == EffectType.MagicDefence || e == EffectType.Agility ||
			   e == EffectType.Drain || e == EffectType.Purify || e == EffectType.Light;
	}

	/// <summary>
	/// Drain and Light are in both this set and isSelfEffect, and None counts as an opponent
	/// effect.
	/// </summary>
	public bool isOponentEffect(EffectType e) {
		return e == EffectType.None ||
			   e == EffectType.Normal || e == EffectType.Super || e == EffectType.Fire ||
		       e == EffectType.Water || e == EffectType.Metal || e == EffectType.Thunder ||
		       e == EffectType.Sleep || e == EffectType.Ice || e == EffectType.Poison || e == EffectType.Silence ||
		       e == EffectType.Drain || e == EffectType.Dark || e == EffectType.Light || e == EffectType.Negative;
	}

	public bool isBuff(EffectType e) {
		return e == EffectType.Agility || e == EffectType.Defence || e == EffectType.MagicDefence;
	}

	public bool isDebuff(EffectType e) {
		return e == EffectType.Fire || e == EffectType.Poison || e == EffectType.Sleep || e == EffectType.Silence ||
			   e == EffectType.Dark || e == EffectType.Ice;
	}

	/// <summary>
	/// Thunder is absent here and is labelled "repeat" instead through isRepeat.
	/// </summary>
	public bool isTurns(EffectType e) {
		return e == EffectType.Sleep || e == EffectType.Fire || e == EffectType.Defence || e == EffectType.MagicDefence || e == EffectType.Agility || e == EffectType.Ice ||
		       e == EffectType.Poison || e == EffectType.Silence || e == EffectType.Dark;
	}

	public bool isPhysicalDamage(EffectType e) {
		return e == EffectType.Metal || e == EffectType.Light;
	}

	public bool isPhysicalWeakness(EffectType e) {
		return e == EffectType.Ice;
	}

	public bool isMagicWeakness(EffectType e) {
		return e == EffectType.Dark;
	}

	public bool isPurify(EffectType e) {
		return e == EffectType.Purify;
	}

	public bool isNegative(EffectType e) {
		return e == EffectType.Negative;
	}

	/// <summary>
	/// Reads the player level array only, because isMonster is left at its default.
	/// </summary>
	public float getExtraDamage(EffectType e, int level)
	{
		if (level < 0) return 0;
		if (e == EffectType.Ice) return get(e, level).power;
		return 0;
	}

	/// <summary>
	/// The damage check comes first, so Fire returns its direct damage and not its poison damage;
	/// only Poison and Thunder reach the poison branch.
	/// </summary>
	public float getGenericDamage(EffectType e, int level)
	{
		if (level < 0) return 0;
		if (isDamage(e)) return getDamage(e, level);
		if (isPoisonDamage(e)) return getPoisonDamage(e, level);
		return 0;
	}

	public float getGenericDefence(EffectType e, int level)
	{
		if (level < 0) return 0;
		if (e == EffectType.Defence) return getDefence(e, level);
		if (e == EffectType.MagicDefence) return getMagicDefence(e, level);
		return 0;
	}

	/// <summary>
	/// Codes: 1 damage, 2 defence, 3 cure, 4 agility, 5 extra damage, 6 Purify or Negative. Every
	/// other type, including Normal, Super, Sleep, Silence and Drain, gives 0.
	/// </summary>
	public int getPowerType(EffectType e)
	{
		if (e == EffectType.Fire || e == EffectType.Poison || e == EffectType.Thunder || e == EffectType.Water || e == EffectType.Metal || e ==  EffectType.Light || e == EffectType.Dark) return 1;
		if (e == EffectType.Defence || e == EffectType.MagicDefence) return 2;
		if (e == EffectType.Cure) return 3;
		if (e == EffectType.Agility) return 4;
		if (e == EffectType.Ice) return 5;
		if (e == EffectType.Purify || e == EffectType.Negative) return 6;
		return 0;
	}

	/// <summary>
	/// Defence and agility show the raw value plus its reduction share 1 - 100/(100 + value). For
	/// example, defence 50 gives 1 - 100/150, which rounds to "50(33%)". Ice, type 5, turns power
	/// 0.25 into "25%". Types 0 and 6 give an empty string.
	/// </summary>
	public string powerToString(EffectType e, int level, int power)
	{
		var type = getPowerType(e);
		if (type == 1) return Mathf.RoundToInt(getGenericDamage(e, level) * power) + "";
		if (type == 2)
		{
			var defence = getGenericDefence(e, level) * power;
			return Mathf.RoundToInt(defence) + "(" + Mathf.RoundToInt((1 - 100/(100 + defence)) * 100) + "%)";
		}
		if (type == 3) return Mathf.RoundToInt(getCure(e, level) * power) + "";
		if (type == 4)
		{
			var agili = getAgility(e, level) * power;
			return Mathf.RoundToInt(agili) + "(" + Mathf.RoundToInt((1 - 100 / (100 + agili)) * 100) + "%)";
		}
		if (type == 5) return Mathf.RoundToInt(getExtraDamage(e, level) * power * 100) + "%";
		return string.Empty;
	}

	/// <summary>
	/// Returns the label that matches getPowerType; types 0 and 6 give an empty string.
	/// </summary>
	public string powerName(EffectType e)
	{
		var type = getPowerType(e);
		if (type == 1) return "damage";
		if (type == 2) return "defence";
		if (type == 3) return "cure";
		if (type == 4) return "agility";
		if (type == 5) return "extra_damage";
		return string.Empty;
	}

	public string turnsName(EffectType e)
	{
		if (isRepeat(e)) return "repeat";
		return "turns";
	}

	/// <summary>
	/// True when the effect's element is listed as strong over the given element. None on either
	/// side is never stronger. The effect type must be in the table, because the result of
	/// get(effect) is dereferenced.
	/// </summary>
	public bool effectStronger(EffectType effect, Element element)
	{
		if (effect == EffectType.None || element == Element.None) return false;
		return ElementsAttrs.instance.elementWeak(get(effect).element) == element;
	}

	/// <summary>
	/// The reverse of effectStronger: true when the given element is listed as strong over the
	/// effect's element.
	/// </summary>
	public bool effectWeak(EffectType effect, Element element)
	{
		if (effect == EffectType.None || element == Element.None) return false;
		return get(effect).element == ElementsAttrs.instance.elementWeak(element);
	}
}
