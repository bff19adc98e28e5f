/*
 * The stats a player spends status points on. The names build the "status_<name>" text keys, so
 * their spelling stays as the texts use it.
 */
public enum PlayerStatus
{
    Strength,
    Inteligence,
    Speed,
    Lucky
}
