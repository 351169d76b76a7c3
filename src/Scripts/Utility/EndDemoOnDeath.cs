using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndDemoOnDeath : MonoBehaviour
{
    public Enemy enemy;
    public Boss boss;
    public GameObject endScreen;
    
    public void TestAggroTriggered(Enemy e)
    {
        // The aggroed enemy needs a DestructibleObject in its children, and each hit on it calls
        // TryEndDemo.
        DestructibleObject f = e.GetComponentInChildren<DestructibleObject>();
        f.onHit += TryEndDemo;
    }

    public void OnEnable()
    {
        if(boss != null)
            boss.onAggroTriggered += TestAggroTriggered;
    }

    public void OnDisable()
    {
        if(boss != null)
            boss.onAggroTriggered -= TestAggroTriggered;
    }

    public void TryEndDemo(HitEvent e)
    {
        // Every hit starts its own routine that waits on the enemy's GameObject.
        StartCoroutine(EndDemoRoutine(enemy.gameObject));
    }

    public IEnumerator EndDemoRoutine(GameObject spawn)
    {
        if (DemoManager.deathCount == 0 && PlayerLoader.instance != null && PlayerLoader.instance.players.Count > 0)
        {
            Destroy(PlayerLoader.instance);
        }

        // Unity's null check becomes true once spawn is destroyed.
        yield return new WaitUntil(() => spawn == null);

        // If the player died at least twice
        if(DemoManager.deathCount >= 2)
        {
            // Activate endscreen
            DemoManager.instance.EndDemo();
        }
        // Else we didnt die 2 times yet, hit soft reset
        else
        {
            // Only go to endscreen if boss was defeated
            DemoManager.SoftReset(false, boss != null);
        }
    }
}
