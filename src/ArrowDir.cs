/*
 * Side from which the tutorial arrow points at its target.
 */
public enum ArrowDir
{
    Left,
    Right,
    Up,
    Down,
    Center
}
