/*
 * Shop card for a skin. Update picks the selected mark, the select button or the buy button from
 * two facts, owned and selected, and redraws only when either changes. The buy button stays hidden
 * while another player's ship is being viewed. A purchase marks the skin owned, selects it and
 * forces a save.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : BaseItem
{
    public Image image;
    public GameObject availableView;
    public GameObject selectButton;
    public MoneyView moneyView;
    public GameObject buyButton;

    bool lastAvail;
    bool lastSlected;


    void Start()
    {



    }
    void Update()
    {
        Skin attrs = (Skin)ItemsAttrs.instance.get(name);

        bool selected = Skins.instance.isSelected(name);
        if (lastAvail != attrs.isAvailable() || lastSlected != selected)
        {
            availableView.SetActive(attrs.isAvailable() && selected);
            selectButton.SetActive(attrs.isAvailable() && !selected);
            buyButton.SetActive(!attrs.isAvailable() && !MultiplayerSocial.instance.isView());
            lastAvail = attrs.isAvailable();
            lastSlected = selected;



        }
    }

    void OnEnable()
    {
        Skin attrs = (Skin)ItemsAttrs.instance.get(name);
        image.sprite = attrs.getSprite();

        moneyView.Build(attrs.moneyType, attrs.getValue(), attrs.getOff());


        // Inverted availability forces the first Update to redraw.
        lastAvail = !attrs.isAvailable();
        lastSlected = false;
        Update();
    }


    public void buy()
    {
        Skin attrs = (Skin)ItemsAttrs.instance.get(name);
        if (moneyView.buy(attrs.moneyType, attrs.getValue(), attrs.getOff(), attrs.name))
        {
            // Uses analyticsName when set, otherwise the item name.
            Analytics.LogEvent("Buy_Skin", string.IsNullOrEmpty(attrs.analyticsName) ? attrs.name : attrs.analyticsName);
            attrs.setAvailable(true);
            select();
        }

        // Runs whether or not the purchase succeeded.
        SecurePrefs.instance.forceSave();
    }
    public void select()
    {
        Skins.instance.select(name);
    }

}
