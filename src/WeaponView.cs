/*
 * Draws a weapon in the shop, select and battle screens: its picture and, where the view has the
 * texts, its name and its day and night damage.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponView : MonoBehaviour
{
    public Image image;
    public Text nameText;
    public Text dayText;
    public Text nightText;

    public void Build(Weapon weapon)
    {
        image.sprite = weapon.getSprite();

        if (nameText != null)
            nameText.text = TextLang.get("Items", ',', weapon.showName);

        int dayMin, dayMax, nightMin, nightMax;
        weapon.getDamage(weapon.primary, out dayMin, out dayMax, out nightMin, out nightMax);
        if (dayText != null)
            dayText.text = dayMin + "-" + dayMax;
        if (nightText != null)
            nightText.text = nightMin + "-" + nightMax;
    }
}
