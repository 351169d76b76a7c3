/*
 * Each frame once the character is dead, sets the death settings to reset the checkpoint but not
 * the location, with no delay, and makes the rigidbody non-kinematic.
 */
using UnityEngine;

public class SetStateAsDefault : AIStateHelper
{
    public void Update()
    {
        if (state.character.dead)
        {
            state.enemy.deathSettings.resetsCheckpointOnDeath = true;
            state.enemy.deathSettings.resetsLocationOnDeath = false;
            state.enemy.rb.isKinematic = false;
            state.enemy.deathSettings.noDelay = true;
        }
    }
}
