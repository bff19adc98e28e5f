/*
 * Drives a craft table's progress bar: each frame the bar's x scale is set to the table's
 * progress, and disabling the panel shrinks the bar to zero width.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftTableUI : TileObjectUI {
	public GameObject bar;

	private CraftTable t;

	public override void Update() {
		// Looks the CraftTable up once, on the first frame that has an object.
		if (t == null && o != null) {
			t = o.GetComponent<CraftTable>();
		}
		if (o != null) {
			set(t.getProgress());
		}
	}

	public void set(float value) {
		if (Time.timeScale > 0f && bar != null) {
			bar.transform.localScale = new Vector3(value, bar.transform.localScale.y, bar.transform.localScale.z);
		}
	}

	private void OnDisable() {
		if (bar != null) {
			bar.transform.localScale = new Vector3(0f, bar.transform.localScale.y, bar.transform.localScale.z);
		}
	}
}
