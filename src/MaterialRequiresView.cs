/*
 * Lists crafting requirements as MaterialRequireItem rows cloned from baseItem, and checks or
 * consumes the required materials through ItemsAttrs. valid only checks, while process removes
 * each material's count without checking first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialRequiresView : MonoBehaviour
{
    public MaterialRequireItem baseItem;
    public Transform view;

    public void build(CraftRequire[] requires)
    {
        for (int i = 0; i < view.childCount; i++) Destroy(view.GetChild(i).gameObject);
        foreach (CraftRequire require in requires)
        {
            MaterialRequireItem mri = Instantiate(baseItem.gameObject, view).GetComponent<MaterialRequireItem>();
            mri.build(require);
            mri.gameObject.SetActive(true);
        }
    }

    public bool valid(CraftRequire[] requires)
    {
        foreach (CraftRequire require in requires)
        {
            // A removal is tested as a negative add; for example, needing 3 asks canAdd(-3). The
            // first material that fails stops the check.
            if (!ItemsAttrs.instance.get(require.material).canAdd(-require.count))
                return false;
        }

        return true;
    }

    public void process(CraftRequire[] requires)
    {
        foreach (CraftRequire require in requires)
        {
            ItemsAttrs.instance.get(require.material).add(-require.count, true, true);
        }
    }
}
