/*
 * Shows a factor with one decimal, an up arrow in upColor when it is at least 1 and a down arrow
 * in downColor below 1, and colors the text to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class OscillationView : MonoBehaviour
{
    public Text text;
    public Image up;
    public Image down;
    public Color upColor;
    public Color downColor;

    public void set(float factor)
    {
        text.text = factor.ToString("N1");
        var u = factor >= 1;
        var c = u ? upColor : downColor;
        up.gameObject.SetActive(u);
        down.gameObject.SetActive(!u);
        up.color = c;
        down.color = c;
        text.color = c;
    }
}
