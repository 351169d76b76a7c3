/*
 * Ties ink to the stack count, and every hit of the HITTER type gives 5 umami with ink particles.
 * While no shell is carried, each frame the shell ability is not held adds 100 to floatingTimer,
 * and reaching 700 resets the timer and removes one stack.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ChumInTheWater : StatusEffect
{
    /// <summary>
    /// Static, so every instance shares this one stat.
    /// </summary>
    public static StatBlock.GameStat stat;
    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
        InkVariableChange(0);
    }

    public override void Stack(Entity target)
    {
       // Stack and Unstack do not call the base methods; they only push the current displayCount
       // to the ink variable.
       InkVariableChange(displayCount);
    }

    public override void Unstack(Entity target)
    {
        InkVariableChange(displayCount);
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);
        if (player.carriedShell != null) return;
        if (!player.input.ShellAbilityHeld())
        {
            // Leaving aside any change base.UpdateEffect makes, seven frames without holding the
            // ability bring the timer from 0 to 700.
            floatingTimer += 100;
        }

        if (floatingTimer >= 700)
        {
            ResetTimer();
            // Unstacking through the owner either drops one stack or removes the effect when none
            // would remain.
            player.entityStatusEffects.StatusEffectUnstack(this);
        }
    }

    public void ResetTimer()
    {
        floatingTimer = 0;
    }

    public override void OnRemoved(Entity target)
    {
        ResetTimer();
        base.OnRemoved(target);
    }

    public override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        target.Subscribe<HitEvent>(ModifyMeleeDamage);
    }

    public override void UnsubscribeFromEvents()
    {
        base.UnsubscribeFromEvents();
        target.Unsubscribe<HitEvent>(ModifyMeleeDamage);
    }

    public void ModifyMeleeDamage(HitEvent e)
    {
        if (e.hitType == HitEvent.HITTYPE.HITTER)
        {
            //gain 1 ink charge for hits wiith this
            player.ChangeUmami(5);
            player.ParticlesForInk(5);
        }
    }
}
