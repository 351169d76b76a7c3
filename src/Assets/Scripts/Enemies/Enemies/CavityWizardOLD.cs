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
	
	public override void AnimationTrigger(int index)
	{
		base.AnimationTrigger(index);
	}

	public void LookAtPlayer()
	{
		if (player != null)
		{
			Vector3 lookAtPos = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
			transform.LookAt(lookAtPos);
		}
	}

	public override IEnumerator AttackRoutine()
	{
		currentAttackIndex = (currentAttackIndex + 1) % 2;
		attackPerformed = false;
		try
		{
			if (currentAttackIndex == 0)
			{
				// CANNONBALL
				attackState.anim.Play("Armscross_Cannonball_OLD");
			}
			else
			{
				// BITE
				attackState.anim.Play("ArmscrossCannonballOLD");
			}
			
			yield return (object)new WaitForEndOfFrame();
			yield return (object)new WaitUntil((Func<bool>)(() => AttackTrigger()));
			Debuggg.Log($"{(Object)this} AttackRoutine TRIGGER", (Object)(object)attackState);
			KillAttackHitboxes();
			
			attackHitboxes[currentAttackIndex].Activate(hitEvent);
			if (currentAttackIndex == 0) yield return (object)new WaitForSeconds(attackHitboxes[0].activeTime);
			else
			{
				// Bite sequence
				attackState.animationEvents.StartCoroutine(BiteRoutine());
				yield return new WaitForSeconds(biteTime);
			}
			
			attackHitboxes[currentAttackIndex].KillHitBoxes();
			yield return (object)new WaitUntil((Func<bool>)(() => attackState.anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f));
			attackState.anim.CrossFade("Empty", 0.2f);
			yield return (object)new WaitForSeconds(attackSpeed - 0.95f);
			aggroedEnemies.Remove(attackState.entityTarget.entity);
			if ((Object)(object)attackState.entityTarget == (Object)(object)player)
			{
				yield return (object)new WaitUntil((Func<bool>)(() => (Object)(object)TargetNearest(player) != (Object)null));
			}
			else
			{
				yield return (object)new WaitForSeconds(attackState.actionTime);
			}
		}
		finally
		{
			attackRoutine = null;
		}
	}

	public IEnumerator BiteRoutine()
	{
		yield return new WaitForSeconds(preBiteTime);
		
		float timer = 0f;
		Vector3 biteAxis = UnityEngine.Random.rotation.eulerAngles.normalized;
		while (timer < biteTime)
		{
			rb.velocity = new Vector3(movementController.GetFacingVector().x, 0, movementController.GetFacingVector().z).normalized * biteVelocity;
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
		if ((!_stationary && navAgent.isOnNavMesh && (navAgent.pathPending || navAgent.remainingDistance > attackState.range)) || movementController.isSlipping)
		{
			return false;
		}
		Vector3 attackPos = attackPosition();
		if (detectionController.Sweep(attackState.range, sortEnemyTargets: !_homingAttack, attackPos, null, GameplayData.Layers.redGreenObject, drawDebug: false).Count == 0)
		{
			if (!((Object)(object)v3Target == (Object)null) && attackState.entityTarget.m_EntityFlags.HasFlag(EntityFlags.MAPGEOMETRY) && !_stationary)
			{
				if (SimpleMovementController.OccupiedForward(detectionController.headT, attackState.range + 0.25f, GameplayData.Layers.redGreenObject))
				{
					return false;
				}
				Debuggg.Log($"Was pathfinding to {v3Target}\n but now attacking {attackState.entityTarget}\n{v3Target == attackPos}", (Object)(object)this);
				v3Target = attackPos;
			}
			if (!_stationary)
			{
				_facingPlayer = false;
				Quaternion rot = Quaternion.FromToRotation(Vector3.forward, attackState.entityTarget.t.position - detectionController.headT.position);
				Debuggg.Log($"{MovementVector().normalized}\n{navAgent.velocity.normalized}\n{Vector3.SignedAngle(base.transform.forward, MovementVector(), Vector3.up)}", (Object)(object)base.transform);
				FaceAngle(rot);
			}
			Debuggg.Log($"{(Object)this} AttackTrigger pass", (Object)(object)this);
			attackPerformed = true;
			return true;
		}
		return false;
	}
}
