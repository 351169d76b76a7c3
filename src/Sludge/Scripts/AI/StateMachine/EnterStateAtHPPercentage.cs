using UnityEngine;

public class EnterStateAtHPPercentage : AIStateHelper
{
    [Range(0, 1f)] public float percentage;
    public AIState previousState;

    public float makeInvincible = 0f;

    public void Update()
    {
        if (state == null)
            return;

        if (previousState == null)
        {
            int indexOfCurrentState = state.owningMachine.states.IndexOf(state) - 1;

            if (indexOfCurrentState >= state.owningMachine.states.Count)
                return;
            if (indexOfCurrentState < 0)
                return;

            previousState = state.owningMachine.states[indexOfCurrentState];
        }
        
        if (previousState == null)
            return;

        if(previousState.enabled == false)   
            return;

        if (character.health.HP < character.health.maximumHP * percentage)
        {
            state.owningMachine.ChangeState(previousState);
            character.isInvincible = makeInvincible;
        }
    }
}
