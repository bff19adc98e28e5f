/*
 * On enable, may ask once whether to open the shop's crystals page; the stored ShopMenuHint flag
 * stops the question from repeating.
 */
using UnityEngine;

public class ShopMenuManager : MonoBehaviour {
   
    void OnEnable() {

        // Random.Range(0, 10) gives 0 to 9, so only 8 or 9 pass, a 20% chance per enable.
        if(!MultiplayerSocial.instance.isView() && Random.Range(0, 10) > 7 && Stars.instance.rank >= 2 && SecurePrefs.instance.getInt("ShopMenuHint",true) == 0) {
            SecurePrefs.instance.set("ShopMenuHint", 1, true);
            MsgManager.show(TextLang.get("shop_buy_hint"), MsgMode.Ask, null, (yes) => {
                if(yes) {
                    MenuManager.instance.goDirect((int)Menu.Shop + "," + (int)Menu.Shop_Crystals + "," + 0);
                }
            });
        }
    }
}
