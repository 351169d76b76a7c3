/*
 * A small crab that latches onto the player after landing a spear-tagged hit. Latching adds it to
 * a shared static list, applies its status effect, drags the player to a point behind them and
 * hooks the respawn event. While latched, its AI keeps going after that player. Death, Detatch or
 * a paused respawn into a changed scene remove the effect and release it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;

public class Swarmite : Crab
{
	public Player latchedEntity;

	[BoxGroup("Swarmite")]
	public float latchDamagePerSecond;

	[BoxGroup("Swarmite")]
	public float latchSpeedModifier;

	[BoxGroup("Swarmite")]
	public float detatchCooldownTime;

	/// <summary>
	/// Holds every latched swarmite across all instances; DestroyLatchedSwarmites empties it.
	/// </summary>
	public static List<Swarmite> latchedSwarmites = new List<Swarmite>();
	public UnityEngine.SceneManagement.Scene previousScene;
	public StatusEffect effect;
	// How many of a swarm's birds this prefab stands for, against a zone's swarmite cap
	public int birds;

	// Its hitboxes hurting or not, placing it, sending it to a point and making it vanish
	public void EnableHurt() { foreach (StaticHitbox h in GetComponentsInChildren<StaticHitbox>(true)) h.enabled = true; }
	public void DisableHurt() { foreach (StaticHitbox h in GetComponentsInChildren<StaticHitbox>(true)) h.enabled = false; }

	public void SetMyPos(Vector3 pos)
	{
		agent.Warp(pos);
		transform.position = pos;
	}

	public void MoveToPoint(Vector3 point)
	{
		agent.SetDestination(point);
	}

	public void Vanish()
	{
		gameObject.SetActive(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnSuccessfulHit(HitEvent e)
	{
		base.OnSuccessfulHit(e);
				
		if (e.hitbox.hitboxTag == HitboxTag.SPEAR)
		{
			// Ignore spear hits if we have a latched entity
			if (latchedEntity != null)
			{
				// A swarmite that is already latched does not latch again or move to another
				// player.
				return;
			}
			Player p = e.target as Player;

			if (p != null)
			{
				LatchOn(p);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateEntity()
	{
		base.UpdateEntity();

		if (latchedEntity != null)
		{
			// Move between targets, override ai target with latched target on any check
			if (target != null && target != latchedEntity)
			{
				// Any target other than the latched player clears newTarget.
				newTarget = null;
			}
			
			
			// Within 0.1 units of the aggro target position, or with no target at all, the
			// swarmite enters its Attack state.
			if (Vector3.Distance(aggroTargetPosition, transform.position) < 0.1f || target == null)
			{
				SetState("Attack");
			}
			
			// Turn autospeed off, cause it's causing trouble
			agent.autoBraking = false;
		}
		else
		{
			// Restore autospeed
			agent.autoBraking = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Die(HitEvent killEvent)
	{
		if (latchedEntity)
		{
			latchedEntity.RemoveStatusEffect(name);
			latchedSwarmites.Remove(this);
		}

		base.Die(killEvent);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LatchOn(Player p)
	{
		if (p != null && !p.dead)
		{
			latchedSwarmites.Add(this);
			latchedEntity = p;
			p.ReceiveStatusEffect(gameObject, effect);

			// Example: a camera forward of (0, -0.5, 0.866) gives (0, 4, -6.93), and zeroing y
			// leaves a pull of 6.93 units straight back from the view.
			Vector3 offset = p.cameraController.transform.forward * -8f;
			offset.y = 0;

			onDamaged = null;
			
			Vector3 movePos = p.GetComponent<Collider>().ClosestPoint(transform.position) + offset;
			EventManager.instance.OnPlayerRespawned += TestPlayerRolled;
			// The respawn hook is removed when this swarmite dies, so a dead instance stops
			// reacting to respawns.
			DeathEvent.AddListener((h) =>
			{
				EventManager.instance.OnPlayerRespawned -= TestPlayerRolled;
			});

			p.MoveToPosition(movePos, "Wrenched Object", 10f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void DestroyLatchedSwarmites()
	{
		// Walking backwards keeps the indices valid if a Die call removes entries, and Clear then
		// drops whatever is left.
		for (int i = latchedSwarmites.Count - 1; i >= 0; i--)
		{
			latchedSwarmites[i].Die();
		}
		latchedSwarmites.Clear();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TestPlayerRolled()
	{
		if (latchedEntity != null && GameManager.instance.IsPaused())
		{
			// The swarmite is killed only when a respawn happens while the game is paused and the
			// active scene differs from previousScene.
			if (previousScene != UnityEngine.SceneManagement.SceneManager.GetActiveScene())
			{
				latchedEntity.RemoveStatusEffect(name);				
				latchedEntity.body.velocity = Vector3.zero;
				Die();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator Detatch()
	{
		yield return new WaitForSeconds(0.5f);

		latchedEntity.RemoveStatusEffect(name);
		latchedSwarmites.Remove(this);
		latchedEntity = null;

		// This cooldown runs after latchedEntity has already been cleared, so it only delays the
		// end of the coroutine.
		yield return new WaitForSeconds(detatchCooldownTime);

		yield break;
	}
}
