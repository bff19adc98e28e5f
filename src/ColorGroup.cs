/*
 * Sets one colour on this object's and its active children's Images and Texts. Inactive ones are
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorGroup : MonoBehaviour {

    public void setColor(Color c) {
        Image[] images = GetComponentsInChildren<Image>();
        foreach(Image img in images) {
            img.color = c;
        }
        Text[] texts = GetComponentsInChildren<Text>();
        foreach(Text t in texts) {
            t.color = c;
        }
    }
}
