/*
 * Animator state hook for attack states that mostly carries per-attack settings, such as lunge
 * stopping, super armor, damage reduction and sounds, as public fields. The only logic of its own
 * runs on state exit: it zeroes the character rigidbody's horizontal velocity in either of two
 * cases, keeping the vertical part. The virtual properties supply defaults that subclasses
 * override; the grab subclass turns isGrab on.
 */
using UnityEngine;

public class CharacterAttackBehavior : StateMachineBehaviour
{
	public Character character;
	public bool noUmamiGain;
	public string impactSound;

	[NaughtyAttributes.BoxGroup("Lunge")]
	public bool stopLungeOnCollision;
	[NaughtyAttributes.BoxGroup("Lunge")]
	public bool stopLungeIfFacingCliff;
	[NaughtyAttributes.BoxGroup("Lunge")]
	public bool stopLungeIfHitEnemy;
	public float stopLungeAtDistance;
	public bool scaleLungeWithDistanceFromPlayer;
	public float defaultDistance = 0f;
	public bool lungeControlsVelocity;
	public bool lungeControlsRotation;

	[NaughtyAttributes.BoxGroup("etc weird stuff")]
	public bool maintainHitboxesOnExit;
	public bool hasSuperArmor;
	public bool hasMantisSuperArmor;
	public float damageReduction;

	[HideInInspector]
	public int hash;
	[NaughtyAttributes.ReadOnly]
	public int n;
	public bool endStunOnEntry;
	public bool resistParry;
	public string loopSound;

	public virtual bool isGrab
	{
		get
		{
			return false;
		}
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Horizontal velocity is zeroed here only when hitboxes are not kept past exit; keeping Y
		// lets an airborne character keep its fall.
		if (stopLungeOnCollision && !maintainHitboxesOnExit)
		{
			character.entityRigidbody.velocity = new Vector3(0, character.entityRigidbody.velocity.y, 0);
		}

		// This is the second case that zeroes X and Z. Lunges that drive velocity or rotation
		// always stop on exit, whatever maintainHitboxesOnExit is set to.
		if(lungeControlsVelocity || lungeControlsRotation)
		{
			character.entityRigidbody.velocity = new Vector3(0, character.entityRigidbody.velocity.y, 0);
		}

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

	/// <summary>
	/// Defaults to blocking movement and look for the whole attack state. Subclasses return false
	/// to allow them.
	/// </summary>
	public virtual bool blocksMovement
	{
		get
		{
			return true;
		}
	}

	public virtual bool blocksLook
	{
		get
		{
			return true;
		}
	}

	public virtual bool customMovement
	{
		get
		{
			return false;
		}
	}

	public virtual float customMoveSpeed
	{
		get
		{
			return 0;
		}
	}
}
