/*
 * While enabled, listens for every enemy kill; when the target is the assigned enemy it unlocks
 * boolProgress and the intValue on intProgress, whichever are set.
 */
using UnityEngine;

public class SetSaveBoolOnKilled : ProgressSetterBase
{
    public Enemy enemy;
    public void OnEnable()
    {
        Enemy.enemyKilledEvent += TestEnemyKilled;
    }
    public void OnDisable()
    {
        Enemy.enemyKilledEvent -= TestEnemyKilled;
    }
    public void TestEnemyKilled(HitEvent e)
    {

        if (e.target != enemy) return;
        if (boolProgress)
        {
            boolProgress.Unlock();
        }
        if (intProgress)
        {
            intProgress.UnlockValue(intValue);
        }
    }
}
