/*
 * One side of a battle: the player, a wild monster or an online opponent. HP and MP live on two
 * BattleBars, lasting effects are EntityEffects (an icon plus a BattleEffect animation) and hits
 * show through BattleDamage. It applies only what the BattleAction it is handed carries (no
 * random rolls here), so both sides of an online battle and a replay reach the same numbers.
 *
 * Physical damage (the action's pd, plus Metal and Light damage) is cut by defence as
 * 100 / (100 + defence), magic damage by magic defence the same way: the percentages the status
 * screens show. An active Ice adds its power as extra physical damage taken, Dark as extra magic
 * damage taken. Thunder hits its poison damage once per rolled "repeat" at once. Lasting effects
 * tick (poison, burn) when their owner's turn starts and count down when it ends, skipping the
 * owner's own turn they were applied in. Sleep and Ice skip turns; Silence blocks everything but
 * normal attacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleEntity : MonoBehaviour {

	public BattleBar hpBar;
	public BattleBar mpBar;
	public BattleDamage damageView;
	public BattleEffect effectAnim;
	public PlayerView playerView;
	public MonsterView monsterView;
	public Animator anim;

	public Image effectIcon;
	public Transform effectsContent;
	public Text cureText;
	public Text agilityText;
	public GameObject turnView;

	public float hitDuration = 1f;

	[System.NonSerialized]
	public BattleEntityInfo info;
	[System.NonSerialized]
	public BattleMonsterSize battleMonsterSize = new BattleMonsterSize();
	[System.NonSerialized]
	public BattleEntity opponent;

	private List<EntityEffect> effects = new List<EntityEffect>();
	private List<KeyValuePair<string, float>> ends = new List<KeyValuePair<string, float>>();
	private bool turn;
	private bool showMP;
	private float animEnd;

	void Update () {
		for (int i = ends.Count - 1; i >= 0; i--) {
			if (Time.unscaledTime >= ends[i].Value) {
				effectAnim.end(ends[i].Key);
				ends.RemoveAt(i);
			}
		}
		if (cureText != null && cureText.gameObject.activeSelf && !isAnim()) {
			cureText.gameObject.SetActive(false);
		}
	}

	// showMP: the MP bar is shown (the player's own, and both sides of a replay).
	public void build(BattleEntityInfo info, BattleEntity opponent, bool showMP) {
		this.info = info;
		this.opponent = opponent;
		this.showMP = showMP;
		animEnd = 0;

		foreach (var ef in effects) {
			if (ef.icon != null) Destroy(ef.icon.gameObject);
		}
		effects.Clear();
		ends.Clear();
		effectAnim.start();
		damageView.start();

		hpBar.build(0, info.maxHP);
		hpBar.value = info.maxHP;
		mpBar.build(0, info.maxMP);
		mpBar.value = info.mp;

		battleMonsterSize.size = 0;
		if (info.isMonster) {
			var v = MonsterAttrs.instance.get(info.monsterName);
			if (v != null && !v.boss && string.IsNullOrEmpty(info.specialName)) {
				// Rounded to the tenth the views show, so a record matches the size seen.
				battleMonsterSize.size = Mathf.RoundToInt(Random.Range(v.minSize, v.maxSize) * 10f) / 10f;
			}
			monsterView.BuildBattle(info.monsterName, info.specialName, battleMonsterSize.size);
		}
		else {
			playerView.build(info.playerName, info.playerSkin, info.level, info.e);
		}
		if (monsterView != null) monsterView.gameObject.SetActive(info.isMonster);
		if (playerView != null) playerView.gameObject.SetActive(!info.isMonster);
		if (cureText != null) cureText.gameObject.SetActive(false);

		showBars(true);
		setTurn(false);
	}

	public bool isDead() {
		return hpBar.value <= 0;
	}

	public bool isAnim() {
		return Time.unscaledTime < animEnd;
	}

	public bool canUseMP(int mp) {
		return mpBar.value >= mp;
	}

	public void useMP(int mp) {
		mpBar.value -= mp;
	}

	public void restoreMP(int mp) {
		mpBar.value += mp;
	}

	public bool fullHP() {
		return hpBar.value >= hpBar.maxValue;
	}

	public bool fullMP() {
		return mpBar.value >= mpBar.maxValue;
	}

	public void cure(int hp) {
		if (hp <= 0) return;
		hpBar.value += hp;
		if (cureText != null) {
			cureText.text = "+" + hp;
			cureText.gameObject.SetActive(false);
			cureText.gameObject.SetActive(true);
		}
		trigger("Cure");
	}

	public bool canUseEffect(EffectType e) {
		if (e == EffectType.None || e == EffectType.Normal) return true;
		foreach (var ef in effects) {
			if (ef.snapshot.e == EffectType.Silence) return false;
		}
		return true;
	}

	public void showBars(bool show, float agility = 0) {
		hpBar.gameObject.SetActive(show);
		mpBar.gameObject.SetActive(show && showMP);
		if (agilityText != null) {
			agilityText.gameObject.SetActive(!show && agility > 0);
			agilityText.text = TextLang.get("status_agility") + ": " + Mathf.RoundToInt(agility * 100f) + "%";
		}
	}

	// The chance to dodge, 1 - 100 / (100 + agility) like the status screens show it; the
	// opponent's miss roll and the attack bar read it.
	public float getAgility() {
		float a = info.agility;
		foreach (var ef in effects) a += EffectTypesAttrs.instance.getAgility(ef.snapshot);
		return 1f - 100f / (100f + Mathf.Max(0f, a));
	}

	public bool superEffective(EffectType e) {
		return hasElement(e) && EffectTypesAttrs.instance.effectStronger(e, info.e);
	}

	public bool underEffective(EffectType e) {
		return hasElement(e) && EffectTypesAttrs.instance.effectWeak(e, info.e);
	}

	bool hasElement(EffectType e) {
		return e != EffectType.None && info.e != Element.None && EffectTypesAttrs.instance.get(e) != null;
	}

	public void miss() {
		showDamage(0, 2);
		trigger("Miss");
	}

	// A fatal blow (type 3) ends this side at once.
	public void fatal() {
		hpBar.value = 0;
		showDamage(0, 3);
		trigger("Fatal");
	}

	public void cast() {
		trigger("Cast");
	}

	// Returns the damage dealt, which the log shows and a drain heals from.
	public int opponentEffect(int pd, int type, EffectSnapshot effect, StrokeAnimType strokeAnim) {
		var attrs = EffectTypesAttrs.instance;
		float physical = pd;
		float magic = 0;
		if (attrs.isPhysicalDamage(effect.e)) physical += attrs.getDamage(effect);
		else magic += attrs.getDamage(effect);
		if (attrs.isRepeat(effect.e)) magic += attrs.getPoisonDamage(effect) * Mathf.Max(1, effect.turns);

		float defence = info.defence, magicDefence = info.magicDefence, weakness = 0, magicWeakness = 0;
		foreach (var ef in effects) {
			defence += attrs.getDefence(ef.snapshot);
			magicDefence += attrs.getMagicDefence(ef.snapshot);
			weakness += attrs.getPhysicalWeakness(ef.snapshot);
			magicWeakness += attrs.getMagicWeakness(ef.snapshot);
		}
		physical = physical * 100f / (100f + Mathf.Max(0f, defence)) * (1f + weakness);
		magic = magic * 100f / (100f + Mathf.Max(0f, magicDefence)) * (1f + magicWeakness);
		int dealt = hit(physical + magic);

		if (attrs.isNegative(effect.e)) {
			removeEffects(true);
		}
		if (strokeAnim != StrokeAnimType.None) {
			playOnce(strokeAnim.ToString(), 0);
		}
		playEffect(effect);
		showDamage(dealt, type);
		if (dealt > 0) trigger("Hit");
		return dealt;
	}

	// Effects on the caster itself: Cure heals its power; Drain and Light heal their power, but
	// no more than the hit dealt (pd); Purify clears debuffs; buffs only show here (addEffect
	// keeps them).
	public void selfEffect(int pd, EffectSnapshot effect) {
		var attrs = EffectTypesAttrs.instance;
		if (attrs.isDrain(effect.e)) {
			cure(Mathf.Min(Mathf.RoundToInt(attrs.getCure(effect)), pd));
			return;
		}
		cure(Mathf.RoundToInt(attrs.getCure(effect)));
		if (attrs.isPurify(effect.e)) {
			removeEffects(false);
		}
		playEffect(effect);
		animEnd = Mathf.Max(animEnd, Time.unscaledTime + hitDuration);
	}

	// Keeps an effect that lasts turns; the same effect again replaces it and keeps the longer count.
	public void addEffect(EffectSnapshot effect) {
		if (!EffectTypesAttrs.instance.isTurns(effect.e) || effect.turns <= 0) return;
		foreach (var ef in effects) {
			if (ef.snapshot.e == effect.e) {
				ef.snapshot = effect;
				ef.effectTurn = Mathf.Max(ef.effectTurn, effect.turns);
				ef.isTurn = turn;
				ef.animating = effect.anim;
				ef.t = Time.unscaledTime;
				updateIcon(ef);
				return;
			}
		}
		var n = new EntityEffect();
		n.snapshot = effect;
		n.effectTurn = effect.turns;
		n.isTurn = turn;
		n.animating = effect.anim;
		n.t = Time.unscaledTime;
		n.effectAnim = effectAnim;
		n.icon = makeIcon(effect.e);
		effects.Add(n);
		updateIcon(n);
	}

	public void setTurn(bool t) {
		turn = t;
		if (turnView != null) turnView.SetActive(t);
	}

	// False while it is not this side's turn, or while it sleeps or is frozen.
	public bool isEntityTurn() {
		if (!turn) return false;
		foreach (var ef in effects) {
			if (EffectTypesAttrs.instance.isSleep(ef.snapshot.e)) return false;
		}
		return true;
	}

	// At the start of this side's turn: poison and burn hit.
	public void damageTurn() {
		if (!turn) return;
		var attrs = EffectTypesAttrs.instance;
		float d = 0;
		foreach (var ef in effects) {
			if (attrs.isPoisonDamage(ef.snapshot.e) && !attrs.isRepeat(ef.snapshot.e)) {
				d += attrs.getPoisonDamage(ef.snapshot);
				ef.effectAnim.Play(ef.snapshot.e.ToString(), ef.animating);
				ef.t = Time.unscaledTime;
			}
		}
		int dealt = hit(d);
		if (dealt > 0) {
			showDamage(dealt, 0);
			trigger("Hit");
		}
	}

	// At the end of this side's turn: lasting effects count down and end.
	public void nextTurn() {
		if (turn) return;
		for (int i = effects.Count - 1; i >= 0; i--) {
			var ef = effects[i];
			if (ef.isTurn) {
				ef.isTurn = false;
				continue;
			}
			ef.effectTurn--;
			if (ef.effectTurn <= 0) remove(i);
			else updateIcon(ef);
		}
	}

	int hit(float damage) {
		if (damage <= 0) return 0;
		int dealt = Mathf.Max(1, Mathf.RoundToInt(damage));
		hpBar.value -= dealt;
		return dealt;
	}

	void showDamage(int d, int type) {
		damageView.start();
		damageView.damage(d, type);
		damageView.show(type);
		animEnd = Mathf.Max(animEnd, Time.unscaledTime + hitDuration);
	}

	void trigger(string name) {
		if (anim != null) anim.SetTrigger(name);
		animEnd = Mathf.Max(animEnd, Time.unscaledTime + hitDuration);
	}

	void playEffect(EffectSnapshot effect) {
		if (effect.e == EffectType.None || effect.e == EffectType.Normal) return;
		if (EffectTypesAttrs.instance.isTurns(effect.e) && effect.turns > 0) {
			effectAnim.Play(effect.e.ToString(), effect.anim);
		}
		else {
			playOnce(effect.e.ToString(), effect.anim);
		}
	}

	void playOnce(string name, int level) {
		effectAnim.Play(name, level);
		ends.Add(new KeyValuePair<string, float>(name, Time.unscaledTime + hitDuration));
	}

	// buffs: Negative strips them; otherwise debuffs, which Purify clears.
	void removeEffects(bool buffs) {
		var attrs = EffectTypesAttrs.instance;
		for (int i = effects.Count - 1; i >= 0; i--) {
			var e = effects[i].snapshot.e;
			if (buffs ? attrs.isBuff(e) : attrs.isDebuff(e)) remove(i);
		}
	}

	void remove(int i) {
		var ef = effects[i];
		ef.effectAnim.end(ef.snapshot.e.ToString());
		if (ef.icon != null) Destroy(ef.icon.gameObject);
		effects.RemoveAt(i);
	}

	Image makeIcon(EffectType e) {
		if (effectIcon == null || effectsContent == null) return null;
		var icon = Instantiate(effectIcon, effectsContent);
		var attrs = EffectTypesAttrs.instance.get(e);
		if (attrs != null) icon.sprite = attrs.battleIcon != null ? attrs.battleIcon : attrs.sprite;
		icon.gameObject.SetActive(true);
		return icon;
	}

	void updateIcon(EntityEffect ef) {
		if (ef.icon == null) return;
		var text = ef.icon.GetComponentInChildren<Text>();
		if (text != null) text.text = ef.effectTurn.ToString();
	}
}
