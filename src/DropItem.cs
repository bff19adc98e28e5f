/*
 * Drop list entry that shows an item's name, sprite and current count, and is visible only while
 * at least one is held; Update rewrites the count only when it changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropItem : BaseItem
{
    public Text nameText;
    public Image image;
    public Text quantityText;
    /// <summary>
    /// -1 forces the first Update to write the count.
    /// </summary>
    private int lastQuantity = -1;

    void Start()
    {
    }

    void Update()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        if (lastQuantity != value.count)
        {
            quantityText.text = value.count.ToString();
            lastQuantity = value.count;
        }
    }

    void OnEnable()
    {
        if (nameText != null)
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
}
