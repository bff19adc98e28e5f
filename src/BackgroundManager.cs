/*
 * Static handle that shows or hides its own GameObject; Awake registers the instance.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

    public static BackgroundManager instance;

    private void Awake() {
        instance = this;
    }

    public void show() {
        gameObject.SetActive(true);
    }

    public void hide() {
        gameObject.SetActive(false);
    }
}
