/*
 * goDirect codes ("screen,tab,pos"): Shop is the shop screen (2), Shop_Crystals the shop tab that
 * sells coins and crystals (7, the tab Money and PremiumMoney open with "2,7,x").
 */
public enum Menu
{
    Shop = 2,
    Shop_Crystals = 7
}
