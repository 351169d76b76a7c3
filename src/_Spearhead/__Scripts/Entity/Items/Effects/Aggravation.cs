/*
 * Slows one stat by taking 0.3 off it while the player stands still. Movement input starts a
 * cancel that removes the modifier, waits three frames and then fires cancelEvent. A hit sets
 * decayTime to zero. UpdateTime is emptied, so no base time bookkeeping runs for this effect.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Aggravation : StatusEffect 
{
    public StatBlock.GameStat stat;
    public UnityEvent cancelEvent;
    public bool destroying;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);

        // The same -0.3 value is removed later, and List.Remove takes out only one matching entry.
        stat.activeMods.Add(-0.3f);
        target.Broadcast(new StatBlock.GameStatUpdatedEvent());
        floatingTimer = decayTime / 2;
    }
   

    public IEnumerator CancelAggravation()
    {
        destroying = true;
        // Remove returns false when no -0.3 entry is left, for example after OnRemoved has already
        // run.
        if (stat.activeMods.Remove(-0.3f))
        {
            target.Broadcast(new StatBlock.GameStatUpdatedEvent());
        }
        else
        {
            Debug.LogWarning("10x LAST LOGIN was removed erroneously.");
        }

        yield return null;
        yield return null;
        yield return null;

        cancelEvent.Invoke();
    }

    public override void UpdateEffect(Entity target)
    {
        base.UpdateEffect(target);

        // The flag ensures a single cancel coroutine starts, even though the input stays held over
        // many frames.
        if (destroying)
        {
            return;
        }

        if (player.InputDirection != Vector3.zero)
        {
            target.StartCoroutine(CancelAggravation());
        }
    }

    public override void UpdateTime(Entity target)
    {
        //do nothing
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);

        // This fires cancelEvent again even if the cancel coroutine has already fired it.
        cancelEvent.Invoke();

        stat.activeMods.Remove(-0.3f);
        target.Broadcast(new StatBlock.GameStatUpdatedEvent());
    }

    public override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        target.Subscribe<HitEvent>(OnHit);
    }

    public override void UnsubscribeFromEvents()
    {
        base.UnsubscribeFromEvents();
        target.Unsubscribe<HitEvent>(OnHit);
    }

    public void OnHit(HitEvent e)
    {
        decayTime = 0.0f;
    }
}
