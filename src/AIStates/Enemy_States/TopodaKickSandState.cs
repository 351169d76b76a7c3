/*
 * Melee attack state the Topoda fires on demand: Attack turns the enemy toward a direction and
 * switches from whichever state is active into this one.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Animancer;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;

public class TopodaKickSandState : MeleeAttackState
{
    // Kicks sand towards direction, now
    public void Attack(Vector3 direction)
    {
        enemy._forward = direction;
        enemy.TransitionStates(enemy.activeAIState, this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBreak()
    {
    }
}
