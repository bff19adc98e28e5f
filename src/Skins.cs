/*
 * Skin reads its price and discount from RemoteConfig under keys built from its analytics name,
 * falling back to the inspector values. Skins stores the selected skin's item name, resolves it
 * through ItemsAttrs, and saves it once loaded.
 */
using UnityEngine;


public class Skin : ItemValues
{
    public Sprite layoutSprite;

    public override int getValue()
    {
        return RemoteConfig.instance.getInt("skin_" + getAnalitycsName() + "_value",value);
    }

    public override float getOff()
    {
        return RemoteConfig.instance.getFloat("skin_" + getAnalitycsName() + "_off",off);
    }
}

public class Skins : SaveLoad {
    
    public static Skins instance;

    [System.NonSerialized]
    public string actual;

    private bool loaded;
    void Awake()
    {
        instance = this;
    }

    public override void save()
    {
        if(!loaded) return;

        SecurePrefs.instance.set("psk=",actual,false);
    }

    /// <summary>
    /// Falls back to Man and marks Man and Woman available on every load, whatever was saved.
    /// </summary>
    public override void load()
    {
        actual = SecurePrefs.instance.getString("psk=","Man",false);
        ItemsAttrs.instance.get("Man").setAvailable(true);
        ItemsAttrs.instance.get("Woman").setAvailable(true);
        
        loaded = true;
    }

    public Sprite getSprite()
    {
        Skin s = get();
        return s != null ? s.getSprite() : null;
    }
    /// <summary>
    /// Casts the ItemsAttrs entry to Skin, so the item named by actual must be a Skin; getSprite
    /// returns null when the lookup gives null.
    /// </summary>
    public Skin get() {
        return (Skin) ItemsAttrs.instance.get(actual);
    }

    public void select(string name) {
        actual = name;
    }

    public bool isSelected(string name) {
        return actual == name;
    }

}
