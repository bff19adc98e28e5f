/*
 * Elemental affinity of players, monsters and effects. It is saved and sent as an int. None (0)
 * means no element; Neutral is the same value, the affinity of a player who has not chosen one.
 */
public enum Element
{
    None = 0,
    Neutral = None,
    Fire,
    Water,
    Metal,
    Thunder,
    Ice,
    Dark,
    Light
}
