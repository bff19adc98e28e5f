/*
 * Spell detail screen of the spells menu: set selects a SpellItem and shows its spell (this level
 * and, below the max level, the next level's numbers and requirements) and the equipped slots.
 * Its buttons upgrade, equip and unequip the selected spell, which then is saved.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SpellsScreen is the detail view for the selected spell: it shows the spell's numbers and lets
/// the player upgrade, equip or unequip it.
/// </summary>
public class SpellsScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is valid only once this object has woken; if several exist, the last one
    /// to wake holds it.
    /// </summary>
    public static SpellsScreen instace;

    /// <summary>
    /// The selected spell item; while it is null, refresh hides infoView and Update skips its
    /// checks.
    /// </summary>
    public SpellItem actual;

    [Space]
    public GameObject infoView;
    public Image image;
    public Text nameText;
    public Text descText;
    public Text levelText;
    public Text powerText;
    public Text manaText;
    public Text accuracyText;
    public Text turnsText;
    public Text slotsText;

    [Space]
    public GameObject nextView;
    public Text nextPowerText;
    public Text nextManaText;
    public Text nextAccuracyText;
    public Text nextTurnsText;
    public Text nextRankText;
    public Text nextPointsText;

    [Space]
    public GameObject upgradeButton;
    public GameObject equipButton;
    public GameObject unequipButton;

    void Awake()
    {
        instace = this;
    }

    /// <summary>
    /// These hold what refresh last drew. Update compares them every frame, so a change made
    /// elsewhere (spell points, rank, another spell equipped) redraws the screen without an outside
    /// call.
    /// </summary>
    private int lastLevel;
    private bool lastEquiped;
    private int lastPoints;
    private int lastRank;
    private int lastEquipedCount;

    void OnEnable()
    {
        refresh();
    }

    void Update()
    {
        if (actual == null)
            return;
        // The spell is read without a null check, so actual must name a spell that Spells knows.
        Spell s = Spells.instance.get(actual.name);
        if (lastLevel != s.level || lastEquiped != s.equiped || lastPoints != Player.instance.spellPoints ||
            lastRank != Stars.instance.rank || lastEquipedCount != Spells.instance.totalEquiped())
            refresh();
    }

    public void set(SpellItem item)
    {
        actual = item;
        Spells.instance.select(item.name);
        refresh();
    }

    public void upgrade()
    {
        // Saves only when upgrade reports success; refresh runs either way, so the numbers and
        // buttons match the spell's state.
        if (actual != null && Spells.instance.get(actual.name).upgrade())
            SecurePrefs.instance.forceSave();
        refresh();
    }

    public void equip()
    {
        if (actual != null && Spells.instance.get(actual.name).equip())
            SecurePrefs.instance.forceSave();
        refresh();
    }

    public void unequip()
    {
        if (actual != null)
        {
            // unequip reports no result, so the save happens every time a spell is selected.
            Spells.instance.get(actual.name).unequip();
            SecurePrefs.instance.forceSave();
        }
        refresh();
    }

    void refresh()
    {
        infoView.SetActive(actual != null);
        if (actual == null)
            return;

        Spell s = Spells.instance.get(actual.name);
        Effect e = EffectTypesAttrs.instance.get(s.effect);

        image.sprite = e.sprite;
        nameText.text = TextLang.get(e.showName);
        descText.text = TextLang.get(s.desc);
        // A level below 0 means not learned; learned levels show one-based, so level 2 reads as
        // the rank text followed by 3.
        levelText.text = s.level < 0 ? TextLang.get("not_learned") : TextLang.get("rank") + " " + (s.level + 1);
        powerText.text = TextLang.get(s.getPowerName()) + ": " + s.getPowerString();
        manaText.text = s.getMana().ToString();
        // Accuracy is a fraction shown as a rounded percent: 0.42 shows as 42%.
        accuracyText.text = Mathf.RoundToInt(s.getAccuracy() * 100) + "%";
        turnsText.text = TextLang.get(EffectTypesAttrs.instance.turnsName(s.effect)) + ": " + s.getMinTurns() + "-" + s.getMaxTurns();
        slotsText.text = Spells.instance.totalEquiped() + "/" + Spells.instance.getSlots();

        // At max level, both the next-level numbers and the upgrade button are hidden.
        nextView.SetActive(!s.isMaxLevel());
        if (!s.isMaxLevel())
        {
            nextPowerText.text = s.getNextPowerString();
            nextManaText.text = s.getNextMana().ToString();
            nextAccuracyText.text = Mathf.RoundToInt(s.getNextAccuracy() * 100) + "%";
            nextTurnsText.text = s.getNextMinTurns() + "-" + s.getNextMaxTurns();
            nextRankText.text = "Lv. " + s.getNextMinRank();
            nextPointsText.text = s.getNextPoints().ToString();
        }

        upgradeButton.SetActive(!s.isMaxLevel());
        // Equip shows for any learned, unequipped spell, even with every slot taken; equip's own
        // result decides whether it takes.
        equipButton.SetActive(s.level >= 0 && !s.equiped);
        unequipButton.SetActive(s.equiped);

        // Recorded after drawing, so the next Update sees no difference and does not redraw again.
        lastLevel = s.level;
        lastEquiped = s.equiped;
        lastPoints = Player.instance.spellPoints;
        lastRank = Stars.instance.rank;
        lastEquipedCount = Spells.instance.totalEquiped();
    }
}
