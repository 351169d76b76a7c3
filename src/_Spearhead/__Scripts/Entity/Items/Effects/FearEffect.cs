/*
 * Marks itself applied after the base setup and otherwise keeps the base behaviour.
 */
using UnityEngine;
using UnityEngine.AI;

public class FearEffect : StatusEffect
{
    public float startingFearBlockTime;

    public Player player;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);

        applied = true;
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);
    }
}
