/*
 * Opens the Play Store page of the app named in app.
 */
using UnityEngine;

public class CrossAppButton : MonoBehaviour {
	public string app;

	public void press() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.solrilia." + app);
	}
}
