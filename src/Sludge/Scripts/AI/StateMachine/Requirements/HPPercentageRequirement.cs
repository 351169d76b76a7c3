/*
 * Passes when the health ratio is strictly below, or strictly above, percentage. A ratio exactly
 * equal to percentage never passes.
 */
using UnityEngine;

public class HPPercentageRequirement : AIStateValidityCheck
{
    [Range(0,1f)] public float percentage;
    public bool requireBelowPercentage;

    public override bool MeetsRequirement()
    {
        if (requireBelowPercentage)
            return state.enemy.healthRatio < percentage;
        
        return state.enemy.healthRatio > percentage;
    }
}
