/*
 * Screen codes of MenuManager.goDirect ("screen,tab,pos"): 2 is the shop.
 */
public enum MenuType
{
    SHOP = 2
}
