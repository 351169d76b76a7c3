/*
 * Drives a simple enemy that moves through a NavMeshAgent or straight at a target, turns toward a
 * stored rotation and plays an attack animation. Update smooths lookVector toward the player and
 * resets the target once the agent has stopped short of it. FixedUpdate runs UpdateMovement, which
 * adjusts agent settings, takes a velocity from the agent or the target offset, adds gravity and
 * passes it to Move to set the rigidbody velocity. Die disables colliders, plays an animation,
 * leaves the room's enemy list and destroys the object a second later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.AI;

public class Wizard : Character
{
    #region Blackboard

    public float lookRate;
    public Vector3 lookVector;

    public bool brainActive;

    #endregion
	public enum State { walk, attack, stun, dead }
	public enum Action { neutral, attack }
	public enum NAVIGATION { Radial, Fixed }
	public enum NavigationArrowState { Up, Down }
	public new State state;
	public Action currentAction;
	public NAVIGATION currentNavigation;
	public NavMeshAgent agent;
	public Animator anim;
	public Transform wizardBody, navigationArrow;
	public LayerMask wallLayers;
	public DungeonRoom dungeonRoom;
	public AIState navigationState;
	public Vector3 moveTarget, navMeshmoveTarget, v, navigationOrigin;
	public Quaternion rotateTo;
	public float walkSpeed, defaultMoveSpeed, defaultStoppingDistance, rotationSpeed, currentGravityVelocity, navigationRadius, navigationUnworthy;
	public bool useNavigation, isOverridingMovement, canMove, useStopDistance, hasGravity, isPathfinding;
	public bool grounded { get { return onGround; } }
	/// <summary>
	/// target is null whenever brainActive is false; aggroTarget is always the player.
	/// </summary>
	public Character target { get { return brainActive ? aggroTarget : null; } }
	/// <summary>
	/// Horizontal speed is divided by walkSpeed, floored at 1. Speed 3 with walkSpeed 6 gives 0.5,
	/// while walkSpeed 0.5 divides by 1.
	/// </summary>
	public float normalizedVelocity { get { return rb.velocity._YToZero().magnitude / Mathf.Max(walkSpeed, 1f); } }

	public NavigationArrowState navigationArrowState
	{
		get
		{
			// The state is Down only when the arrow is below this object; equal height counts as
			// Up.
			return navigationArrow.position.y < transform.position.y ? NavigationArrowState.Down : NavigationArrowState.Up;
		}
	}

    //rotation/aiming
    [SerializeField] public string animTriggerAttack = "Spin";
    public float attackDistance = 15f;
	public bool _pathfinding;

	public virtual void Start()
	{
		if (dungeonRoom != null) dungeonRoom.currentEnemies.Add(this);
	}

	public Character aggroTarget { get { return Player.instance; } }

    public void Update()
	{
        // A zero deltaTime, as when timeScale is 0, skips the whole frame.
        if (Time.deltaTime == 0) return;
        // lookRate is the lerp fraction per frame: 0.1 closes a tenth of the gap to the player
        // each Update. Zeroing y keeps the look direction flat.
        lookVector = Vector3.Lerp(lookVector, Player.instance.OverChestControlNode.position - transform.position, lookRate);
        lookVector.y = 0;

		//Check if we overshot our destination
		if(agent.isActiveAndEnabled && agent.isOnNavMesh && (moveTarget - transform.position).magnitude > 0.5f && agent.remainingDistance < 0.5f)
			SetTargetPosition(transform.position);
	}

	public void FixedUpdate()
	{
		if (Time.deltaTime == 0) return;
		UpdateMovement();
		UpdateView();
	}

	[ShowNativeProperty]
	public virtual bool pathfinding
	{
		get => _pathfinding;
		set
		{
			_pathfinding = value;

			// Any change also resets speed to walkSpeed and picks a random avoidance priority from
			// 1 to 99, since the int overload of Random.Range excludes its upper bound.
			agent.speed = walkSpeed;
			agent.updateRotation = value;
			agent.updatePosition = value;
			agent.avoidancePriority = Random.Range(1, 100);
			agent.enabled = value;
		}
	}

	public Vector3 vectorToPlayer
	{
		get
		{
			return (Player.instance.Center - transform.position).normalized;
		}
	}

	public virtual void UpdateNavigation()
	{
		// Nothing changes while the path is still pending, so canMove keeps its earlier value
		// until the path is ready.
		if(useNavigation && !isOverridingMovement)
		{
			//Has a valid path
			if(!agent.pathPending)
			{
				canMove = true;
				agent.speed = defaultMoveSpeed;
				if(useStopDistance)
				{
					//Use a small stopping distance when the target is above the room's origin
					if(moveTarget.y > dungeonRoom.transform.position.y + 2)
					{
						// Targets more than 2 above the room origin get manual stopping. Within
						// 0.15 flat distance the agent stops. Up to 0.25, a stopped agent stays
						// stopped but its speed drops to 0.5. Farther out, it resumes.
						agent.stoppingDistance = 0.1f;

						Vector3 myPosFlat = transform.position;
						// Moving this copy to the target's height makes the distance checks below
						// horizontal only.
						myPosFlat.y = moveTarget.y;
						//If we get within close to our stopping distance, start moving a little slower
						if(Vector3.Distance(myPosFlat, moveTarget) < 0.15f)
						{
							if(!agent.isStopped)
							{
								agent.isStopped = true;
							}
						}
						else
						{
							if(agent.isStopped && Vector3.Distance(myPosFlat, moveTarget) < 0.25f)
							{
								agent.speed = 0.5f;
							}
							else
							{
								agent.isStopped = false;
							}
						}
					}
					else
						agent.stoppingDistance = defaultStoppingDistance;
				}
			}		
		}
	}

	public virtual void UpdateMovement()
	{
		if(pathfinding)
		{
			UpdateNavigation();
		}
		
		if(canMove)
		{
			if(isOverridingMovement)
			{
				//Don't compute
			}
			else if(useNavigation && !agent.pathPending)
			{
				// With navigation, v is the agent's desired velocity. Without it, v is the raw
				// offset to moveTarget, so it grows with distance until Move clamps it.
				v = agent.desiredVelocity;
			}
			else if(!useNavigation)
			{
				v = (moveTarget - transform.position);
			}

			if(hasGravity)
			{
				// Gravity replaces the vertical part of v rather than adding to it.
				v.y = currentGravityVelocity;
			}
			Vector3 velocity = v;
			if(pathfinding && !isOverridingMovement)
			{
				if(grounded && agent.pathPending)
				{
					// A grounded wizard waiting on a path stops moving; UpdateNavigation sets
					// canMove again once the path is ready.
					canMove = false;
				}
				// The agent stays enabled only while grounded. nextPosition is set to the
				// transform so the agent follows where physics moved the body.
				if(agent.enabled != grounded)
					agent.enabled = grounded;
				agent.nextPosition = transform.position;
				navMeshmoveTarget = moveTarget;
				if(agent.isActiveAndEnabled && agent.isOnNavMesh)
				{
					//If our path is basically a straight line but we're telling the agent to go to a position it is not moving to, stop pathing
					if(Vector3.Distance(moveTarget, agent.desiredVelocity.normalized + transform.position) > 1.25f)
					{
						// When the agent's heading misses moveTarget by more than 1.25, the path
						// corner is used only if it lies within 2.5 of moveTarget. Otherwise the
						// corner is used when the path bends more than 15 degrees from the
						// straight line.
						if(Vector3.Distance(moveTarget, agent.steeringTarget) < 2.5f)
						{
							navMeshmoveTarget = agent.steeringTarget;
						}
					}
					else if(Vector3.Angle(agent.steeringTarget - transform.position, moveTarget-transform.position) > 15f)
					{
						navMeshmoveTarget = agent.steeringTarget;
					}
					agent.speed = defaultMoveSpeed;
				}
			}

			// Move steers toward navMeshmoveTarget only while pathfinding and not overridden;
			// otherwise it uses velocity's own direction.
			Move(velocity, rotationSpeed, pathfinding && !isOverridingMovement);
		}
	}

	public virtual void TestAttack()
	{
		if(AttackTrigger())
		{
			StartAttack();
			// The coroutine sets the attack state before its first yield, so this check sees it in
			// the same call.
			if(state == State.attack) 
			canMove = false;
		}
	}

    public virtual bool AttackTrigger()
	{
		// An attack needs the wizard out of attack and stun and facing within 30 degrees of
		// lookVector.
		return 
			state != State.attack && 
			state != State.stun && 
			Vector3.Angle(lookVector, transform.forward) < 30f;
	}

    public virtual IEnumerator AttackRoutine()
	{
		currentAction = Action.attack;
        state = State.attack;
        anim.Play(animTriggerAttack);

	    // The state returns to walk after half a second, whatever the animation's length.
	    yield return new WaitForSeconds(0.5f);   
        
        state = State.walk;
        
        currentAction = Action.neutral;
	}

	public virtual void UpdateView()
	{
		UpdateFacing();
	}

	public virtual void UpdateFacing()
	{
		Vector3 lookDir = transform.forward;
		// rotateTo comes from the current forward, so the turn in Move keeps the present heading.
		rotateTo = Quaternion.LookRotation(lookDir, Vector3.up);
	}

    public override void Die(HitEvent killEvent)
    {
        if(state == State.dead) return;
		state = State.dead;
        StartCoroutine( DieRoutine());
    }

    public IEnumerator DieRoutine()
	{
		// Disabling the component stops Update and FixedUpdate, but this coroutine keeps running
		// because only deactivating the GameObject stops it.
		this.enabled = false;
		if(body != null)
		{
			body.isKinematic = true;
		}
		// If the player is focused on this wizard, the focus ends before the wizard disappears.
		if (Player.instance.focusTarget == this) Player.instance.EndFocus();
        
		GoneDeadBehavior_HR();
		anim.Play("exp");
		yield return new WaitForSeconds(1f);       
		if(dungeonRoom!=null)
		{
			dungeonRoom.currentEnemies.Remove(this);
			dungeonRoom = null;
		}
        
		Destroy(this.gameObject);
	}

	public bool obstacleInFace
	{
		get 
		{
			Vector3 wallCheckStart = wizardBody.transform.position;
			float circleCastSize = 0.3f;
			// A 0.3-radius sphere is cast one unit forward from the wizard body; any hit on
			// wallLayers counts and is drawn in the scene view.
			List<RaycastHit> hits = Physics.SphereCastAll(wallCheckStart, circleCastSize, transform.forward, 1f, wallLayers).ToList();
			
			foreach(RaycastHit hit in hits)
			{
				Debug.DrawLine(wallCheckStart, hit.point);
			}
			return hits.Count > 0;
		}
	}

	public void SetTargetPosition(Vector3 position)
	{
		moveTarget = position;
		// moveTarget is stored even when the agent is off the NavMesh, so direct movement still
		// uses it.
		if (agent.isActiveAndEnabled && agent.isOnNavMesh) agent.SetDestination(position);
	}

	public float GetSplineMeasureDistanceFromTarget()
	{
		return Vector3.Distance(navigationArrow.position._YToZero(), transform.position._YToZero());
	}

	public void Move(Vector3 velocity, float turnSpeed, bool navigating)
	{
		// When navigating, only velocity's speed is kept, pointed at navMeshmoveTarget: (3,0,4)
		// gives speed 5 that way. If defaultMoveSpeed is 4, that 5 is clamped to 4, while
		// velocity.y passes through unclamped.
		Vector3 flat = navigating ? (navMeshmoveTarget - transform.position)._YToZero().normalized * velocity._YToZero().magnitude : velocity._YToZero();
		rb.velocity = Vector3.ClampMagnitude(flat, defaultMoveSpeed) + Vector3.up * velocity.y;
		// turnSpeed is in degrees per second, as RotateTowards takes a maximum angle per call.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, rotateTo, turnSpeed * Time.deltaTime);
	}

	public void StartAttack()
	{
		StartCoroutine(AttackRoutine());
	}

	public void GoneDeadBehavior_HR()
	{
		// A dead wizard stops dealing hits and its colliders are turned off while the death
		// animation plays.
		if (hitboxes != null)
			foreach (StaticHitbox h in hitboxes)
				h.hitboxEnabled = false;
		foreach (Collider c in GetComponentsInChildren<Collider>())
			c.enabled = false;
	}

	public Vector3 GetCenter()
	{
		return this.wizardBody.transform.position + (Vector3.up * 1.6f);
	}
}
