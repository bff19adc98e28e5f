/*
 * Lists an owned spaceship for choosing the active one. Update watches the first entry of
 * Spaceships.actualSpaceship and, when it changes, toggles the selected view and an outline border
 * on the image. visible limits the list to available ships.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpaceshipSelectItem : BaseItem
{

    public Text nameText;
    public Color selectColor;
    public Image image;    
    public Text floorsText;
    public Text monstersText;
    public Text materialsText;
    public GameObject selectedView;

    Material m;
    string lastID = string.Empty;

    void Start()
    {



    }
    void Update()
    {
        SpaceshipValues attrs = (SpaceshipValues)ItemsAttrs.instance.get(name);
        if (lastID != Spaceships.instance.actualSpaceship[0])
        {
            selectedView.SetActive(attrs.name == Spaceships.instance.actualSpaceship[0]);

            // The outline material is created once per item, on first need, and tinted with
            // selectColor.
            if (m == null)
            {
                m = new Material(Shader.Find("UI/Default Outline"));
                m.SetColor("_BorderColor", selectColor);
                image.material = m;
            }

            // Border 1.5 for the active ship, 0 for every other one.
            m.SetFloat("_BorderSize", attrs.name == Spaceships.instance.actualSpaceship[0] ? 1.5f : 0);

            // Disabling and re-enabling the image makes it redraw with the changed material
            // property.
            image.enabled = false;
            image.enabled = true;

            lastID = Spaceships.instance.actualSpaceship[0];
        }

    }

    
    public void select()
    {
        Spaceships.instance.set(name);

    }

    public override bool visible()
    {
        return ItemsAttrs.instance.get(name).isAvailable();
    }

    void OnEnable()
    {
        SpaceshipValues attrs = (SpaceshipValues)ItemsAttrs.instance.get(name);
        nameText.text = attrs.showName;
        image.sprite = attrs.getSprite();
        materialsText.text = attrs.materials.ToString();
        floorsText.text = attrs.floors.ToString();
        monstersText.text = attrs.capacity.ToString();
        // An empty id makes the next Update refresh the selection state.
        lastID = string.Empty;
        Update();
    }


    
}
