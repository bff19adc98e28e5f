/*
 * Category of a shop or inventory item. The names also build remote config keys
 * ("category_<type>_factor") and analytics events. Object (0) is a plain placeable object, the
 * type an item has when none of the special categories is set.
 */
public enum ItemType
{
    Object = 0,
    Weapon = 1,
    Spaceship = 2,
    Material = 3,
    Consumable = 4
}
