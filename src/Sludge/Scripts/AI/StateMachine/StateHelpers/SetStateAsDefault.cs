using UnityEngine;

public class SetStateAsDefault : AIStateHelper
{
    public void Update()
    {
        if (state.character.dead)
        {
            state.enemy.health.resetsCheckpointOnDeath = true;
            state.enemy.health.resetsLocationOnDeath = false;
            state.enemy.content.heightMapInteraction.rb.SetKinematicSafe(false);
            state.enemy.health.noDelay = true;
        }
    }
}
