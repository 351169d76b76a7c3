/*
 * Holds banter settings: an index, a minimum fight time, a played flag and prerequisite banter
 * entries.
 */
using UnityEngine;

public class PlayBanterOnEntry : AIStateHelper
{
    public string banterIndex;
    public float minFightTime;
    [HideInInspector] public bool played;
    public PlayBanterOnEntry[] requiredPreviousBanter;

    public Enemy enemy;
    public void TryPlayBanter(AIState state)
    {
    }
}
