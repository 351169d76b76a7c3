/*
 * Works as an enemy that holds a single shell in place and frees it on death or on
 * TriggerOnRelease. Both routes run ReleaseShell, which shows the shell and pushes it from its
 * position toward this object with random spin. ReleaseShell then marks this enemy dead, waits two
 * seconds, clears the shell's pile link and breaks the object. The Editor_ buttons build the
 * setup: AddShell replaces any old shell with a new child and places Spot markers under the
 * "shellTransform" child, and SetupShell points the shell's spot at the room's parent.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class StuckShell : Enemy
{
	[BoxGroup("Stuck Shell")]
	[OnValueChanged("Set")]
	public Shell shellPrefab;
	[BoxGroup("Stuck Shell")]
	[DisableIf("EnableShell")]
	public Shell shell;

	
	public bool enableShell;
	[BoxGroup("Stuck Shell")]
	public GameObject breakParticle;
	[BoxGroup("Stuck Shell")]
	public Transform shellTransform;

	[BoxGroup("Stuck Shell")]
	[Range(0, 50)]
	public float spawnForce;
	[BoxGroup("Stuck Shell")]
	[Range(0, 100)]
	public float spawnTorque;
	[BoxGroup("Stuck Shell")]
	public Transform dungeonRoom;

	public override bool canBeFocused => true;

    public override bool bouncePlayer => true;

	public override bool aggro { get; set; }

	public bool EnableShell()
	{
		if(!shell.pile && !onGround) // The shell has already exited the pile but we need to make it visible on the stuck shell
		{
			shell.model.enabled = true;
		}
		return enableShell;
	}

	public void Init()
	{
	}

	public void OnDrawGizmosSelected()
	{
		Vector3 pos = transform.position + (Vector3.up * 0.05f);
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(pos, 0.2f);
		foreach(Transform t in transform)
		{
			// Children carrying a Spot, on themselves or below, are skipped, so only the other
			// children get a line and sphere from the marker at this object.
			if(t.GetComponentInChildren<Spot>() == null)
			{
				Gizmos.DrawLine(pos, t.position + (Vector3.up * 0.05f));
				Gizmos.DrawSphere(t.position + (Vector3.up * 0.05f), 0.2f);
			}
		}
	}

	public override bool ProcessHitEvent(HitEvent e)
	{
		if (state == CHARACTERSTATE.Dead) return false;
		if (e.newAggro)
		{
			// A new-aggro event only sets aggro and deals no damage.
			aggro = true;
			return true;
		}
		if(e.source is Player p)
		{
			p.TakeDamage(new HitEvent(p, p.transform.position, new Vector3(p.transform.position.x - transform.position.x, 0, p.transform.position.z - transform.position.z).normalized, 35));
		}
		return true;
	}

	public void TriggerOnRelease()
	{
		StartCoroutine(ReleaseShell());
	}

	[Button()]
	public IEnumerator ReleaseShell()
	{
		shell.model.enabled = true;
		shell.partOfShellPile = false;
		// The push runs from the shell's position toward this object, scaled by spawnForce.
		shell.PulseDie((transform.position - shell.transform.position).normalized * spawnForce, new Vector3(Random.Range(-spawnTorque, spawnTorque), Random.Range(-spawnTorque, spawnTorque), Random.Range(-spawnTorque, spawnTorque)));
		state = CHARACTERSTATE.Dead;
		// The shell keeps its pile link for two seconds before the link is cleared and this object
		// is destroyed.
		yield return new WaitForSeconds(2f);
		shell.pile = null;
		BreakPile();
	}

	public override void Die(HitEvent killEvent)
	{
		invincibleTime = Mathf.Infinity;
		// Die pushes the shell here and ReleaseShell pushes it again, so a kill calls PulseDie
		// twice.
		shell.PulseDie((transform.position - shell.transform.position).normalized * spawnForce, new Vector3(Random.Range(-spawnTorque, spawnTorque), Random.Range(-spawnTorque, spawnTorque), Random.Range(-spawnTorque, spawnTorque)));
		StartCoroutine(ReleaseShell());
	}

	public void BreakPile()
	{
		if(breakParticle != null)
			Instantiate(breakParticle, transform.position + Vector3.up, transform.rotation);
		Destroy(this.gameObject);
	}

	[Button()]
	public void Editor_ClearShell()
	{
		Transform t = transform.Find("shellTransform");
		// Only children of the shellTransform child that carry a Spot are destroyed; any other
		// child logs a warning and is kept.
		if(t) foreach (Transform child in t)
		{
			var spot = child.GetComponent<Spot>();
			if(!spot)
			{
				Debug.LogWarning("Shell transform child isn't detected as spot", this);
				continue;
			}

			// Unity allows Destroy only in play mode, so edit-mode clearing uses DestroyImmediate.
			if(Application.isPlaying)
				Destroy(spot.gameObject);
			else
				DestroyImmediate(spot.gameObject);
		}

		if(shell == null)
		return;
		shell.ResetBounds();
		if(Application.isPlaying)
			Destroy(shell.gameObject);
		else
			DestroyImmediate(shell.gameObject);
		shell = null;
	}

	[Button()]
	public void Editor_AddShell()
	{
		Editor_ClearShell();
		var inst = Instantiate(shellPrefab, transform.position, transform.rotation, transform);
		inst.ResetBounds();
		inst.spot.enabled = false;
		this.shell = inst;

		// Create shell points
		Vector3 pos = inst.spot.transform.position;
		Gizmos.color = Color.blue;
		foreach(Renderer check in inst.renderers)
		{
			Vector3 spawnPos = pos;
			// One Spot is made per renderer of the new shell, placed straight above the shell's
			// spot at the top of that renderer's bounds. The debug line stays visible for ten
			// seconds.
			spawnPos.y = check.bounds.max.y;
			Debug.DrawLine(pos, spawnPos, Color.blue, 10f);

			Spot s = new GameObject("Spot").AddComponent<Spot>();
			s.transform.position = spawnPos;

			s.transform.parent = transform.Find("shellTransform");
		}
	}

	[Button()]
	public void Editor_SetupShell()
	{
		Init();
		if(shell)
		{
			this.shellTransform = transform.Find("shellTransform");
			// The portal is dungeonRoom's parent and its position is read right after, so
			// dungeonRoom must be set and must have a parent.
			shell.spot.portal = dungeonRoom.parent;
			shell.spot.portalStartPos = shell.spot.portal.transform.position;
		}
	}
}
