using UnityEngine;

// make sure the enemy's angle to the player is near the specified angle before entering this requirement
public class AngleFromTargetRequirement : AIStateValidityCheck
{
    public float preferredAngle;
    public float maxAngleDifference;

    public override bool MeetsRequirement()
    {
        // Passes only when a player exists and the enemy's angle lies strictly within
        // maxAngleDifference of the player's angle plus preferredAngle.
        return Player.instance != null && Mathf.Abs((Player.instance.angle + preferredAngle).DAngleBetween(state.enemy.angle)) < maxAngleDifference;
    }
}
