/*
 * Spell list entry in the spells screen. Update highlights the entry when it is the screen's
 * actual item. It redraws the name, rank, equipped mark and learning requirements when the spell
 * level, equipped flag, spell points or star rank change. The requirements show either rank and
 * points or a money price, depending on the spell's money type. They are hidden at max level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellItem : BaseItem
{
    public Image image;
    public Image select;
    public Text nameText;
    public Text levelText;
    public Text equipedText;
    public Color learnedColor;
    public Color notLearnedColor;
    public GameObject equipedCheck;
    public Text requireLeveltext;
    public Text requirePointsText;
    public GameObject requireView;
    public MoneyView moneyView;
    public GameObject maxLevelText;
    public Color validColor;
    public Color invalidColor;


    int lastSkillLevel;
    int lastPoints;
    int lastLevel;
    bool lastEquip;




    public void showInfo()
    {
        SpellsScreen.instace.set(this);
    }

    public void OnEnable()
    {
        Spell attrs = Spells.instance.get(name);
        image.sprite = EffectTypesAttrs.instance.get(attrs.effect).sprite;
        // Cache values that make the first Update redraw; lastEquip and lastLevel are not reset
        // here.
        lastSkillLevel = -2;
        lastPoints = -1;
        Update();
    }
    void Update()
    {
        // Runs every frame, outside the change check.
        select.gameObject.SetActive(SpellsScreen.instace.actual == this);
        Spell attrs = Spells.instance.get(name);
        if (lastSkillLevel != attrs.level || lastEquip != attrs.equiped || lastPoints != Player.instance.spellPoints || lastLevel != Stars.instance.rank)
        {
            // Level -1 adds the not_learned suffix and uses notLearnedColor.
            if (attrs.level == -1)
            {
                nameText.text = TextLang.get(EffectTypesAttrs.instance.get(attrs.effect).showName) + " (" + TextLang.get("not_learned") + ")";
                nameText.color = notLearnedColor;
            }
            else
            {
                nameText.text = TextLang.get(EffectTypesAttrs.instance.get(attrs.effect).showName);
                nameText.color = learnedColor;

            }

            // Greyed out when unlearned and either the rank is too low or, for point-priced
            // spells, the points fall short. Example: rank 4 against a next min rank of 5 greys it
            // whatever the points.
            if (attrs.level == -1 && (Stars.instance.rank < attrs.getNextMinRank() || (attrs.moneyType == MoneyType.None && Player.instance.spellPoints < attrs.getNextPoints())))
            {

                GetComponent<BlackWhiteGroup>().set();
            }
            else
            {

                GetComponent<BlackWhiteGroup>().reset();
            }

            levelText.gameObject.SetActive(attrs.level >= 0);
            // level is zero-based, so level 0 shows as rank 1.
            levelText.text = TextLang.get("rank") + " " + (1 + attrs.level).ToString();
            equipedCheck.gameObject.SetActive(attrs.equiped);

            requireLeveltext.text = "Lv. " + attrs.getNextMinRank();
            requireLeveltext.color = Stars.instance.rank >= attrs.getNextMinRank() ? validColor : invalidColor;
            requirePointsText.text = attrs.getNextPoints().ToString();

            requirePointsText.color = Player.instance.spellPoints >= attrs.getNextPoints() ? validColor : invalidColor;
            // The price view is rebuilt only for money-priced spells; point-priced ones use
            // requireView.
            if (attrs.moneyType != MoneyType.None)
            {
                moneyView.Build(attrs.moneyType, attrs.value, 0);
            }
            requireView.SetActive(!attrs.isMaxLevel() && attrs.moneyType == MoneyType.None);
            moneyView.gameObject.SetActive(!attrs.isMaxLevel() && attrs.moneyType != MoneyType.None);

            maxLevelText.SetActive(attrs.isMaxLevel());

            lastSkillLevel = attrs.level;
            lastEquip = attrs.equiped;
            lastPoints = Player.instance.spellPoints;
            lastLevel = Stars.instance.rank;

        }
    }

    public override int getOrder()
    {
        Spell attrs = Spells.instance.get(name);
        // Example: minRank 3 and a localized name starting with 'B' (66) give 3066, so entries
        // group by rank, then by first character code.
        return attrs.levels[0].minRank * 1000 + TextLang.get(attrs.showName)[0];
    }

}
