/*
 * Shows one material's icon by looking up its sprite in ItemsAttrs by item name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapMaterialInfoItem : MonoBehaviour
{
    public Image image;

    public void build(string material)
    {
        image.sprite = ItemsAttrs.instance.get(material).getSprite();
    }
}
