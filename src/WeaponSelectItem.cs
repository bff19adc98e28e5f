/*
 * Owned-weapon entry that marks the active weapon with an outline. Start creates this item's
 * outline material, Update sets its border when Weapons.actual changes, and OnDestroy destroys the
 * material. select equips only available weapons and clears the map selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectItem : BaseItem
{
    public Color selectColor;
    public WeaponView weaponView;
    Material m;
    string lastActual;

    void Start()
    {
        m = new Material(Shader.Find("UI/Default Outline"));
        m.SetColor("_BorderColor", selectColor);
        weaponView.image.material = m;


    }

    void Update()
    {

        Weapon attrs = (Weapon)ItemsAttrs.instance.get(name);
        if (lastActual != Weapons.instance.actual)
        {
            // Border 1.5 for the active weapon, 0 for any other.
            m.SetFloat("_BorderSize", Weapons.instance.actual == attrs.name ? 1.5f : 0);
            lastActual = Weapons.instance.actual;
        }


    }

    public override bool visible()
    {
        Weapon attrs = (Weapon)ItemsAttrs.instance.get(name);
        return attrs.isAvailable();

    }
    public void select()
    {
        Weapon attrs = (Weapon)ItemsAttrs.instance.get(name);
        if (attrs.isAvailable())
        {
            Weapons.instance.select(attrs.name);
            MapScreen.selectNone();
        }
    }

    void OnDestroy()
    {
        // The material was made by this item in Start, so it is destroyed along with the item.
        Destroy(m);
    }

    public void OnEnable()
    {
        Weapon attrs = (Weapon)ItemsAttrs.instance.get(name);
        weaponView.Build(attrs);
        // An empty string makes the next Update reapply the border.
        lastActual = string.Empty;
        
    }


}
