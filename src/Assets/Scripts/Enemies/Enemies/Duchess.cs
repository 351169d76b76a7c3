/*
 * A crab boss that drags a chained debt ball, holds a tea ball through an animation rig and leaves
 * gunk puddles. Awake spawns the debt ball and keeps it hidden. While aggroed, UpdateEntity moves
 * the debt ball's follow point, PhysicsUpdate runs movement unless flinching, and UpdateEntityLate
 * raycasts to place the tea ball IK. Puddles are tracked in gunkPuddles and capped at
 * maxGunkPuddles by retiring the oldest. Dragging is a flag set from outside and cleared on a
 * mouse-button release or on death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Rendering;

public class Duchess : Crab
{
	public Rig rig;
	
	public GunkPuddle gunkPuddle;
	public int maxGunkPuddles = 6;

	public Transform teaBallIK;
	public Transform debtBallIK;

	public DraggableBall draggableBallPrefab;
	public DraggableBall debtBallTarget;
	public Transform debtBallFollowTarget;
	
	public Transform debtBallChainOrigin;
	public Transform teaBallCenter;
	public Transform vomitSpot;
	
	public Collider teaBallBoundsCollider;
	public Vector3 cachedTeaballPosition;
	
	/// <summary>
	/// Oldest first: index 0 is retired when the cap is reached.
	/// </summary>
	public List<GunkPuddle> gunkPuddles;
	public bool dragging;
	public Vector3 gunkZfightOffset;
	public bool playedGrabBanter;
	public ProjectileEntity vomitProjectile;
	public StaticHitbox faceHitbox;

	public override void Awake()
	{
		base.Awake();
		debtBallTarget = Instantiate(draggableBallPrefab, debtBallFollowTarget.position, Quaternion.identity);
		debtBallTarget.attachedTransform = debtBallFollowTarget;
		debtBallTarget.gameObject.SetActive(false);
	}

	public override void UpdateEntity()
	{
		base.UpdateEntity();
		if(!aggro) return;
		UpdateDebtBallPosition();
		
		if (dragging)
		{
			if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) StopDragging();
		}
	}

	public override void PhysicsUpdate()
	{
		base.PhysicsUpdate();
		if(!aggro) return;
		
		if (!isFlinching)
		{
			UpdateMovement();
		}
	}

	public override void UpdateEntityLate()
	{
		base.UpdateEntityLate();
		if(!aggro) return;
		SetTeaballPosition();
	}

	public void UpdateDebtBallPosition()
	{
		debtBallTarget.gameObject.SetActive(true);
		// Takes over the follow point only while the agent moves and there is ground below the
		// chain origin, and either nothing is above the origin or the follow point is over 2 units
		// from it. The point is then set 2 units off the ground and the ball's own script is
		// disabled; otherwise the ball chases the follow point.
		if (Physics.Raycast(debtBallChainOrigin.position, -debtBallChainOrigin.up, out RaycastHit rcH2,
			    100, GameManager.instance.lmask_Default)
		    && (!Physics.Raycast(debtBallChainOrigin.position, debtBallChainOrigin.up, out RaycastHit _, 100,
			    GameManager.instance.lmask_Default)
		        || (debtBallChainOrigin.position - debtBallFollowTarget.position).magnitude > 2)
		    && agent.velocity.sqrMagnitude > 0.01f)
		{
			debtBallTarget.enabled = false;
			debtBallFollowTarget.position = rcH2.point + rcH2.normal * 2;
		}
		else
		{
			debtBallTarget.enabled = true;
		}
	}
	
	public void SetTeaballPosition()
	{
		rig.enabled = true;
		// Tries up, then down from the tea ball centre, then down from the chain origin; the first
		// hit places the IK target.
		if (Physics.Raycast(teaBallCenter.position, teaBallCenter.up, out RaycastHit r0, 100, GameManager.instance.lmask_Default))
		{
			teaBallIK.transform.position = r0.point;
		}
		else if (Physics.Raycast(teaBallCenter.position, -teaBallCenter.up, out RaycastHit r1, 100, GameManager.instance.lmask_Default))
		{
			teaBallIK.transform.position = r1.point;
		}
		else if (Physics.Raycast(debtBallChainOrigin.position, -debtBallChainOrigin.up, out RaycastHit r2, 100, GameManager.instance.lmask_Default))
		{
			// Fallback when the tea ball finds no floor, e.g. while on a wall
			teaBallIK.transform.position = r2.point;
		}
		else
		{
			if (!rig.enabled)
			{
				teaBallIK.transform.position = cachedTeaballPosition;
			}
			else
			{
				// When nothing is hit, the current IK position is cached and the rig turned off.
				cachedTeaballPosition = teaBallIK.transform.position;
				rig.enabled = false;
			}
		}
	}

	#region GunkPuddle
	
	public void SpawnGunkPuddle()
	{
		if (gunkPuddles.Count >= maxGunkPuddles)
		{
			// The oldest puddle leaves the list at once and is destroyed three seconds after its
			// Die call.
			StartCoroutine(DestroyGunkPuddleAfterTimer(gunkPuddles[0]));
			gunkPuddles.RemoveAt(0);
		}

		GameObject puddle = Instantiate(gunkPuddle.gameObject, teaBallIK.transform.position, Quaternion.identity);
		gunkPuddles.Add(puddle.GetComponent<GunkPuddle>());
	}

	public void SpawnGunkPuddleVomit()
	{
		if (Physics.Raycast(vomitSpot.position, -vomitSpot.up, out RaycastHit rcH2,
			    100, GameManager.instance.lmask_Default))
		{
			GameObject proj = Instantiate(vomitProjectile.gameObject, vomitSpot.position, Quaternion.identity);
            
			// Carries the body's horizontal velocity plus 10 units per second upward.
			Vector3 velocity = Vector3.right * rb.velocity.x + Vector3.forward * rb.velocity.z + Vector3.up * 10;

			proj.GetComponent<ProjectileEntity>().Launch(this, velocity, aggroTarget);
			
			DrawExtentions.Wait(1, () =>
			{
				// The puddle goes at the ground point found before launch, lifted 0.01 along its
				// normal, not where the projectile lands.
				GameObject puddle = Instantiate(gunkPuddle.gameObject, rcH2.point + rcH2.normal * 0.01f, Quaternion.identity);
				puddle.transform.up = rcH2.normal;
				gunkPuddles.Add(puddle.GetComponent<GunkPuddle>());
			});
		}
	}

	public void StartDragging()
	{
		dragging = true;
	}

	public void StopDragging()
	{
		dragging = false;
	}

	public void SpawnGunkPuddle(Transform tf)
	{
		if (gunkPuddles.Count >= maxGunkPuddles)
		{
			StartCoroutine(DestroyGunkPuddleAfterTimer(gunkPuddles[0]));
			gunkPuddles.RemoveAt(0);
		}

		var instance = Instantiate(gunkPuddle.gameObject, tf.position, Quaternion.identity);
		instance.transform.localScale = Vector3.one * 2;
		// Unlike the other overloads, this puddle is not tracked and is retired at once at double
		// size, though it still retires the oldest tracked puddle at the cap.
		StartCoroutine(DestroyGunkPuddleAfterTimer(instance.GetComponent<GunkPuddle>()));
	}

	public IEnumerator DestroyGunkPuddleAfterTimer(GunkPuddle p)
	{
		// Die runs immediately; the object is removed 3 seconds later, and the check skips puddles
		// already destroyed.
		p.Die();
		yield return new WaitForSeconds(3f);
		if(p)Destroy(p.gameObject);
	}

	public void DestroyAllGunkPuddles()
	{
		if (gunkPuddles.Count > 0)
		{
			for (int i = 0; i < gunkPuddles.Count; i++)
			{
				StartCoroutine(DestroyGunkPuddleAfterTimer(gunkPuddles[i]));
			}
			// Cleared after each entry has been handed to its own coroutine.
			gunkPuddles.Clear();
		}
	}
	#endregion

	public override void OnDestroy()
	{
		base.OnDestroy();
		DestroyAllGunkPuddles();
	}

	public override void Die(HitEvent killEvent)
	{
		// Dragging stops before the base death runs.
		StopDragging(); 
		base.Die(killEvent);
	}

	public override IEnumerator DieRoutine(HitEvent killEvent)
	{
		yield return base.DieRoutine(killEvent);
	}

	public void TryPlayGrabBanter()
	{
		// We'll allow Duchess to grab attacks early without any banter. Attacking early is uncommon, and they say
		// "they're not even *trying* to grab me", which would be confusing if you got her with 1 grab.
		if (health <= startingHealth * 0.5f)
		{
			// Banter plays only at or below half health, 50 or less for 100 starting health; the
			// flag is set either way.
			DialogueManager.instance?.RunDialogueIndex("ZanfukeInkCatHit_Interruptable");
		}

		playedGrabBanter = true;
	}
	
	public void HitSelfInFace()
	{
		// Sends a hit built from faceHitbox to the aggro target, with the Duchess as source.
		if(aggroTarget) aggroTarget.ProcessHitEvent(new HitEvent(this, aggroTarget, faceHitbox));
	}
	
	public override bool FacingCliff(Vector3 dir, float distance, float minCliffHeight, bool detailed = false, float minDetailedDistance = 5f, bool debug = false)
	{
		// Ignores the given direction, distance and height. It probes 1.5 units along -forward at
		// the stats' ledge height; the base normalizes the direction, so its 1.5 scale has no
		// effect.
		return base.FacingCliff(-forward * 1.5f, 1.5f, stats.defaultLedgeAvoidanceHeight, true);
	}
}
