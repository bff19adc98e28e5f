/*
 * Hides its button whenever enabled. Press asks the shop controller to restore purchases and shows
 * a localized error when that call returns false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class RestorePurchases : MonoBehaviour
{
    public GameObject button;

    void OnEnable()
    {
        this.button.SetActive(false);
    }

    public void Press()
    {
        if (!ShopController.instance.RestorePurchases())
        {
            MsgManager.showError(TextLang.get("restore_purchase_failed"));
        }
    }
}
