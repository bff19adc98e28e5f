/*
 * Inventory entry for a usable item: shows its name, sprite and live count, counts as visible only
 * while the count is above zero, and uses the item on demand.
 */
using UnityEngine;
using UnityEngine.UI;
using SpaceLife;

public class BagUseItem : BaseItem
{
    public Text nameText;
    public Image image;
    public Text quantityText;
    /// <summary>
    /// -1 never equals a count, so the first Update always writes the text, and later frames
    /// rewrite it only on change.
    /// </summary>
    private int lastQuantity = -1;

    void Start()
    {
    }

    void Update()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        if(lastQuantity != value.count)
        {
            quantityText.text = value.count.ToString();
            lastQuantity = value.count;
        }
    }

    void OnEnable()
    {
        if(nameText != null)
        {
            nameText.text = TextLang.get(ItemsAttrs.instance.get(name).showName);
        }
        image.sprite = ItemsAttrs.instance.get(name).getSprite();
    }

    public override bool visible()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        return value.count > 0;
    }

    public void use()
    {
        // Only a use that returns true clears the map selection; a refused use leaves it as it is.
        if(ItemsAttrs.instance.get(name).use())
        {
            MapScreen.selectNone();
        }
    }
}
