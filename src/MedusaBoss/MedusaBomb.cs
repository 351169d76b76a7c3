/*
 * A projectile bomb that checks a 2D circle of triggerRadius on each update. It breaks on a
 * non-trigger collider belonging to an entity of another team, or on one tagged TreasureBox.
 */
using System.Collections.Generic;
using UnityEngine;

public class MedusaBomb : ProjectileEntity
{
    public float triggerRadius;
    
    public override void BreakOnHit()
    {
        if (sourceEntity != null)
        {
            // A bomb from a PrayaDubia in phase two is removed without the base break handling.
            // With no source entity, nothing happens.
            PrayaDubia enemy = sourceEntity.GetComponent<PrayaDubia>();
            if (enemy != null && enemy.phaseTwo) Destroy(gameObject);
            else base.BreakOnHit();
        }
    }

    public override void UpdateEntity()
    {
        ContactFilter2D bombContact = new ContactFilter2D();
        bombContact.SetLayerMask(GameManager.GetPlayerEnemyLayermask());
        // Trigger colliders are excluded from the overlap.
        bombContact.useTriggers = false;

        List<Collider2D> results = new List<Collider2D>();
        Physics2D.OverlapCircle(transform.position, triggerRadius, bombContact, results);
        foreach (Collider2D c in results)
        {
            Entity e = c.GetComponent<Entity>();
            if (e != null && e.team != team)
            {
                Break();
            }
            else if (c.CompareTag("TreasureBox"))
            {
                Break();
            }
        }
    }

    public void Break()
    {
        Die();
        Destroy(gameObject);
    }
}
