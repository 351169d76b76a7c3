/*
 * Attack behaviour that marks its state as a grab. On exit it calls character.StopGrab with the
 * release flag, direction, force and affliction type. It then runs the base exit, which may zero
 * horizontal velocity.
 */
using UnityEngine;

public class CharacterGrabBehavior : CharacterAttackBehavior
{
	public bool releaseGrabOnEnd;
	public bool dealTrueDamage;
	public int[] grabDamage;
	public bool dealDamageOnStart;
	public float releaseForce = 0f;
	public float deathDelayOverride = 1f;
	public Vector3 releaseDirection;
	public HitEvent.AFFLICTIONTYPE afflictionType;
	public float afflictionDamage;
	public float hitPause;

	public bool preventDeathScreenUntilExecute;
	public bool raycastToGroundOnRelease;
	public bool raycastFromGrabberOnRelease;

	public override bool isGrab
	{
		get
		{
			return true;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		character.StopGrab(releaseGrabOnEnd, releaseDirection, releaseForce, afflictionType);

		base.OnStateExit(animator, stateInfo, layerIndex);
	}

	/// <summary>
	/// These values are set in the constructor, so any serialized inspector values replace them
	/// when the asset loads.
	/// </summary>
	public CharacterGrabBehavior()
	{
		releaseDirection = new Vector3(0, 0, 1);
		hitPause = 0.05f;
	}
}
