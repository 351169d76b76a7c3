/*
 * Runs a two-attack cycle for a grounded wizard enemy, alternating between a cannonball and a
 * bite. AttackRoutine picks the next attack and plays its animation. It then waits until
 * AttackTrigger allows the hit and enables the matching entry of attackHitboxes, either for a
 * fixed time or, for the bite, while BiteRoutine pushes the body forward and spins it.
 * AttackTrigger passes at most once per routine through attackPerformed, which AttackRoutine
 * clears at its start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CavityWizardOLD : GroundedWizardOLD 
{
	public float biteVelocity = 5f;
	public float biteTime = 5f;
	public float biteRotationSpeed = 5f;
	public float biteAngle = 22.5f;
	
	public float preBiteTime = 1f;

	/// <summary>
	/// Indexed by currentAttackIndex: entry 0 is the cannonball hitbox and entry 1 the bite hitbox,
	/// so at least two entries are needed.
	/// </summary>
	public Hitbox[] attackHitboxes;
	public float hitboxActiveTime = 0.5f, attackSpeed = 1f, actionTime = 1f;
	public bool canAttack = true, _facingPlayer;
	public int currentAttackIndex;
	public bool attackPerformed;
	public List<Entity> aggroedEnemies = new List<Entity>();
	public Player player { get { return Player.instance; } }

	public void KillAttackHitboxes()
	{
		foreach (Hitbox h in attackHitboxes) h.SetHitboxActive(false);
	}
	
	public override void AnimationTrigger(int index)
	{
		base.AnimationTrigger(index);
	}

	public void LookAtPlayer()
	{
		if (player != null)
		{
			// Keeps the wizard's own height, so LookAt only turns it about the vertical and never
			// tilts it toward a higher or lower player.
			Vector3 lookAtPos = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
			transform.LookAt(lookAtPos);
		}
	}

	public override IEnumerator AttackRoutine()
	{
		// Toggles between 0 and 1: from the default 0 the first call gives 1 (bite), the next 0
		// (cannonball), and so on.
		currentAttackIndex = (currentAttackIndex + 1) % 2;
		attackPerformed = false;
		try
		{
			if (currentAttackIndex == 0)
			{
				// CANNONBALL
				anim.Play("Armscross_Cannonball_OLD");
			}
			else
			{
				// BITE
				anim.Play("ArmscrossCannonballOLD");
			}
			
			yield return new WaitForEndOfFrame();
			// Polls AttackTrigger every frame; the hit goes live only once it reports range,
			// grounding and no walls near the target.
			yield return new WaitUntil(() => AttackTrigger());
			Debug.Log($"{(Object)this} AttackRoutine TRIGGER", (Object)(object)this);
			KillAttackHitboxes();
			
			attackHitboxes[currentAttackIndex].SetHitboxActive(true);
			if (currentAttackIndex == 0) yield return new WaitForSeconds(hitboxActiveTime);
			else
			{
				// Bite sequence
				StartCoroutine(BiteRoutine());
				// BiteRoutine first waits preBiteTime and then moves for biteTime. With
				// preBiteTime 1 and biteTime 5, the hitbox is on from 0 to 5 s and the spin runs
				// from 1 to 6 s.
				yield return new WaitForSeconds(biteTime);
			}
			
			attackHitboxes[currentAttackIndex].SetHitboxActive(false);
			yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f);
			anim.CrossFade("Empty", 0.2f);
			yield return new WaitForSeconds(attackSpeed - 0.95f);
			// Remove returns false and changes nothing if the target was not in the list.
			aggroedEnemies.Remove(target);
			if ((Object)(object)target == (Object)(object)player)
			{
				yield return new WaitUntil(() => (Object)(object)target != null);
			}
			else
			{
				yield return new WaitForSeconds(actionTime);
			}
		}
		finally
		{
			currentAction = Action.neutral;
		}
	}

	public IEnumerator BiteRoutine()
	{
		yield return new WaitForSeconds(preBiteTime);
		
		float timer = 0f;
		// Euler angles lie in 0–360, so this random axis never has a negative component.
		Vector3 biteAxis = UnityEngine.Random.rotation.eulerAngles.normalized;
		while (timer < biteTime)
		{
			// Velocity is reset every frame along the flattened facing, so vertical speed is
			// zeroed, and the direction sweeps as the body spins.
			rb.velocity = new Vector3(transform.forward.x, 0, transform.forward.z).normalized * biteVelocity;
			// Turns biteRotationSpeed degrees per frame rather than per second, so the spin rate
			// follows the frame rate.
			transform.Rotate(biteAxis, biteRotationSpeed, Space.World);
			yield return new WaitForEndOfFrame();
			timer += Time.deltaTime;
		}
		
		anim.transform.rotation = transform.rotation;
	}

	public override bool AttackTrigger()
	{
		if (!canAttack)
		{
			return false;
		}
		if (attackPerformed)
		{
			return false;
		}
		// Refuses while the nav agent is still computing a path or is more than attackDistance
		// from its goal, and also whenever the wizard is airborne.
		if ((pathfinding && navAgent.isOnNavMesh && (navAgent.pathPending || navAgent.remainingDistance > attackDistance)) || !grounded)
		{
			return false;
		}
		Vector3 attackPos = aggroTarget.transform.position;
		// Passes only when no wall-layer collider lies within attackDistance of the target's
		// position.
		if (Physics.OverlapSphere(attackPos, attackDistance, wallLayers).Length == 0)
		{
			// When pathfinding elsewhere with no target, the move goal switches to the attack
			// position, unless an obstacle is directly ahead.
			if (moveTarget != attackPos && target == null && pathfinding)
			{
				if (obstacleInFace)
				{
					return false;
				}
				Debug.Log($"Was pathfinding to {moveTarget}\n but now attacking {attackPos}\n{moveTarget == attackPos}", (Object)(object)this);
				SetTargetPosition(attackPos);
			}
			if (pathfinding)
			{
				_facingPlayer = false;
				Quaternion rot = Quaternion.FromToRotation(Vector3.forward, attackPos - wizardBody.position);
				Debug.Log($"{v.normalized}\n{navAgent.velocity.normalized}\n{Vector3.SignedAngle(base.transform.forward, v, Vector3.up)}", (Object)(object)base.transform);
				rotateTo = rot;
			}
			Debug.Log($"{(Object)this} AttackTrigger pass", (Object)(object)this);
			// Set last, so further polls in the same routine return false.
			attackPerformed = true;
			return true;
		}
		return false;
	}
}
