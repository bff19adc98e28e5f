/*
 * Weapon detail popup, the counterpart of MonsterInfoScreen: the weapon, its text, its day and
 * night damage and the effect its attack may cause, with the chance it lands.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponInfoScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; callers reach the popup through it.
    /// </summary>
    public static WeaponInfoScreen instance;

    public GameObject screen;
    public WeaponView weaponView;
    public Text nameText;
    public Text descText;
    public Text dayText;
    public Text nightText;

    [Space]
    public GameObject effectView;
    public Image effectImage;
    public Text effectText;
    public Text accuracyText;

    void Awake()
    {
        instance = this;
    }

    public void show(Weapon weapon)
    {
        screen.SetActive(true);

        weaponView.Build(weapon);
        // The name is looked up in the Items category first, then as a plain key, then shown as
        // is.
        nameText.text = TextLang.get("Items", ',', weapon.showName);
        descText.text = TextLang.get(weapon.desc);

        int dayMin, dayMax, nightMin, nightMax;
        // getDamage fills both ranges for the primary attack; each shows as min-max, so 4 and 9
        // read as 4-9.
        weapon.getDamage(weapon.primary, out dayMin, out dayMax, out nightMin, out nightMax);
        dayText.text = dayMin + "-" + dayMax;
        nightText.text = nightMin + "-" + nightMax;

        WeaponSkill skill = weapon.primary;
        // Normal counts as no effect here, as do None and a missing primary attack, so the effect
        // view stays hidden.
        bool hasEffect = skill != null && skill.effect != EffectType.None && skill.effect != EffectType.Normal;
        effectView.SetActive(hasEffect);
        if (hasEffect)
        {
            Effect effect = EffectTypesAttrs.instance.get(skill.effect);
            effectImage.sprite = effect.sprite;
            effectText.text = TextLang.get(effect.showName);
            accuracyText.text = Mathf.RoundToInt(skill.accuracy * 100) + "%";
        }
    }

    public void hide()
    {
        // Only hides the screen; the texts keep the last weapon's values until the next show.
        screen.SetActive(false);
    }
}
