/*
 * Shop card for a weapon priced in money and crafting materials and gated by a minimum rank.
 * OnEnable builds the weapon view and the requirements, sets the lock rank and registers a
 * tutorial button. Update redraws the owned mark, price and buy button when availability or a
 * tutorial free trigger changes. buy checks rank, then pays directly or offers a payment dialog on
 * a shortfall, and both paths finish in _buy, which consumes materials, records ownership, selects
 * the weapon and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponItem : BaseItem
{
    public GameObject availableView;
    public WeaponView weaponView;
    public MoneyView moneyView;
    public GameObject buyButton;
    public MaterialRequiresView materialsView;

    bool lastAvail;
    bool lastFree;
    

    void Start()
    {



    }
    void Update()
    {
        Weapon attrs = (Weapon)ItemsAttrs.instance.get(name);
        // A tutorial trigger "Free" plus the name switches the price to Promo.
        bool free = TutorialManager.instance.hasTrigger("Free" + name);
        if (lastAvail != attrs.isAvailable() || free != lastFree)
        {
            availableView.SetActive(attrs.isAvailable());
            MoneyType moneyType = free ? MoneyType.Promo : attrs.moneyType;
            moneyView.Build(moneyType, attrs.getValue(), attrs.getOff());
            // The buy button is hidden once owned or while another player's ship is being viewed.
            buyButton.SetActive(!attrs.isAvailable() && !MultiplayerSocial.instance.isView());
            lastAvail = attrs.isAvailable();
            lastFree = free;
        }

    }

    void OnEnable()
    {
        Weapon attrs = (Weapon)ItemsAttrs.instance.get(name);
        weaponView.Build(attrs);

        materialsView.build(attrs.materialRequires);
        // Inverted so the following Update redraws.
        lastAvail = !attrs.isAvailable();

        GetComponent<LockedView>().rank = attrs.minRank;



        
        TutorialManager.instance.setButton("Weapon" + attrs.getAnalitycsName(), buyButton.GetComponent<Selectable>());

        Update();


    }


    public void buy()
    {

        Weapon weapon = (Weapon)ItemsAttrs.instance.get(name);

        // Too low a rank stops the purchase with an error before any payment.
        if (Stars.instance.rank < weapon.minRank)
        {
            MsgManager.showError(TextLang.get("need_rank"));
            return;
        }

        MoneyType mt = TutorialManager.instance.hasTrigger("Free" + name) ? MoneyType.Promo : weapon.moneyType;

        // Weapons without material requirements go straight to moneyView.buy.
        if (weapon.materialRequires.Length > 0 )
        {
            if (!materialsView.valid(weapon.materialRequires) || !MoneyView.canBuy(mt , weapon.getValue(), weapon.getOff()))
            {
                // On confirmation, MoneyView.process takes the payment and _buy runs; the dialog
                // is given calcCreditsRemaining.
                MsgManager.show(TextLang.get("no_resources"), MsgMode.Pay, null, yes => { if (yes) { MoneyView.process(mt , weapon.getValue(), weapon.getOff(), null, weapon.name); _buy(); } }, weapon.calcCreditsRemaining());
                return;
            }
        }

        if (moneyView.buy(mt, weapon.getValue(), weapon.getOff(), weapon.name))
        {
            _buy();

        }

    }

    void _buy()
    {
        Weapon attrs = (Weapon)ItemsAttrs.instance.get(name);

        // Materials are consumed only here, after a payment has been taken.
        materialsView.process(attrs.materialRequires);

        Analytics.LogEvent("Buy_Weapon", string.IsNullOrEmpty(attrs.analyticsName)?attrs.name:attrs.analyticsName);
        attrs.setAvailable(true);
        // A newly bought weapon becomes the selected one.
        Weapons.instance.select(name);
        TutorialManager.instance.set("WeaponBuy" + attrs.getAnalitycsName());
        SecurePrefs.instance.forceSave();

    }

    public void showInfo()
    {
        WeaponInfoScreen.instance.show((Weapon)ItemsAttrs.instance.get(name));
    }
}
