/*
 * Holds a player reference and an activation flag; every override only forwards to the base.
 * ActivateCycleOfDecay does the work: it schedules damage on each living enemy, grants the focus
 * effect and gives up one stack of this effect.
 */
using Dreamteck;
using NaughtyAttributes;
using UnityEngine;

public class CycleOfDecay : StatusEffect
{
    public Player player;

    public bool hasActivated;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
    }

    public override void UpdateEffect(Entity target)
    {
    }

    public override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
    }

    public override void UnsubscribeFromEvents()
    {
        base.UnsubscribeFromEvents();
    }

    public void ModifyUmamiDamage(HitEvent e)
    {
    }

    public void ActivateCycleOfDecay(Entity target)
    {
        hasActivated = true;

        foreach (Entity enemy in Enemy.allEnemies)
        {
            Enemy e = enemy as Enemy;

            // Dead enemies are skipped, so only enemies alive now get the delayed hit.
            if (e.dead)
            {
                continue;
            }

            // The damage of 0.5 lands 0.25 seconds later, through each enemy's own Invoke.
            enemy.Invoke(() => e.TakeDamage(0.5f), 0.25f);
        }

        player.entityStatusEffects.AddStatusEffect(Instantiate(player.itemDatabase.focus));

        // Unstacking goes last, after the focus effect has been added.
        player.entityStatusEffects.StatusEffectUnstack(this);
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);
    }
}
