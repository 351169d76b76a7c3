/*
 * Works as an enemy pile that, once killed, throws out its shells one at a time and then breaks.
 * Die marks it dead and starts ReleaseShell. ReleaseShell spawns shells from shellPrefab, passes
 * on the room and node index, and pushes each one away from its matching MainPoints entry with
 * random spin. It then calls BreakPile, which spawns the particle and destroys the pile. While the
 * pile is alive, any player hit on it damages that player instead.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class ShellPile : Enemy
{
	[BoxGroup("Shell Pile")]
	public Shell shellPrefab;
	[BoxGroup("Shell Pile")]
	public int startCount;
	[BoxGroup("Shell Pile")]
	public bool regenerating;

	[BoxGroup("Shell Pile")]
	public GameObject breakParticle;

	[BoxGroup("Stuck Shell")]
	[Range(0, 50)]
	public float spawnForce;
	[BoxGroup("Stuck Shell")]
	[Range(0, 100)]
	public float spawnTorque;
	// The points the pile's shells sit on, the materials its shells alternate and the room it's in
	public Vector3[] MainPoints;
	public Material shellpile2, shellpile3;
	public Transform dungeonRoom;
	public int sireneNodeIndex;

	public override void Die(HitEvent killEvent)
	{
		// Invulnerability or an earlier death makes a later kill do nothing, so the release
		// coroutine starts only once.
		if (invulnerable || state == CHARACTERSTATE.Dead) return;
		Debug.Log("SHELL DIE", this);
		invincibleTime = Mathf.Infinity;
		StartCoroutine(ReleaseShell());
		state = CHARACTERSTATE.Dead;
	}

	public override bool canBeFocused => true;

    public override bool bouncePlayer => true;

	public override bool aggro { get => false; set { } }

	public float hitDamage => 35;

	public override bool ProcessHitEvent(HitEvent e)
	{
		if (state == CHARACTERSTATE.Dead) return false;
		if (e.newAggro)
		{
			return true;
		}
		if (e.source is Player p)
		{
			// The player takes hitDamage with a direction on the ground plane, from the pile
			// toward the player.
			p.TakeDamage(new HitEvent(p, p.transform.position, new Vector3(p.transform.position.x - transform.position.x, 0, p.transform.position.z - transform.position.z).normalized, hitDamage));
		}
		return true;
	}

	public void Regenerate()
	{
	}

	public IEnumerator ReleaseShell()
	{
		Quaternion rot = transform.rotation;
		for (int i = 0; i < startCount; i++)
		{
			Shell shell = Instantiate(shellPrefab, transform.position, rot);
			shell.dungeonRoom = dungeonRoom;
			shell.sireneNodeIndex = sireneNodeIndex;
			shell.partOfShellPile = true;
			// Shell i is pushed along the pile position minus MainPoints[i], so MainPoints needs
			// at least startCount entries. Torque is random on each axis within plus or minus
			// spawnTorque.
			shell.PulseDie((transform.position - MainPoints[i]).normalized * spawnForce, new Vector3(Random.Range(-spawnTorque, spawnTorque), Random.Range(-spawnTorque, spawnTorque), Random.Range(-spawnTorque, spawnTorque)));
			// Even indices get shellpile3 and odd ones get shellpile2. With startCount 3, shells 0
			// and 2 use shellpile3 and shell 1 uses shellpile2.
			if (i % 2 == 0) shell.model.material = shellpile3;
			else shell.model.material = shellpile2;
			yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
		}
		BreakPile();
	}

	public void BreakPile()
	{
		if(breakParticle != null)
			Instantiate(breakParticle, transform.position + Vector3.up, transform.rotation);
		Destroy(this.gameObject);
	}
}
