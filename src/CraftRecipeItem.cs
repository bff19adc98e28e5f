/*
 * Recipe entry in the craft screen; each frame it shows a progress bar only while the current
 * table is crafting this recipe, and selecting it passes its name to CraftScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftRecipeItem : BaseItem
{
    public Image image;
    public BarView bar;

    public void OnEnable()
    {
        image.sprite = ItemsAttrs.instance.get(name).getSprite();
    }

    public void Update()
    {
        CraftTable table = CraftScreen.instance.getTable();
        bar.gameObject.SetActive(table.crafting == this.name);
        if(table.crafting == this.name)
        {
            bar.Build(table.getProgress());
        }
    }

    public void select()
    {
        CraftScreen.instance.select(name);
    }
}
