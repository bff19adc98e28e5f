/*
 * Shop entry for one item. Start fills the fixed parts (sprite, optional native size, name,
 * description, stars, subscription id). Update redraws price, count, availability and buttons only
 * when the count, the subscription lock or the item's free tutorial trigger changes. add checks
 * rank and limits, charges through MoneyView with the same price rules Update shows, adds one,
 * logs analytics and sets a tutorial trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Item : BaseItem
{
    public bool resize = true;
    public Text nameText, descText;
    public Image image;
    public Text quantityText;
    public GameObject quantityView;
    public MoneyView moneyView;
    public StarsView starsView;
    public GameObject buyButton;
    public GameObject[] subButton;
    public GameObject availableView;
    [System.NonSerialized]
    public int overrideValue;
    private int lastQuantity = -1;
    private bool lastSubscribe;
    private bool lastFree;
    private int subscribeID = -1;

    void Start()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        image.sprite = value.getSprite();
        if(resize)
        {
            image.rectTransform.sizeDelta = new Vector2(value.getSprite().rect.width, value.getSprite().rect.height);
        }
        if(nameText != null)
        {
            nameText.text = TextLang.get("Items", ',', value.showName);
        }
        if(descText != null)
        {
            descText.text = TextLang.get(value.desc);
        }
        if(starsView != null)
        {
            starsView.Build(value.getXP());
        }
        subscribeID = SubscribeManager.instance.subscribeID(name);
    }
    
    void Update()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        // Locked behind a subscription when the item has a subscription id and the player does not
        // hold it.
        bool sub = (subscribeID!=-1) && !SubscribeManager.instance.isSubscribe(subscribeID);
        bool hasFree = TutorialManager.instance.hasTrigger("Free" + name);
        if(lastQuantity != value.count || lastSubscribe != sub || hasFree != lastFree)
        {
            if(availableView != null)
            {
                availableView.SetActive(value.isAvailable());
            }
            if(quantityText != null)
            {
                quantityText.text = value.count.ToString();
            }
            if(quantityView != null)
            {
                quantityView.SetActive(value.count > 0);
            }
            if(moneyView != null)
            {
                // The free trigger wins, then overrideValue; for example, overrideValue 50 shows
                // 50 coins with 0 off whatever the item's own price.
                moneyView.Build(hasFree ? MoneyType.Free : (overrideValue > 0) ? MoneyType.Coins : value.moneyType, overrideValue > 0 ? overrideValue : value.getValue(), overrideValue > 0 ? 0 : value.getOff());
            }
            // Buy is hidden when viewing another player or when locked by subscription, and also
            // when an availability view exists and the item is available.
            buyButton.SetActive(!MultiplayerSocial.instance.isView() && !sub && (!value.isAvailable() || availableView == null));
            for(int i=0;i<subButton.Length;i++)
            {
                // Only the subscribe button whose index equals subscribeID is shown.
                subButton[i].SetActive(!MultiplayerSocial.instance.isView() && sub && subscribeID == i);
            }
            // Rank 0 while locked by subscription; otherwise the item's minimum rank.
            GetComponent<LockedView>().rank = sub ? 0 : value.getMinRank();
            lastQuantity = value.count;
            lastSubscribe = sub;
            lastFree = hasFree;
        }
    }

    public void add()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        if(Stars.instance.rank < value.getMinRank())
        {
            MsgManager.showError(TextLang.get("need_rank"));
            return;
        }
        // A limit from rankLimit gets an error message; any other refusal only plays the failure
        // sound.
        if(!value.canAdd(1))
        {
            if(value.rankLimit != null && value.rankLimit.Length > 0)
            {
                MsgManager.showError(TextLang.get("item_limit_reached"));
            }
            else
            {
                Sounds.PlayBuySellFailed();
            }
            return;
        }
        if (moneyView.buy(TutorialManager.instance.hasTrigger("Free" + name)? MoneyType.Free : (overrideValue > 0) ? MoneyType.Coins : value.moneyType, overrideValue > 0 ? overrideValue : value.getValue(), overrideValue > 0 ? 0 : value.getOff(), value.name))
        {
            value.add(1, true, true);
            // Logging goes by the item's own money type, not the type charged above.
            if (value.moneyType == MoneyType.Credit)
            {
                Analytics.LogEvent("Buy_Credits_Item", value.type.ToString(), value.getAnalitycsName(), value.value);
            }
            else if (value.moneyType == MoneyType.Coins)
            {
                Analytics.LogEvent("Buy_Coins_Item", value.type.ToString(), value.getAnalitycsName(), value.value);
            }
            else if (value.moneyType == MoneyType.PVPCoins)
            {
                Analytics.LogEvent("Buy_PvP_Item", value.type.ToString(), value.getAnalitycsName(), value.value);
            }
            TutorialManager.instance.set("ItemBuy" + value.getAnalitycsName());
        }
    }

    public void subscribe()
    {
        SubscribeManager.instance.subscribe(subscribeID);
    }

    public bool remove()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        if(!value.canAdd(-1))
        {
            // Returns false without any change when one less is not allowed.
            return false;
        }
        value.add(-1, true, true);
        return true;
    }

    void OnEnable()
    {
        ItemValues value = ItemsAttrs.instance.get(name);
        TutorialManager.instance.setButton("Item" + value.getAnalitycsName(), buyButton.GetComponent<Selectable>());
        // -1 forces a full redraw. On the first enable this runs before Start, so subscribeID is
        // still -1 until Start sets it, and the next Update redraws.
        lastQuantity = -1;
        Update();
    }
}
