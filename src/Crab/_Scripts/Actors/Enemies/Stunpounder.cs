/*
 * An electric enemy whose animation trigger drops a shock ring at its landing hitbox and then runs
 * a repeating lightning strike. The strike tweens an electrocute transform toward the target
 * shockTimes times and fires every LimitedLightning child on each pass. It spawns one big AOE
 * blast the first time that transform is within maxDistance of the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public class Stunpounder : Crab
{
	public Transform electrocuteTransform;
	public ProjectileEntity ringPrefab;
	public Explosion electrocuteAOEPrefab;
	public ElectrocuteOnHit landingHitbox;
	public float maxDistance;

	public int shockTimes;
	public float shockYieldTime;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void AnimationTrigger(int index)
	{
		Transform spawnTransform = landingHitbox.hitbox.transform;
		// Spawn the small electrocuation ring
		ProjectileEntity ring = LeanPool.Spawn(ringPrefab, spawnTransform.position, spawnTransform.rotation);

		// The ring stays alive after hitting something and reports this enemy as its source.
		ring.destroyOnHit = false;
		ring.source = this;
		
		// Start the Lightning lines
		StartCoroutine(LightningLine());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator LightningLine()
	{
		// remove structure from scene
		electrocuteTransform.gameObject.SetActive(true);
		FlatTransform source = electrocuteTransform.GetComponent<FlatTransform>();
		if (source != null)
		{
			Destroy(source);
		}

		Vector3 targetPosition;
		bool hasSpawned = false;
		targetPosition = target == null ? electrocuteTransform.position : target.transform.position;

		foreach (var lightningLine in electrocuteTransform.GetComponentsInChildren<LimitedLightning>())
		{
			// trigger telegraph using bool on lightning line
			lightningLine.telegraphing = true;
			lightningLine.enabled = true;
			lightningLine.waitUntilStarted = true;
		}

		for (int i = 0; i < shockTimes; i++)
		{
			// prepare transform
			if (target == null)
			{
				targetPosition = electrocuteTransform.position;
			}
			else
			{
				targetPosition = target.transform.position;
			}

			electrocuteTransform.DOMove(targetPosition, shockYieldTime / 5);
			// DOMove only starts a tween, so this distance uses where the transform stood before
			// this pass moved it.
			if (Vector3.Distance(electrocuteTransform.position, transform.position) < maxDistance)
			{
				if (!hasSpawned)
				{
					this.LogSpam("Big electro spawned");
					SpawnBigElectro();
					hasSpawned = true;
				}
			}
			foreach (var lightningLine in electrocuteTransform.GetComponentsInChildren<LimitedLightning>())
			{
				lightningLine.waitUntilStarted = false;
				lightningLine.Execute();
			}
			// Each pass lasts shockYieldTime, while the move takes a fifth of that; with 3 shocks
			// of 1 second each, the strike runs for 3 seconds.
			yield return new WaitForSeconds(shockYieldTime);
		}

		electrocuteTransform.gameObject.SetActive(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SpawnBigElectro()
	{
		Explosion bigElectro = LeanPool.Spawn(electrocuteAOEPrefab, electrocuteTransform.position, Quaternion.identity);
		bigElectro.gameObject.SetActive(true);
		// Damage is written straight onto the pooled blast's hitbox on every spawn.
		bigElectro.hitbox.damage = 15;
		bigElectro.source = this;
		bigElectro.Activate();
	}
}
