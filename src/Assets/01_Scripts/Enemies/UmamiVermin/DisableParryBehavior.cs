/*
 * On entering its animator state, sets the character's parryableFor to -1.
 */
using UnityEngine;

public class DisableParryBehavior : StateMachineBehaviour
{
	public Character character;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		character.parryableFor = -1f;
	}
}
