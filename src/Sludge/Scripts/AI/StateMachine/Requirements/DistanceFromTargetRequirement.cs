/*
 * Validity check that passes when the enemy's distance to its target lies within [minDistance,
 * maxDistance], inclusive, with both bounds scaled by the enemy's world x-scale. Selection gizmos
 * draw both radii, turning magenta when the check is met.
 */
using UnityEngine;

public class DistanceFromTargetRequirement : AIStateValidityCheck
{
    public float minDistance;
    public float maxDistance;

    /// <summary>
    /// Only lossyScale.x is used; e.g. a minDistance of 2 at scale 1.5 gives 3.
    /// </summary>
    public float scaledMinDistance { get { return minDistance * state.enemy.transform.lossyScale.x; } }
    public float scaledMaxDistance { get { return maxDistance * state.enemy.transform.lossyScale.x; } }
    
    public override bool MeetsRequirement()
    {
        return state.enemy.DistanceFromTarget >= scaledMinDistance &&
               state.enemy.DistanceFromTarget <= scaledMaxDistance;
    }

    public void OnDrawGizmosSelected()
    {
        if (state == null)
            return;

        Gizmos.color = Color.blue;
        if (MeetsRequirement())
            Gizmos.color = Color.magenta;
        // The spheres are centred on the aggro target, since distance is measured from it.
        Gizmos.DrawWireSphere(state.enemy.aggroTarget.transform.position, scaledMinDistance);
        Gizmos.color = Color.red;
        if (MeetsRequirement())
            Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(state.enemy.aggroTarget.transform.position, scaledMaxDistance);
    }
}
