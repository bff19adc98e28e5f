/*
 * Battle button for a learned, equipped spell. OnEnable fills the icon, power, mana and turn-range
 * texts from the spell and its effect type. Update tints the button every frame by whether
 * MonsterCatchManager allows casting, and use casts only under that same check.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellBattleItem : BaseItem
{
    public Image buttonImage;
    public Image image;
    public Text dmgText;
    public Text manaText;
    public Text turnsText;

    public Color enableColor;
    public Color disableColor;


    public override bool visible()
    {
        Spell attrs = Spells.instance.get(name);
        // Only spells with a level of 0 or more that are also equipped appear.
        return attrs.level >= 0 && attrs.equiped;
    }

    public void use()
    {

        if (MonsterCatchManager.canUseSpell(name))
        {
            MonsterCatchManager.useSpell(name);

        }

    }


    public void OnEnable()
    {
        Spell attrs = Spells.instance.get(name);
        image.sprite = EffectTypesAttrs.instance.get(attrs.effect).sprite;
        // The power label is hidden when the spell has no power name.
        dmgText.gameObject.SetActive(!string.IsNullOrEmpty(attrs.getPowerName()));
        dmgText.text = TextLang.get(attrs.getPowerName() + "_short") + ": " + attrs.getPowerString();
        manaText.text = TextLang.get("mana_short") + ": " + attrs.getMana();
        // The turn range is shown only for effects with turns or repeats; its text is set either
        // way.
        turnsText.gameObject.SetActive(EffectTypesAttrs.instance.isTurns(attrs.effect) || EffectTypesAttrs.instance.isRepeat(attrs.effect));
        turnsText.text = TextLang.get(EffectTypesAttrs.instance.turnsName(attrs.effect) + "_short") + ": " + attrs.getMinTurns() + "-" + attrs.getMaxTurns();
    }

    public override int getOrder()
    {
        Spell attrs = Spells.instance.get(name);
        // Spells sort by their first level's minimum rank.
        return attrs.levels[0].minRank;
    }

    void Update()
    {

        buttonImage.color = MonsterCatchManager.canUseSpell(name) ? enableColor : disableColor;
    }
}
