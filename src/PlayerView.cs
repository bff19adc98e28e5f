/*
 * Fills a player card from a name, a skin item, a level and an element.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerView : MonoBehaviour
{
    public Text nameText;
    public Image image;
    public Image layout;
    public Text levelText;
    public Image element;

    public void build(string name, string skin, int level, Element e)
    {
        // A missing skin leaves both the image and the frame without a sprite.
        var s = (Skin)ItemsAttrs.instance.get(skin);
        nameText.text = name;
        image.sprite = s == null ? null : s.getSprite();
        layout.sprite = s == null ? null : s.layoutSprite;
        levelText.text = level.ToString();
        // Element.None hides the icon and leaves its previous sprite in place.
        if (e != Element.None)
        {
            element.sprite = ElementsAttrs.instance.get(e).sprite;
        }
        element.gameObject.SetActive(e != Element.None);        
    }
}
