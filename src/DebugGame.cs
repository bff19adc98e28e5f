/*
 * Every tenth frame, writes the device's graphics memory size in MB into a UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGame : MonoBehaviour {

    private int i;
    public Text memText;

    private void Update() {
        if (i++ % 10 == 0) {
            memText.text = SystemInfo.graphicsMemorySize + " MB";
        }
    }
}
