/*
 * Shop-only NPC panel. build sets the NPC portrait and, when the NPC sells anything, replaces the
 * rows with one Item per ShopItem carrying its name and override value. Closing hides the mission
 * screen, enabling hides the map buttons, and disabling restores them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogNPCShop : MonoBehaviour {

	public Image image;
	public Text nameText;

	public Text text;

	[Space()]
	public GameObject view;
	public Item baseItem;

	private NPC npc;

	public void build(NPC npc) {
		this.npc = npc;
		image.sprite = npc.sprite;

		// An empty shop leaves the previous rows in place.
		if (npc.shop.Length > 0) {
			while (view.transform.childCount > 0) {
				DestroyImmediate(view.transform.GetChild(0).gameObject);
			}
			foreach (ShopItem i in npc.shop) {
				var go = Instantiate(baseItem.gameObject);
				go.transform.SetParent(view.transform, true);
				go.transform.localScale = Vector3.one;
				go.GetComponent<Item>().name = i.itemName;
				go.GetComponent<Item>().overrideValue = i.value;
				go.SetActive(true);
			}
		}
	}

	public void hide() {
		MissionScreen.hide();
	}

	void OnEnable() {
		MapScreen.hideButtons();
	}

	void OnDisable() {
		MapScreen.showButtons();
	}
}
