/*
 * Shows the XP (stars) an item awards; it hides itself when the item awards none.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsView : MonoBehaviour
{
    public Text text;

    public void Build(int xp)
    {
        text.text = "+" + xp;
        gameObject.SetActive(xp > 0);
    }
}
