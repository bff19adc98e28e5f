/*
 * Entry for a sub-ship that can be put into or taken out of the current spaceship's dragonport.
 * Update redraws the count and the add and remove buttons when the owned count changes. Every
 * dragonport call is skipped when the current ship has no dragonport. visible shows the entry
 * while any are owned or one sits in the port.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubShipSelectItem : BaseItem
{

    public Text nameText;
    public Image image;
    public GameObject selectedView;
    public Text quantityText;
    public GameObject quantityView;
    public GameObject addButton;
    public GameObject removeButton;
    public Color selectColor;

    Material m;
    string lastName = string.Empty;
    int lastID = -1;
    int lastQuantity = -1;

    void Start()
    {

    }

    void Update()
    {
        ItemValues attrs = ItemsAttrs.instance.get(name);

        if (lastQuantity != attrs.count)
        {
            quantityText.text = attrs.count.ToString();
            quantityView.SetActive(attrs.count > 0);
            addButton.SetActive(attrs.count > 0);
            // Shown only while this sub-ship is in the port; it is refreshed only when the count
            // changes.
            removeButton.SetActive(Spaceships.instance.get().dragonport != null && Spaceships.instance.get().dragonport.hasSubShip(name));
            lastQuantity = attrs.count;
        }
    }

    public void remove()
    {
        if (Spaceships.instance.get().dragonport != null)
            Spaceships.instance.get().dragonport.remove(name);
    }

    public void add()
    {
        
        if (Spaceships.instance.get().dragonport != null)
        {
            // A full port shows a pets_limit error instead of adding.
            if (Spaceships.instance.get().dragonport.canAdd())
                Spaceships.instance.get().dragonport.add(name);
            else
            {
                MsgManager.showError(TextLang.get("pets_limit"));
            }
        }
    }


    public override bool visible()
    {
        int quantity = ItemsAttrs.instance.get(name).count;
        bool hasInPort = false;
        if (Spaceships.instance.get().dragonport != null)
            hasInPort = Spaceships.instance.get().dragonport.hasSubShip(name);

        // Stays listed with zero stock while one is still docked.
        return quantity > 0 || hasInPort;
    }

    void OnEnable()
    {
        ItemValues attrs = ItemsAttrs.instance.get(name);
        nameText.text = TextLang.get(attrs.showName);
        image.sprite = attrs.getSprite();
        lastName = string.Empty;
        lastID = -1;
        // -1 makes the immediate Update redraw.
        lastQuantity = -1;
        Update();
    }
}
