/*
 * Holds its caster and a player reference and keeps the base apply and remove behaviour.
 */
using UnityEngine;
using UnityEngine.AI;

public class HypnosisEffect : StatusEffect
{
    public Enemy caster;
    public Player player;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);
    }

    public override void OnRemoved(Entity target)
    {
        base.OnRemoved(target);
    }
}
