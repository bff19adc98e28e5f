/*
 * Tab codes of the shop's pager (MenuManager.shopSwap), the second part of goDirect's
 * "screen,tab,pos".
 */
public enum ShopComponentType
{
    Weapon = 1
}
