/*
 * Hit animation played on the target of an attack. It travels as an int in replays and network
 * messages; the animations themselves are chosen by number in the inspector, None (0) plays none.
 */
public enum StrokeAnimType
{
    None = 0
}
