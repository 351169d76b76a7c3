/*
 * Animator state hook for stun states that holds a Character reference. Each lifecycle callback
 * here (enter, exit, update, move and IK) only forwards to the base StateMachineBehaviour, so
 * attaching it changes nothing.
 */
using UnityEngine;

public class CharacterStunBehavior : StateMachineBehaviour
{
	public Character character;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate(animator, stateInfo, layerIndex);
	}

	public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateMove(animator, stateInfo, layerIndex);
	}

	public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateIK(animator, stateInfo, layerIndex);
	}
}
