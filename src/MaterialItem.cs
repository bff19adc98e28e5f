/*
 * Shows one material's sprite, stock count and coin sell price, and sells it. Update redraws only
 * when the count or the craft screen's mode changes. In mode 1, both the shown price and a sale
 * cover the whole stack instead of a single unit. OnEnable sets the sprite, clears the cached
 * count and redraws at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialItem : BaseItem
{
    public Image image;
    public Text quantityText;
    public MoneyView moneyView;

    private int lastMode;
    /// <summary>
    /// -1 makes the first Update redraw; OnEnable resets it the same way.
    /// </summary>
    private int lastQuantity = -1;

    void Start()
    {

    }
    void Update()
    {
        ItemValues attrs = ItemsAttrs.instance.get(name);
        if (lastQuantity != attrs.count || lastMode != CraftScreen.instance.mode)
        {
            quantityText.text = attrs.count.ToString();

            // Example: count 5, sellValue 3 and mode 1 show 15 coins; any other mode shows 3.
            int mult = 1;
            if (CraftScreen.instance.mode == 1)
            {
                mult = attrs.count;
            }
            if (moneyView != null)
                moneyView.Build(MoneyType.Coins, attrs.sellValue * mult, 0);
            lastQuantity = attrs.count;
            lastMode = CraftScreen.instance.mode;
        }
    }



    public override bool visible()
    {
        return ItemsAttrs.instance.get(name).count > 0;
    }   

    public void sell()
    {
        ItemValues attrs = ItemsAttrs.instance.get(name);
        int mult = 1;
        if (CraftScreen.instance.mode == 1)
        {
            mult = attrs.count;
        }
        // The sale is refused when the stack can't lose mult items; the count drops only after
        // moneyView.sell reports success.
        if (!attrs.canAdd(-mult))
        {
            return;
        }
        if (moneyView.sell(MoneyType.Coins, attrs.sellValue * mult))
            attrs.add(-mult);
    }
    void OnEnable()
    {
        print(name);
        ItemValues attrs = ItemsAttrs.instance.get(name);
        image.sprite = attrs.getSprite();

        lastQuantity = -1;
        Update();
    }



}
