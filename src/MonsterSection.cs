/*
 * Zone of the world a map, a monster or a monster list belongs to. The sections are set by number
 * in the inspector and only compared with each other, so no name is declared here.
 */
public enum MonsterSection
{
}
