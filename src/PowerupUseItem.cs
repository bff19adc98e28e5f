/*
 * Button that spends one powerup during monster catching. Stock is removed only after
 * MonsterCatchManager accepts the use. A powerup flagged oneUse then stays disabled until build
 * clears used.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupUseItem : MonoBehaviour
{
    /// <summary>
    /// Key into ItemsAttrs; this field hides the inherited Object.name.
    /// </summary>
    public string name;
    public GameObject view;
    public Text countText;
    bool used = false;

    public void build()
    {
        used = false;
    }

    void OnEnable()
    {
        update();
    }

    void update()
    {
        countText.text = ItemsAttrs.instance.get(name).count.ToString();
        // Disabled when stock is zero or a one-use powerup has already been used.
        view.GetComponentInChildren<Button>().interactable = ItemsAttrs.instance.get(name).count > 0 && !used;
    }

    public void use()
    {

        if (ItemsAttrs.instance.get(name).canAdd(-1) && MonsterCatchManager.usePowerup(name))
        {
            ItemsAttrs.instance.get(name).add(-1);
            used = ItemsAttrs.instance.get(name).o.GetComponent<PowerupValues>().oneUse;
            update();


        }
    }


}
