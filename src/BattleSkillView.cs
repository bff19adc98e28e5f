/*
 * Shows the weapon's attack in battle: its name, its damage range for the time of day plus the
 * boost, and the effect it may cause with its chance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSkillView : MonoBehaviour {

	public Text nameText;
	public Text damageText;
	public Text boostText;
	public Image effectImage;
	public Text accuracyText;

	public void build(Weapon weapon, WeaponSkill skill, int boost) {
		int dayMin, dayMax, nightMin, nightMax;
		weapon.getDamage(skill, out dayMin, out dayMax, out nightMin, out nightMax);
		bool night = TimeSystem.isNight();
		int min = (night ? nightMin : dayMin) + boost;
		int max = (night ? nightMax : dayMax) + boost;

		if (nameText != null) nameText.text = TextLang.get(skill.name);
		if (damageText != null) damageText.text = TextLang.get("damage_short") + ": " + min + "-" + max;
		if (boostText != null) {
			boostText.gameObject.SetActive(boost > 0);
			boostText.text = "+" + boost;
		}

		var effect = skill.effect == EffectType.None ? null : EffectTypesAttrs.instance.get(skill.effect);
		if (effectImage != null) {
			effectImage.gameObject.SetActive(effect != null);
			if (effect != null) effectImage.sprite = effect.sprite;
		}
		if (accuracyText != null) {
			accuracyText.gameObject.SetActive(effect != null);
			accuracyText.text = Mathf.RoundToInt(skill.accuracy * 100f) + "%";
		}
	}
}
