/*
 * Base behaviour for leg-driven enemies built on Enemy. It adds a procedural leg controller, aim
 * turning toward the aggro target, cliff probing, timed hit immunities and an aggro-change event.
 * Navigation and facing updates switch the leg controller on. Gravity updates zero the leg body's
 * local offset and put a no-friction material on the collider, recording the earlier friction
 * state in wasFrictionState. After each aggro drop, droppedAggro blocks aim turning for three
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Crab : Enemy 
{
	[HideInInspector]
	public ProceduralLegController _legController;
	/// <summary>
	/// Finds the component on first read and caches it; Start also fills the cache. The update
	/// methods read _legController directly and so rely on Start having run.
	/// </summary>
	public ProceduralLegController legController
	{
		get
		{
			if(_legController == null) _legController = GetComponent<ProceduralLegController>();
			return _legController;
		}
	}
	
	public bool debugPathfinding;
	public CrabConfig myConfig;
	
	/// <summary>
	/// Draws a green sphere at the agent's next steering point, yellow lines along the path corners
	/// and a red cross at the destination; debugPathfinding adds a cube on each corner after the
	/// first.
	/// </summary>
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(agent.steeringTarget, 0.15f);

		// Draw path
		Gizmos.color = Color.yellow;

		// Stops one short of the end because each step joins corner i to i+1; a path with fewer
		// than two corners draws no lines.
		for (var index = 0; index < agent.path.corners.Length - 1; index++)
		{
			if (debugPathfinding)
			{
				Gizmos.DrawCube(agent.path.corners[index + 1], new Vector3(0.5f, 2f, 0.5f));
			}

			Gizmos.DrawLine(agent.path.corners[index], agent.path.corners[index + 1]);
		}

		Gizmos.color = Color.red;

		Gizmos.DrawLine(agent.destination + Vector3.up * 50f, agent.destination - Vector3.up * 50f);
		Gizmos.DrawLine(agent.destination + Vector3.left * 50f, agent.destination - Vector3.left * 50f);
	}

	public override void Start()
	{
		base.Start();
		_legController = GetComponent<ProceduralLegController>();
	}
	
	public override void UpdateNavigation()
	{
		base.UpdateNavigation();
		
		_legController.active = true;
	}

	public override void UpdateGravityDead()
	{
		base.UpdateGravityDead();
		_legController.body.localPosition = Vector3.zero;

		// ??= records the friction only the first time; later calls would see the no-friction
		// material and record false.
		_wasFriction ??= enemyCollider.material.dynamicFriction > 0f;
		enemyCollider.material = GlobalSettings.settings.noFrictionMaterial;

	}

	public override void UpdateGravity()
	{
		base.UpdateGravity();
		_legController.body.localPosition = Vector3.zero;

		_wasFriction ??= enemyCollider.material.dynamicFriction > 0f;
		enemyCollider.material = GlobalSettings.settings.noFrictionMaterial;
		enemyCollider.sharedMaterial = GlobalSettings.settings.noFrictionMaterial;
	}

	public bool? wasFrictionState;
	public bool useOverrideFrictionMaterial;
	public bool? _wasFriction
	{
		get => wasFrictionState;
		set => wasFrictionState = value;
	}

	public override void UpdateMovement()
	{
		base.UpdateMovement();
		if (!aggro)
		{
			_wasFriction = true;
		}
		
		if (!forceAimAtTarget &&! droppedAggro && aggroTarget != null && !aggroTarget.dead)
		{
			// Turns toward the target when the current attack behaviour allows looking, or when
			// attacking with no behaviour set.
			if ((currentAttackBehavior != null && !currentAttackBehavior.blocksLook) 
				|| (currentAttackBehavior == null && attacking))
			{
				// Aims from the focus position rather than the pivot.
				Vector3 relativePos0 = aggroTarget.transform.position - GetFocusPos();
				Quaternion rot = Quaternion.FromToRotation(Vector3.forward, relativePos0);
				FaceAngle(rot);
			}
		}
	}

	public void FaceAngle(Quaternion rot)
	{
		// After _YToZero, a zero vector is skipped because LookRotation cannot use it.
		Vector3 fwd = (rot * Vector3.forward)._YToZero();
		// The turn is capped at rotateSpeed × aimSpeedMultiplier degrees per second.
		if (fwd != Vector3.zero) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(fwd), rotateSpeed * aimSpeedMultiplier * Time.deltaTime);
	}

	// True when the ground drops more than minCliffHeight at distance along dir
	public virtual bool FacingCliff(Vector3 dir, float distance, float minCliffHeight, bool detailed = false, float minDetailedDistance = 5f, bool debug = false)
	{
		// Starts 1 unit above the point ahead, so a ray of minCliffHeight + 1 reaches
		// minCliffHeight below; minCliffHeight 2 casts 3 units down.
		Vector3 ahead = transform.position + dir.normalized * distance + Vector3.up;
		if (debug)
			Debug.DrawRay(ahead, Vector3.down * (minCliffHeight + 1f), Color.yellow);
		// Trigger colliders are ignored, so only solid ground on lmask_Default counts.
		return !Physics.Raycast(ahead, Vector3.down, minCliffHeight + 1f, GameManager.instance.lmask_Default, QueryTriggerInteraction.Ignore);
	}

	public void PhysicsJump(Vector3 force)
	{
		rb.AddForce(force, ForceMode.Impulse);
	}

	public event System.Action<Enemy> aggroStateChanged;

	public override bool aggro
	{
		get
		{
			return base.aggro;
		}
		set
		{
			bool was = base.aggro;
			base.aggro = value;
			// Fires only on an actual change, so setting the same value twice raises nothing.
			if (was != base.aggro) aggroStateChanged?.Invoke(this);
		}
	}

	public virtual void BreakAI()
	{
		if (_currentAIState != null) _currentAIState.Break();
	}

	public Shell GetWornShell()
	{
		return GetComponentInChildren<Shell>();
	}

	public override void DropAggro()
	{
		base.DropAggro();
		droppedAggro = true;
		
		// Each drop schedules its own Invoke, so the flag clears 3 seconds after whichever drop
		// came first.
		Invoke(nameof(EndDroppedAggro), 3f);
	}

	public void EndDroppedAggro()
	{
		droppedAggro = false;
	}
	
	public bool droppedAggro;

	public List<SourceImmunity> immunities = new List<SourceImmunity>();

	// No damage from the immunity's source (any, if null) in its context, for its time
	public void ActivateGeneralImmunity(SourceImmunity immunity)
	{
		// endTime is stamped at activation: a 4-second immunity activated at Time.time 10 ends at
		// 14.
		immunity.endTime = Time.time + immunity.time;
		immunities.Add(immunity);
	}

	public override bool HitValid(HitEvent e)
	{
		// Expired entries are pruned only when a hit is checked.
		immunities.RemoveAll(i => Time.time >= i.endTime);
		return base.HitValid(e) && !immunities.Exists(i => i.Covers(e));
	}

	public void SetHurtboxes(params Hurtbox[] hurtboxes)
	{
		// Binds each given hurtbox to this crab.
		foreach (Hurtbox h in hurtboxes) h.LockEntity(this);
	}
	
	public override void UpdateFacing()
	{
		base.UpdateFacing();
		_legController.active = true;
	}
	
	public override bool ProcessHitEvent(HitEvent e)
	{
		// Hits from an invincible Wizard are rejected before base processing.
		if (e.source is Wizard wiz && wiz.isInvincible) return false;
		return base.ProcessHitEvent(e);
	}
}
