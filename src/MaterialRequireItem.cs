/*
 * Draws one crafting requirement: the material's sprite, its count (the badge is hidden unless the
 * count exceeds one), and either the valid mark or the quantity image, chosen by req.valid().
 */
using UnityEngine;
using UnityEngine.UI;
public class MaterialRequireItem : MonoBehaviour
{
    public Image image;
    public GameObject quantityView;
    public Image quantityImage;
    public Image validImage;
    public Text quantityText;

    public void build(CraftRequire req)
    {
        ItemValues attrs = ItemsAttrs.instance.get(req.material);
        image.sprite = attrs.getSprite();
        quantityView.SetActive(req.count > 1);
        quantityImage.gameObject.SetActive(!req.valid());
        validImage.gameObject.SetActive(req.valid());
        quantityText.text = req.count.ToString();
    }

}
