/*
 * Owns the player's item catalogue, indexed by name and by type. Before an item is handed out, it
 * makes sure that item has loaded its data for the current SecurePrefs mode. CraftRequire compares
 * an owned count with this catalogue. Saving is skipped until load has been called; after that,
 * every item in the catalogue is brought up to date and then saved.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct CraftRequire
{
	public string material;
	public int count;

	public bool valid() {
		// material must name a known item, because a null result from get is dereferenced.
		return ItemsAttrs.instance.get(material).count >= count;
	}
}

public class ItemsAttrs : SaveLoad {

	public static ItemsAttrs instance;
	public ItemValues[] itemsAttrs;
	Dictionary<string, ItemValues> itemsHash;
	Dictionary<ItemType, List<ItemValues>> typeHash;
	Dictionary<string, int> itemCount;
	bool loaded;
	int dataMode = -1;

	public List<ItemValues> getItems(ItemType t) {
		if (typeHash == null) {
			typeHash = new Dictionary<ItemType, List<ItemValues>> ();
			foreach (var i in itemsAttrs) {
				if (!typeHash.ContainsKey (i.type)) {
					typeHash [i.type] = new List<ItemValues> ();
				}
				typeHash [i.type].Add (i);

				loadItem (i);
			}
		}

		// A type with no items throws here, since only types present in itemsAttrs get a list.
		return typeHash [t];
	}

	public int countAvailables(ItemType t) {
		var count = 0;
		var items = instance.getItems (t);
		foreach (var i in items)
		    if (i.isAvailable()) 
				++count;

		return count;
	}

	public ItemValues firstAvail(ItemType t) {
		var items = instance.getItems (t);
		foreach (var i in items)
		    if (i.isAvailable())
				return i;
		
		return null;
	}
	
	public ItemValues get(string name) {
		if (string.IsNullOrEmpty(name)) return null;
		if (itemsHash == null) {
			itemsHash = new Dictionary<string, ItemValues> ();
			foreach (var i in instance.itemsAttrs)
				itemsHash.Add (i.name, i);
		}

		if (!itemsHash.ContainsKey (name)) {
			print ("Item no exists: " + name);
			return null;
		}

		loadItem (itemsHash [name]);
		return itemsHash [name];
	}

	void Awake() {
		instance = this;
	}

	public bool anyItem(string[] names) {
		foreach (var name in names)
			if (get (name).count > 0)
				return true;

		return false;
	}

	/// <summary>
	/// Normal mode maps to 1 and any other mode to 0. An item reloads only when its recorded mode
	/// differs, so each mode switch reloads it once.
	/// </summary>
	void loadItem(ItemValues i) {
		var mode = SecurePrefs.instance.isNormalMode()? 1 : 0;
		if (mode != i.dataMode) {
			i.load ();
			i.dataMode = mode;
		}
	}

	public override void save() {
		if (!loaded) {
			return;
		}
		foreach (var item in itemsAttrs) {
			instance.loadItem (item);
			item.save ();
		}
	}

	public override void load() {
		loaded = true;
	}
}
