/*
 * Card for one monster species in the collection. Update compares quantity, known flag, value and
 * size record with cached copies, and rebuilds every view only when one differs. OnEnable
 * invalidates that cache, so the first Update always redraws. remove sells the whole stack for
 * coins, and getOrder gives the sort key, with bosses offset by 999.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterItem : BaseItem
{
    public MonsterView monsterView;
    public Text quantityText;
    public GameObject quantityView;
    public MoneyView moneyView;
    public Text unknowValue;
    public GameObject sellButton;
    public MoneyView sellMoneyView;
    public Text bossText;
    public Text dungeonLevelText;
    public OscillationView oscillationView;
    public OscillationView oscillationView2;

    bool lastKnow;
    int lastQuantity = -1;
    int lastValue = -1;
    float lastSize = -1;


    void Start()
    {
    }
    void Update()
    {
        MonsterValues attrs = MonsterAttrs.instance.get(name);
        int quantity = attrs.quantity;
        bool boss = attrs.boss;
        int value = attrs.getValue();


        if (quantity != lastQuantity || attrs.know != lastKnow || value!=lastValue || attrs.sizeRecord != lastSize)
        {
            monsterView.Build(name);
            quantityText.text = quantity.ToString();
            if (quantity > 0 && !boss)
                quantityView.SetActive(true);
            else
                quantityView.SetActive(false);

            // True when the player holds this monster and isn't viewing another player's ship; the
            // sell button needs it, and it hides the unit price.
            bool mySpaceship = quantity > 0 && !MultiplayerSocial.instance.isView();

            unknowValue.gameObject.SetActive(!attrs.know);
            moneyView.gameObject.SetActive(attrs.know && !mySpaceship && !boss);
            bossText.gameObject.SetActive(boss);
            oscillationView.set(attrs.oscillation);
            oscillationView2.set(attrs.oscillation);

            // Unknown monsters are drawn through the BlackWhiteGroup set state; known ones are
            // reset.
            if (attrs.know)
                GetComponent<BlackWhiteGroup>().reset();
            else
                GetComponent<BlackWhiteGroup>().set(); ;



            sellButton.SetActive(mySpaceship && attrs.know && !boss);

            moneyView.Build(MoneyType.Coins, value, 0);

            // The stack price is value times quantity, the same amount remove charges.
            sellMoneyView.Build(MoneyType.Coins, value * attrs.quantity, 0);

            // dungeonLevel is zero-based, so it is shown plus one; unknown monsters show ???.
            dungeonLevelText.text = TextLang.get("dungeon_level") + ": " + (attrs.know ? (attrs.dungeonLevel + 1).ToString() : "???");
            lastQuantity = quantity;
            lastKnow = attrs.know;
            lastValue = value;
            lastSize = attrs.sizeRecord;
        }



    }

    public void remove()
    {
        MonsterValues attrs = MonsterAttrs.instance.get(name);
        int value = attrs.getValue();

        // If the sale fails nothing changes; on success both analytics events log the stack total
        // and the quantity drops to zero.
        if (!sellMoneyView.sell(MoneyType.Coins, value * attrs.quantity))
            return;

        Analytics.LogEvent("Sell_Monster_Section", attrs.section.ToString(), attrs.name, value * attrs.quantity);
        Analytics.LogEvent("Sell_Monster_Rarity", attrs.rarity.ToString(), attrs.name, value * attrs.quantity);

        attrs.quantity = 0;
    }

    public bool isKnow()
    {
        return MonsterAttrs.instance.get(name).know;
    }
    public void showInfo()
    {
        MonsterValues attrs = MonsterAttrs.instance.get(name);
        // The info screen opens only for known monsters.
        if (attrs.know)
            MonsterInfoScreen.instance.show(name);
    }

    void OnEnable()
    {
        MonsterValues attrs = MonsterAttrs.instance.get(name);
        // The opposite of the current flag makes the change check fire even if nothing else
        // differs.
        lastKnow = !attrs.know;
        lastQuantity = -1;
        lastValue = -1;
        lastSize = -1;
        Update();
    }

    public override int getOrder()
    {
        MonsterValues attrs = MonsterAttrs.instance.get(name);
        // Example: a non-boss at dungeonLevel 2 with rarity 3 gives 23; a boss gets 999 added on
        // top.
        return (attrs.boss ? 999 : 0) + attrs.dungeonLevel * 10 + (int)attrs.rarity;
    }
}
