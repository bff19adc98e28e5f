/*
 * Shows the sprite of its element whenever enabled and, when selected, hands that element to
 * AffinityManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AffinitySelectItem : MonoBehaviour
{
    public Image image;
    public Element element;

    void OnEnable()
    {
        image.sprite = ElementsAttrs.instance.get(element).sprite;
    }

    public void select()
    {
        AffinityManager.instance.set(element);
    }
}
