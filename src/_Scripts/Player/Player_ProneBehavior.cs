/*
 * Animator state behaviour for the prone state that holds a player and a loop flag; each state
 * callback is overridden with an empty body and no base call, so none of the CharacterStunBehavior
 * versions run for this state.
 */
using static Settings;
using UnityEngine;

public class PlayerProneBehavior : CharacterStunBehavior
{
    public Player player;
    public bool isLoop;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
