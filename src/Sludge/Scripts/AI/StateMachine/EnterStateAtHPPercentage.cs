/*
 * Once the character's health ratio drops below percentage, moves the enemy from its active state
 * into this state and makes it invincible for makeInvincible. This happens only while
 * previousState is enabled.
 */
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
            // When unset, previousState defaults to the entry before this state in the enemy's
            // list. If this state is first or missing, the index is negative and the method
            // returns.
            int indexOfCurrentState = state.enemy.states.IndexOf(state) - 1;

            if (indexOfCurrentState >= state.enemy.states.Count)
                return;
            if (indexOfCurrentState < 0)
                return;

            previousState = state.enemy.states[indexOfCurrentState];
        }
        
        if (previousState == null)
            return;

        if(previousState.enabled == false)   
            return;

        if (character.healthRatio < percentage)
        {
            state.enemy.TransitionStates(state.enemy.activeAIState, state);
            character.MakeInvincible(makeInvincible);
        }
    }
}
