/*
 * Passes only while the enemy's controller reports it is grounded.
 */
using UnityEngine;

public class GroundedRequirement : AIStateValidityCheck
{
    public override bool MeetsRequirement()
    {
        return state.enemy.controller.isGrounded;
    }
}
