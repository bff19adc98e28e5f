/*
 * Shop card for a spaceship priced in money and crafting materials and gated by a minimum rank.
 * Start fills the fixed stats. OnEnable binds the material requirements, the lock rank and a
 * tutorial button. Update redraws the owned and buy views and the price when availability or a
 * tutorial free trigger changes, pricing as Promo while the ship is free. buy checks rank, then
 * pays directly or, on a shortfall, offers a payment dialog; both paths end in _buy, which
 * consumes materials, records ownership, selects the ship and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpaceshipItem : BaseItem
{

    public Text nameText;
    public Image image;    
    public MoneyView moneyView;
    public StarsView starsView;
    public GameObject buyView;
    public GameObject buyButton;
    public GameObject avalibleView;
    public Text floorsText;
    public Text monstersText;
    public Text materialsText;
    public MaterialRequiresView materialsView;


    bool lastAvail;
    bool lastFree;
    

    void Start()
    {

        SpaceshipValues attrs = (SpaceshipValues)ItemsAttrs.instance.get(name);
        image.sprite = attrs.getSprite();
        nameText.text = attrs.showName;
        materialsText.text = attrs.materials.ToString();
        floorsText.text = attrs.floors.ToString();
        monstersText.text = attrs.capacity.ToString();
        starsView.Build(attrs.getXP());
    }
    void Update()
    {
        SpaceshipValues attrs = (SpaceshipValues)ItemsAttrs.instance.get(name);
        // A tutorial trigger named "Free" plus the item name switches the price to Promo.
        bool free = TutorialManager.instance.hasTrigger("Free" + name);
        if (attrs.isAvailable() != lastAvail || free != lastFree)
        {
            avalibleView.SetActive(attrs.isAvailable());
            buyView.SetActive(!attrs.isAvailable());
            MoneyType moneyType = free ? MoneyType.Promo : attrs.moneyType;
            moneyView.Build(moneyType, attrs.getValue(), attrs.getOff());
            lastAvail = attrs.isAvailable();
            lastFree = free;
        }

    }

    void OnEnable()
    {
        SpaceshipValues attrs = (SpaceshipValues)ItemsAttrs.instance.get(name);
        materialsView.build(attrs.materialRequires);
        // Inverted so the following Update redraws.
        lastAvail = !attrs.isAvailable();

        GetComponent<LockedView>().rank = attrs.minRank;


        // Registers the buy button with the tutorial under "Spaceship" plus the analytics name.
        TutorialManager.instance.setButton("Spaceship" + attrs.getAnalitycsName(), buyButton.GetComponent<Selectable>());
        Update();


    }    

    public void buy()
    {
        SpaceshipValues spaceship = (SpaceshipValues)ItemsAttrs.instance.get(name);

        // Too low a rank shows an error before any money or material check.
        if (Stars.instance.rank < spaceship.minRank)
        {
            MsgManager.showError(TextLang.get("need_rank"));
            return;
        }
        MoneyType mt = TutorialManager.instance.hasTrigger("Free" + name) ? MoneyType.Promo : spaceship.moneyType;

        // Ships without material requirements skip the shortfall dialog and go straight to
        // moneyView.buy.
        if (spaceship.materialRequires.Length > 0 )
        {
            if (!materialsView.valid(spaceship.materialRequires) || !MoneyView.canBuy(mt, spaceship.getValue(), spaceship.getOff()))
            {
                // If the player confirms, MoneyView.process takes the payment and _buy runs; the
                // dialog is given calcCreditsRemaining.
                MsgManager.show(TextLang.get("no_resources"), MsgMode.Pay, null, yes => { if (yes) { MoneyView.process(mt, spaceship.getValue(), spaceship.getOff(), null, spaceship.name); _buy();  } }, spaceship.calcCreditsRemaining());
                return;
            }
        }

        
        if (moneyView.buy(mt, spaceship.getValue(), spaceship.getOff(), spaceship.name))
        {
            _buy();

        }
    }
    void _buy()
    {
        SpaceshipValues attrs = (SpaceshipValues)ItemsAttrs.instance.get(name);

        // Consumes the required materials; on the dialog path this runs after its payment.
        materialsView.process(attrs.materialRequires);

        Analytics.LogEvent("Buy_Spaceship", attrs.getAnalitycsName(), attrs.value);
        attrs.setAvailable(true);
        Spaceships.instance.set(name);
        // Sets the tutorial trigger "SpaceshipBuy" plus the analytics name.
        TutorialManager.instance.set("SpaceshipBuy" + attrs.getAnalitycsName());
        SecurePrefs.instance.forceSave();
    }

    public override int getOrder()
    {
        SpaceshipValues attrs = (SpaceshipValues)ItemsAttrs.instance.get(name);
        // Ships sort by their materials stat.
        return attrs.materials;
    }
}
