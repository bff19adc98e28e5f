/*
 * Shop entry for a pack of credits and/or coins. OnEnable and buy build the store product id the
 * same way, so the displayed price and the purchase point at the same product.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyItem : MonoBehaviour
{
    public string showName;
    public int credits;
    public int coins;
    public Sprite sprite;
    public Text nameText;
    public Image image;
    public Text valueText;
    public Text quantityText;


    void OnEnable()
    {
        nameText.text = TextLang.get(showName);
        // Example: credits 100 and coins 0 give "100_credits"; both positive give
        // "100_credits5000_coins".
        string productId= (credits > 0 ? credits.ToString() + "_credits" : string.Empty ) + (coins > 0 ? coins.ToString() + "_coins" : string.Empty );

        valueText.text = ShopController.instance.getPrice(productId);
        image.sprite = sprite;
        image.rectTransform.sizeDelta = sprite.rect.size;
        if (quantityText != null)
            quantityText.text = Money.instance.getFormated(credits > 0 ? credits : coins);



    }


    public void buy()
    {
        string productId = (credits > 0 ? credits.ToString() + "_credits" : string.Empty) + (coins > 0 ? coins.ToString() + "_coins" : string.Empty);

        // The purchase starts only if both balances can take the amounts; otherwise only the
        // failure sound plays.
        if (PremiumMoney.instance.canAdd(credits) && Money.instance.canAdd(coins))
        {
            ShopController.instance.BuyProductID(productId);
        }
        else
        {
            Sounds.PlayBuySellFailed();
        }



    }
}
