// Counters of crustacean hit sounds, sent to FMOD as parameters
public class CrustaNoises
{
    public static CrustaNoises s = new CrustaNoises();

    public int instHitBossAndCrustaceanEnemy;
    public int instHitBossAndCrustaceanEnemyStreak;
}
