/*
 * Writes a monster's stats as text: HP, a damage range built from its Normal skills, and
 * percentage readouts for defence, magic defence, agility and speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterStatusView : MonoBehaviour
{
    public Text HPtext;
    public Text damageText;
    public Text defenceText;
    public Text magicDefenceText;
    public Text agilityText;
    public Text speedText;

    public void build(string name)
    {
        MonsterValues mv = MonsterAttrs.instance.get(name);

        HPtext.text = "HP: " + mv.maxHP;

        // min starts at 999 and max at 0, so a monster with no Normal skill reads "999-0". For
        // example, power 2 with minNumber 5 and maxNumber 8 gives "10-16".
        int min = 999;
        int max = 0;
        foreach (MonsterSkill ms in mv.skills)
        {
            if (ms.effect == EffectType.Normal)
            {   
                min = Mathf.Min(min, Mathf.RoundToInt(ms.power * mv.minNumber));
                max = Mathf.Max(max, Mathf.RoundToInt(ms.power * mv.maxNumber));
            }
        }
        damageText.text = TextLang.get("status_damage") + ": " + min + "-" + max;

        // Percentage is 1 - 100/(100 + value). For example, defence 50 gives 33% and 100 gives
        // 50%; the same formula is used for magic defence and agility.
        defenceText.text = TextLang.get("status_defence") + ": " + mv.defence + "(" + Mathf.RoundToInt((1f - 100f / (100f + mv.defence)) * 100f) + "%)";
        magicDefenceText.text = TextLang.get("status_magic_defence") + ": " + mv.magicDefence + "(" + Mathf.RoundToInt((1f - 100f / (100f + mv.magicDefence)) * 100f) + "%)";
        agilityText.text = TextLang.get("status_agility") + ": " + mv.agility + "(" + Mathf.RoundToInt((1f - 100f / (100f + mv.agility)) * 100f) + "%)";
        // speed is a fraction, so 1.2 shows as 120%.
        speedText.text = TextLang.get("status_speed") + ": " + Mathf.RoundToInt(mv.speed * 100f) + "%";
    }
}
