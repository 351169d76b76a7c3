/*
 * Lets a state pass only once its enemy has spent at least requiredTime aggroed.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TimeInCombatRequirement : AIStateValidityCheck
{
    public float requiredTime;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool MeetsRequirement()
    {
        return state.enemy.timeSpentAggro >= requiredTime;
    }
}
