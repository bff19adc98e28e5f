/*
 * Online config read from the server (Config/PvP_filter): the rank divisor that groups players
 * into quick match variants; 999 when the server sets none.
 */
public class SocialConfig
{
    public int pvpFilter = 999;
}
