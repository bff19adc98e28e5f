/*
 * Fills a monster card from the shared monster attribute table. Build shows a collection entry:
 * the name stays masked until the monster is known, and it shows the best size record. BuildBattle
 * shows a battle opponent with an optional special name and a size passed in. Both methods choose
 * the day, night or combined icon, the rarity or boss frame, the element icon and the level.
 * Optional references left unassigned are skipped, except spriteImage and nameText, and layout in
 * BuildBattle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MonsterView : MonoBehaviour
{
    public Text nameText;
    public Image spriteImage;
    public Image backImage;
    public Text sizeText;
    public Image layout;
    public Image dayImage;
    public Image nightImage;
    public Image dayNightImage;
    public Text levelText;
    public Image elementImage;

    public void Build(string name)
    {
        var v = MonsterAttrs.instance.get(name);
        var r = MonsterAttrs.instance.getRarity(name);
        spriteImage.sprite = v.sprite;
        if (v.know)
        {
            nameText.text = TextLang.get("Monsters", ',', v.showName);
        }
        else
        {
            nameText.text = "???";
        }

        // The combined icon is used only when a dayNightImage exists and the monster is both a day
        // and a night monster; otherwise the day and night icons show separately. Bosses show none
        // of the three.
        var d = dayNightImage != null && v.night && v.day;

        if(dayImage != null)
        {
            dayImage.gameObject.SetActive(v.day && !d && !v.boss);
        }
        if(nightImage != null)
        {
            nightImage.gameObject.SetActive(v.night && !d && !v.boss);
        }
        if (dayNightImage != null)
        {
            dayNightImage.gameObject.SetActive(d && !v.boss);
        }

        var c = v.quantity;
        var s = c > 0 && !MultiplayerSocial.instance.isView();
        if(layout != null)
        {
            // Bosses use the shared boss frame; other monsters use the frame of their rarity.
            layout.sprite = v.boss ? MonsterAttrs.instance.bossLayoutSprite : r.layoutSprite;
        }

        if(sizeText != null)
        {
            // Shown only for known, non-boss monsters with a positive maxSize.
            sizeText.enabled = (v.know && v.maxSize > 0 && !v.boss);
            // Truncates to one decimal: a record of 3.47 gives 3 and (int)(0.47*10)=4, so the
            // label reads "3.4m".
            sizeText.text = TextLang.get("best_size") + ": " + ((int)v.sizeRecord).ToString() + '.' + ((int)((v.sizeRecord - (int)v.sizeRecord) * 10)).ToString() + "m";
        }

        if (elementImage != null)
        {
            elementImage.sprite = ElementsAttrs.instance.get(v.element).sprite;
            // The element icon is hidden when the element has no sprite.
            elementImage.gameObject.SetActive(elementImage.sprite != null);
        }

        if (levelText != null)
        {
            levelText.text = v.level.ToString();
        }

        this.Update();
    }

    public void BuildBattle(string name, string specialName, float size)
    {
        var v = MonsterAttrs.instance.get(name);
        var r = MonsterAttrs.instance.getRarity(name);
        spriteImage.sprite = v.sprite;
        // A null or empty special name falls back to the localized monster name; unlike Build, the
        // name is never masked here.
        if (String.IsNullOrEmpty(specialName))
        {
            nameText.text = TextLang.get("Monsters", ',', v.showName);
        }
        else
        {
            nameText.text = specialName;
        }

        var d = dayNightImage != null && v.night && v.day;

        if (dayImage != null)
        {
            dayImage.gameObject.SetActive(v.day && !d && !v.boss);
        }
        if (nightImage != null)
        {
            nightImage.gameObject.SetActive(v.night && !d && !v.boss);
        }
        if (dayNightImage != null)
        {
            dayNightImage.gameObject.SetActive(d && !v.boss);
        }

        var c = v.quantity;
        var s = c > 0 && !MultiplayerSocial.instance.isView();
        layout.sprite = v.boss ? MonsterAttrs.instance.bossLayoutSprite : r.layoutSprite;

        if (sizeText != null)
        {
            sizeText.enabled = true;
            // The size text is always enabled here and uses the same one-decimal truncation as
            // Build, applied to the size argument.
            sizeText.text = TextLang.get("size") + ": " + ((int)size).ToString() + '.' + ((int)((size - (int)size) * 10)).ToString() + "m";
        }

        if (elementImage != null)
        {
            elementImage.sprite = ElementsAttrs.instance.get(v.element).sprite;
            elementImage.gameObject.SetActive(elementImage.sprite != null);
        }

        if (levelText != null)
        {
            levelText.text = v.level.ToString();
        }

        this.Update();
    }

    void Update()
    {
        
    }
}
