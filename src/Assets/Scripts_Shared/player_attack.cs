// The player's attack timing shared across scenes; reset_t is the tick the attack clock last restarted at
public static class player_attack
{
    public static long reset_t;
}
