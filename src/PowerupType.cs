/*
 * Which bar a battle potion refills.
 */
public enum PowerupType
{
    HP,
    MP
}
