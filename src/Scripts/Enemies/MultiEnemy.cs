/*
 * Treats a list of enemies as one enemy. Its health is the number of listed members, and damage
 * events from any member are re-raised as its own onDamaged. When any member is aggroed, it
 * triggers aggro for itself and every member.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using static UnityEngine.Mathf;

public class MultiEnemy : Enemy
{
    [BoxGroup("Multi Enemy")] public List<Enemy> enemies;
    public bool willUpdateHealth;

    public override void OnEnable()
    {
        base.OnEnable();

        // Null members are skipped, and every other member's damage is relayed through
        // TestEntityDamaged.
        foreach (Enemy enemy in enemies)
        {
            if (enemy != null)
            {
                enemy.onDamaged += TestEntityDamaged;
            }
        }
    }

    public void TestEntityDamaged(HitEvent e)
    {
        onDamaged?.Invoke(e);
    }
    
    public override void UpdateEntity()
    {
        base.UpdateEntity();

        if (willUpdateHealth)
        {
            UpdateHealth();
        }

        UpdateAggro();
    }
    public override void InitializeHealth()
    {
        // Three listed enemies give a health and starting health of 3.
        health = enemies.Count;
        startingHealth = health;
    }

    public void UpdateHealth()
    {
        // Drops destroyed or empty entries before counting, so health falls as members die;
        // startingHealth follows it down.
        enemies.RemoveAll(e => e == null);

        health = enemies.Count;
        startingHealth = health;
    }

    public void UpdateAggro()
    {
        // Runs every frame, and TriggerAggro fires once for each aggroed member, re-triggering
        // every member each time.
        foreach (Enemy enemy in enemies)
        {
            if (enemy.aggro)
            {
                TriggerAggro();
            }
        }
    }
    
    public override void TriggerAggro()
    {
        base.TriggerAggro();

        foreach (Enemy enemy in enemies)
        {
            enemy.TriggerAggro();
        }
    }


}
