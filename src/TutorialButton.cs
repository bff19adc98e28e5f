/*
 * Marks a button inside a list item for the tutorial. The list appends the item's name to this
 * object's name before its first frame, and the button then registers under that name, so a
 * tutorial step can point at it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialButton : MonoBehaviour
{
    void Start()
    {
        Selectable button = GetComponent<Selectable>();
        if (button != null)
            TutorialManager.instance.setButton(name, button);
    }
}
