/*
 * Labels the chosen table with a one-based number and shows each arrow only when a table exists in
 * that direction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftTableView : MonoBehaviour {
	public Text nameText;
	public GameObject nextButton, prevButton;

	public void update(int table, List<CraftTable> tables) {
		nameText.text = TextLang.get("craft_table") + ": " + (table + 1);
		nextButton.SetActive(table != (tables.Count - 1));
		prevButton.SetActive(table != 0);
	}
}
