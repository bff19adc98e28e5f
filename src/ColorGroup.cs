using UnityEngine;
using UnityEngine.UI;

public class ColorGroup : MonoBehaviour {

    public void setColor(Color c) {
        Image[] i = GetComponentsInChildren<Image>();
        foreach(Image img in i) {
            img.color = c;
        }
        Text[] x = GetComponentsInChildren<Text>();
        foreach(Text t in x) {
            t.color = c;
        }
    }
}
