/*
 * Currency of a price. Coins (also called Money) is the soft currency, Credit the premium one and
 * PVPCoins the PvP one. None is shown as "FREE"; Free and Promo are tutorial and promo gifts.
 */
public enum MoneyType
{
    None = 0,
    Coins = 1,
    Money = Coins,
    Credit = 2,
    PVPCoins = 3,
    Free = 4,
    Promo = 5
}
