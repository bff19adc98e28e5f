/*
 * Terrain a monster spawns on. Ground (0) is also what a map cell with no ground block reads as.
 */
public enum MonsterTile
{
    Ground = 0,
    Water = 1
}
