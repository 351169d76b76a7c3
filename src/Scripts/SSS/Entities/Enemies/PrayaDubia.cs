/*
 * Runs a boss crab that takes hits only while raised, firing its attacks from animation event
 * indices routed through AnimationTrigger: pooled slashwaves, an aimed bomb, orbital lasers near
 * the player, rings of crystals and waves of spawned enemies. Lower ends each cycle by clearing
 * spawned enemies and crystals, and in phase two it also teleports the boss to a new point around
 * its arena centre. PhaseTwo freezes the animator and drains health at a rate that grows with time
 * until half is left, then writes save data. A save state read in Awake marks a previous defeat
 * and raises the spawn count, capped by maxSpawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class PrayaDubia : Crab
{
	/// <summary>
	/// Set by PhaseTwo; it also gates focusing, the teleport in Lower and the shrink tween of the
	/// projectile holder.
	/// </summary>
	[BoxGroup("PrayaDubiaPhaseTwo")]
	public bool phaseTwo;

	[BoxGroup("PrayaDubiaPhaseTwo")]
	public CutsceneContent deathCutscene;

	[BoxGroup("PrayaDubiaPhaseTwo")]
	public CrystalSummon crystalSummon;

	/// <summary>
	/// Radius of the sphere around initialPos that MoveToRandomLocation samples; the height is then
	/// reset to initialPos.y, so picks land inside a flat disc.
	/// </summary>
	[BoxGroup("PrayaDubiaPhaseTwo")]
	public float moveToRandomLocationRadius;

	[BoxGroup("PrayaDubia")]
	public ProjectileEntity slashwave;

	[BoxGroup("PrayaDubia")]
	public float slashwaveSpeed;

	[BoxGroup("PrayaDubia")]
	public Transform slashwaveSpawnPointL;

	[BoxGroup("PrayaDubia")]
	public Transform slashwaveSpawnPointR;

	[BoxGroup("PrayaDubia")]
	public Transform slashwaveSpawnPointVertical;

	/// <summary>
	/// Passed straight to ProjectileAimable.Init for each bomb.
	/// </summary>
	[BoxGroup("PrayaDubia")]
	public Vector2 velocityRange;

	[BoxGroup("PrayaDubia")]
	public ProjectileEntity medusabomb;

	[BoxGroup("PrayaDubia")]
	public float medusaBombAngleVariance;

	[BoxGroup("PrayaDubia")]
	public ProjectileEntity orbitalLaser;

	/// <summary>
	/// Half the side of the square around the player's focus point in which lasers land, on x and z
	/// only.
	/// </summary>
	[BoxGroup("PrayaDubia")]
	public float orbitalLaserSpawnRadius;

	[BoxGroup("PrayaDubia")]
	public float medusabombSpeed;

	[BoxGroup("PrayaDubia")]
	public Transform medusabombSpawnTF;

	[BoxGroup("PrayaDubia")]
	public bool raised;

	/// <summary>
	/// Awake adds 2 after a previous defeat and then clamps to maxSpawns; for example 3 with
	/// maxSpawns 4 becomes 5 and then 4. SpawnEnemies(int) compares this field, not its parameter,
	/// against 3 + extraSpawnPerRound.
	/// </summary>
	[BoxGroup("PrayaDubia")]
	public int enemiesToSpawn;

	[BoxGroup("PrayaDubia")]
	public int extraSpawnPerRound;

	[BoxGroup("PrayaDubia")]
	public int maxSpawns;

	public GameObject projectileHolder;

	/// <summary>
	/// Parent position captured in Awake; it is the centre for teleports and the angle checks.
	/// </summary>
	public Vector3 initialPos;

	[BoxGroup("PrayaDubiaPhaseTwo")]
	public float totalPhaseTwoTime;

	[BoxGroup("PrayaDubiaPhaseTwo")]
	public float phaseTwoSpeedUpPercent;

	/// <summary>
	/// Last accepted teleport offset from initialPos; while it is still zero, only the angle from
	/// the current position is checked.
	/// </summary>
	public Vector3 previousRandomCircleVector;

	/// <summary>
	/// Crystals placed evenly around a full circle, 360 / count degrees apart.
	/// </summary>
	public int crystalsToSpawn;

	public Queue<CrystalSummon> crystals;

	/// <summary>
	/// Stored only when a slashwave is spawned with repeat, then added into every later slashwave's
	/// velocity.
	/// </summary>
	public Vector3 repeatVelocity;

	public Enemy zombieRangoon;

	public Enemy shellZombieRangoon;

	public Enemy zombieArm;

	public float rangoonSpawnRadius;

	/// <summary>
	/// Picked from at random by both spawn methods, and also scanned by AllEnemiesDead and
	/// KillAllSpawnedEnemies, which destroy and remove entries that are inactive.
	/// </summary>
	[BoxGroup("PrayaDubia")]
	public List<Enemy> enemies;

	public int addToSpawned;

	public RaycastHit hitInfo;

	/// <summary>
	/// Filled in Awake from the object found by name; DestroyEnviroRenderers turns them all off.
	/// </summary>
	public Renderer[] EnviroPrayaRenderers;

	public MeshRenderer myMR;

	public SkinnedMeshRenderer myMMR;

	public Material myMat;

	public Material raisedMat;

	public ParticleSystem myPart;

	public GameObject stinger;

	public bool phaseTwoDone;

	public bool alreadyDied;

	public bool vulnerable;

	// Only raised is it open to hits
	public void SetVulnerability(bool value)
	{
		vulnerable = value;
	}

	/// <summary>
	/// Hits are rejected while vulnerable is false, before the base checks run.
	/// </summary>
	public override bool HitValid(HitEvent e)
	{
		return vulnerable && base.HitValid(e);
	}
	
	public override bool canBeFocused => phaseTwo;

	/// <summary>
	/// Material slot 0 is the lowered look and slot 1 the raised look, taken from the mesh renderer
	/// if set and otherwise from the skinned one.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		if (myMR != null)
		{
			myMat = myMR.sharedMaterials[0]; 
			raisedMat = myMR.sharedMaterials[1];
		}
		else
		{
			myMat = myMMR.sharedMaterials[0];
			raisedMat = myMMR.sharedMaterials[1];
		}
		// Fetches the save component only if none is assigned yet; a prior kill or an inactive
		// entity counts as already died.
		if ((saveState ??= GetComponent<SaveStateKillableEntity>()) != null && (saveState.killedPreviously || saveState.entityInactive))
		{
			enemiesToSpawn+= 2;
			alreadyDied = true;
		}
		if (enemiesToSpawn > maxSpawns)
			enemiesToSpawn = maxSpawns;
		
		// Requires a parent transform.
		initialPos = transform.parent.position;
        
        // Requires an object with this exact name in the scene; otherwise Find returns null and
        // the call throws.
        EnviroPrayaRenderers = GameObject.Find("PrayaEnviroRenderers").GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// Skips base setup when the component is not active and enabled.
	/// </summary>
	public override void OnEnable()
	{
		if (!isActiveAndEnabled)
		{
			return;
		}
		base.OnEnable();
	}

	/// <summary>
	/// Empty override, so no base disable logic runs for this boss.
	/// </summary>
	public override void OnDisable()
	{
	}

	public override void Aggro()
	{
		base.Aggro();
		GUIManager.instance.HUD.SpawnBossHealthBar(this);
		saveState?.LoadFromFile();
	}
	
	public IEnumerator PhaseTwo()
	{
		phaseTwo = true;
		StopAllCoroutines();
		animator.enabled = false;
	    overrideUmamiValue = 50;
		// The arena is looked up under the grandparent of this transform, and it fires its crystal
		// towers if one is found.
		FloorArena_PrayaDubia arena = transform.parent.parent.gameObject.GetComponentInChildren<FloorArena_PrayaDubia>();
		if (arena)
			arena.ShootCrystalTowers();
		
		// Runs the drain inline, so save data and the tween below wait until the drain stops at
		// half health or at zero.
		yield return TickDownHealth();
		SetSaveDataOnDeath();
		// Tweens health toward startingHealth over 2 s and back again (one yoyo pair), tagged with
		// this object as the tween id.
		DOTween.To(() => currentHealth, x => health = x, startingHealth, 2f).SetLoops(2, LoopType.Yoyo).SetId<Tweener>(this);
	}

	/// <summary>
	/// Each frame removes deltaTime × 0.025 × elapsed × startingHealth, so the total lost is about
	/// 0.0125 × t² of full health; half is reached near t ≈ 6.3 s. The agent is pinned in place
	/// with zero turn speed while this runs.
	/// </summary>
	public IEnumerator TickDownHealth()
	{
		float phaseTwoStartTime = Time.time;
		float percentPerSecond = 0.025f;
		float totalPhaseTwoPercent = 0.5f;
		while (currentHealth > 0)
		{
			float elapsed = Time.time - phaseTwoStartTime;
			agent.destination = transform.position;
			agent.angularSpeed = 0; 
			health -= Time.deltaTime * (percentPerSecond * elapsed) * startingHealth;
			if (currentHealth < startingHealth * totalPhaseTwoPercent) //Half
			{
			    phaseTwoDone = true;
				overrideUmamiValue = 10;
				yield break;
			}
			yield return null;
		}
	}
	
	public override void UpdateEntity()
	{
		if(phaseTwo)
			TickDownHealth();
	}
	
	/// <summary>
	/// Indices not listed, such as 1 and 8, do nothing; index 7 also starts a crystal ring along
	/// the current forward direction.
	/// </summary>
	public override void AnimationTrigger(int index)
	{
		switch (index)
		{
			case 0:
				SpawnEnemies();
				break;
			case 2:
				Raise();
				break;
			case 3:
				SpawnMedusaBomb();
				break;
			case 4:
				SpawnOrbitalLaser();
				break;
			case 5:
				SpawnSlashwave(slashwaveSpawnPointVertical);
				break;
			case 6:
				SpawnSlashwave(slashwaveSpawnPointR);
				break;
			case 7:
				SpawnSlashwave(slashwaveSpawnPointL);
				StartCoroutine(SummonCrystalLines(transform.forward));
				break;
			case 9:
				Lower();
				break;
		}
	}

	/// <summary>
	/// Stops every running coroutine on this boss first, so pending spawns and crystal lines are
	/// cancelled, then schedules 8 spawns 1 s apart (0.1 s in editor god mode), so the last one
	/// comes at 7 s.
	/// </summary>
	public void SpawnEnemies()
	{
		StopAllCoroutines();
		for (int i = 0; i < 8; i++)
		{
			float delay = 1f;
			if (Application.isEditor && GameManager.instance.godMode)
			{
				delay = 0.1f;
			}
			StartCoroutine(SpawnAfterDelay(enemies[Random.Range(0, enemies.Count)], i * delay));
		}
	}

	private IEnumerator SpawnAfterDelay(Enemy enemy, float delay)
	{
		yield return new WaitForSeconds(delay);
		Spawn(enemy);
	}

	/// <summary>
	/// Restarts the animator at normal speed, halts the agent, opens the boss to hits and swaps to
	/// the raised material while the particles are hidden.
	/// </summary>
	public void Raise()
	{
		animator.speed = 1;
		animator.enabled = true;
		agent.velocity = Vector3.zero;
		SetVulnerability(true);
		(myMR != null ? (Renderer)myMR : myMMR).material = raisedMat;
		myPart.gameObject.SetActive(false);
		raised = true;
		
	    if (Application.isEditor)
	    {
	        enemiesToSpawn = 2;
	        KillAllSpawnedEnemies();
	        DestroyAllSpawnedCrystals();
	    }
	}

	/// <summary>
	/// Up to 100 tries: a pick is accepted only if it is at least 80° around the centre from the
	/// current position and from the last accepted offset. If every try fails, the boss stays where
	/// it is but still returns to the lowered look.
	/// </summary>
	public void MoveToRandomLocation()
	{
		bool validSpot = false;
		int loops = 100;
		Vector3 newSpot;
		while (validSpot == false && loops > 0)
		{
			newSpot = initialPos + Random.insideUnitSphere * moveToRandomLocationRadius;
			newSpot.y = initialPos.y;
			if (!(Vector3.Angle(newSpot - initialPos, base.transform.position - initialPos) < 80f) &&
			    !(previousRandomCircleVector.magnitude > 0f &&
			      Vector3.Angle(newSpot - initialPos, previousRandomCircleVector) < 80f))
			{
				previousRandomCircleVector = newSpot - initialPos;
				validSpot = true;
				base.transform.position = newSpot;
			}
			else
			{
				loops--;
			}
		}
		(myMR != null ? (Renderer)myMR : myMMR).material = myMat;
		myPart.gameObject.SetActive(true);
		raised = false;
	}

	public void Lower()
	{
	    // Once the phase-two drain has finished, the animator is frozen and nothing is cleared or
	    // moved.
	    if (phaseTwoDone)
	    {
	        animator.speed = 0;
	        return;
	    }
	    
		if(phaseTwo)
			MoveToRandomLocation();
		
		SetVulnerability(false);
		stinger.SetActive(true);

		if (phaseTwo && projectileHolder)
		{
			// In phase two, the holder shrinks to half size over 2 s before enemies and crystals
			// are cleared and the holder is hidden; otherwise clearing happens at once.
			LeanTween.scale(projectileHolder, Vector3.one * 0.5f, 2f).setOnComplete(() =>
			{
				KillAllSpawnedEnemies();
				DestroyAllSpawnedCrystals();
				projectileHolder.SetActive(false);
			});
		}
		else
		{
			KillAllSpawnedEnemies();
			DestroyAllSpawnedCrystals();
		}
	}

	public void SpawnMedusaBomb()
	{
		ProjectileAimable projectileAimable;
		// A failed pool spawn is logged against this object and the bomb is skipped.
		try
		{
			projectileAimable = PoolManager.instance.InstantiateFromPool(medusabomb.gameObject, medusabombSpawnTF.position, medusabombSpawnTF.rotation).GetComponent<ProjectileAimable>();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString(), this);
			return;
		}
		Vector3 aimDirection = (Player.instance.GetFocusPos() - medusabombSpawnTF.position).normalized;
		// Aimed at the player's focus point at 1 to 1.2 times the base speed; for example, speed
		// 10 gives 10 to 12.
		Vector3 velocity = aimDirection * (medusabombSpeed * Random.Range(1f, 1.2f));
		projectileAimable.Init(null, velocity, aimDirection, velocityRange, medusaBombAngleVariance, HIT.BLUE1, false, 0f);
	}

	public void SpawnOrbitalLaser()
	{
		// Lasers fire only while the player is grounded; each has no owner, a 2 s warning and a
		// hit radius of 8.
		if (Player.instance.currentlyGrounded)
		{
			Vector3 targetPos = Player.instance.GetFocusPos();
			targetPos += new Vector3(Random.Range(-orbitalLaserSpawnRadius, orbitalLaserSpawnRadius), 0f, Random.Range(-orbitalLaserSpawnRadius, orbitalLaserSpawnRadius));
			OrbitalLaser laser = PoolManager.instance.InstantiateFromPool(orbitalLaser.gameObject, targetPos, transform.rotation).GetComponent<OrbitalLaser>();
			laser.owner = null;
			laser.warnDuration = 2f;
			laser.hitRadius = 8f;
			laser.enabled = true;
		}
	}

	public IEnumerator SummonCrystalLines(Vector3 forward)
	{
		float angleStep = 360f / crystalsToSpawn;
		for (int i = 0; i < crystalsToSpawn; i++)
		{
			// Each crystal is rotated a further step about the boss's up axis, pushed 15 units out
			// and flattened to the boss's height; for example, 8 crystals sit 45° apart and appear
			// 0.05 s apart.
			Vector3 offset = Quaternion.AngleAxis(angleStep * -i, base.transform.up) * forward;
			offset *= 15f;
			offset = base.transform.position + new Vector3(offset.x, 0f, offset.z);
			SummonCrystal(offset);
			yield return new WaitForSeconds(0.05f);
		}
	}

	public void SummonCrystal(Vector3 position)
	{
		PoolManager.instance.InstantiateFromPool(crystalSummon.gameObject, position, Quaternion.identity);
	}

	public void SpawnSlashwave(Transform tf, bool repeat = false, float angle = 0)
	{
		PrayaDubiaSlashwave slashwaveEntity = PoolManager.instance.InstantiateFromPool(slashwave.gameObject, tf.position, transform.rotation).GetComponent<PrayaDubiaSlashwave>();
		if (repeat)
		{
			repeatVelocity = tf.forward * slashwaveSpeed;
		}
		// With repeat, repeatVelocity is first set to forward × speed, so the wave moves at double
		// speed (speed 20 gives 40), then the result is rotated by angle about y.
		Vector3 velocity = Quaternion.Euler(0, angle, 0) * (repeatVelocity + tf.forward * slashwaveSpeed);
		slashwaveEntity.Init(tf.forward, repeat, false, velocity);
	}

	/// <summary>
	/// Walks backward so RemoveAt keeps the lower indices valid; an active enemy returns false at
	/// once, and the result is true only when the list ends up empty.
	/// </summary>
	public bool AllEnemiesDead()
	{
		if (enemies == null)
			return true;
		
		for (int i = enemies.Count - 1; i >= 0; i--)
		{
			Enemy enemy = enemies[i];
			// Both tests are needed to skip destroyed objects, which compare equal to null through
			// the engine's equality override.
			if (!(enemy == null) && !enemy.Equals(null))
			{
				if (enemy.gameObject.activeInHierarchy == false)
				{
					Destroy(enemy.gameObject);
					enemies.RemoveAt(i);
				}
				else
				{
					return false;
				}
			}
		}
		return enemies.Count == 0;
	}

	public void KillAllSpawnedEnemies()
	{
		// The three zombie references are timed out whenever they are set, before the list is
		// handled.
		if(zombieRangoon)
			zombieRangoon.GetComponent<Entity>().Timeout();
		if(shellZombieRangoon)
			shellZombieRangoon.GetComponent<Entity>().Timeout();
		if(zombieArm)
			zombieArm.GetComponent<Entity>().Timeout();
		
		if (enemies == null)
			return;
	    
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            Enemy enemy = enemies[i];
            if (!(enemy == null) && !enemy.Equals(null))
            {
                if (enemy.gameObject.activeInHierarchy == false)
                {
                    Destroy(enemy.gameObject);
                    enemies.RemoveAt(i);
                }
                else
                {
                    enemy.GetComponent<Entity>().Timeout();
                }
            }
            // Strips at most one entry equal to null on each pass of the loop.
            enemies.Remove(null);
        }
	}

	public void DestroyAllSpawnedCrystals()
	{
		// A null queue counts as empty; a null head is dequeued without calling Die.
		while (crystals != null && crystals.Count > 0)
		{
			if (crystals.Peek() != null)
			{
				crystals.Peek().Die();
			}
			crystals.Dequeue();
		}
	}

	public IEnumerator SpawnEnemies(int enemiesToSpawn)
	{
		// One random index spawns with no delay and is the only enemy counted and aggroed; the
		// others first wait 0 to 0.4 s each.
		int aggroIndex = Random.Range(0, enemiesToSpawn);
		for (int i = 0; i < enemiesToSpawn; i++)
		{
			if (i != aggroIndex)
				yield return new WaitForSeconds(Random.Range(0f, 0.4f));

			Enemy enemy;
			// The zombie trio is used only when the field equals 3 + extraSpawnPerRound and all
			// three references are set; otherwise a random list entry is used.
			if (this.enemiesToSpawn == 3 + extraSpawnPerRound && zombieRangoon && shellZombieRangoon && zombieArm)
			{
				int randomIndex = Random.Range(0, 3);
				if (randomIndex == 0)
				{
					enemy = zombieArm;
				}
				else if (randomIndex == 1)
				{
					enemy = shellZombieRangoon;
				}
				else
				{
					enemy = zombieRangoon;
				}
				
			}
			else
			{
				enemy = enemies[Random.Range(0, enemies.Count)];
			}
			
			// Placed within a square of ±rangoonSpawnRadius around the boss with a random yaw;
			// spawned enemies drop nothing and are killed along with the floor arena.
			Entity entity = PoolManager.instance.InstantiateFromPool(enemy.gameObject, transform.position + new Vector3(Random.Range(0f - rangoonSpawnRadius, rangoonSpawnRadius), 0f, Random.Range(0f - rangoonSpawnRadius, rangoonSpawnRadius)), Quaternion.Euler(0f, Random.Range(-180, 180), 0f)).GetComponent<Entity>();
			entity.CancelInvincibility();
			Enemy spawnedEnemy = entity.GetComponent<Enemy>();
			spawnedEnemy.canSpawnDrops = false;
			spawnedEnemy.killWithFloorArena = true;
			AudioManager.PlayOneShot("LogicOctopus_Spawn", gameObject);
			if (i == aggroIndex)
			{
				GameManager.instance.enemyCounter.AddEnemy(spawnedEnemy);
				spawnedEnemy.Aggro();
			}
		}
	}

	public void Spawn(Enemy enemy)
	{
		// Same square placement as above, but every enemy spawned here is aggroed.
		PoolManager.instance.InstantiateFromPool(enemy.gameObject, base.transform.position + new Vector3(Random.Range(0f - rangoonSpawnRadius, rangoonSpawnRadius), 0f, Random.Range(0f - rangoonSpawnRadius, rangoonSpawnRadius)), Quaternion.Euler(0f, Random.Range(-180, 180), 0f)).GetComponent<Enemy>().Aggro();
	}
	
	public override void Die(HitEvent killEvent)
	{
		// Coroutines stop before base death, so no delayed spawns or crystal lines carry on
		// afterwards.
		StopAllCoroutines();
		base.Die(killEvent);
		DestroyAllSpawnedCrystals();
	}
	
	public override IEnumerator SpawnDropsRoutine(float delayOverride = -1)
	{
		yield return base.SpawnDropsRoutine(delayOverride);
	}

	public void DestroyEverything()
	{
		// Destroys the projectile holder, clears crystals and enemies, and hides the environment
		// renderers.
		Destroy(projectileHolder);
		
		DestroyAllSpawnedCrystals();
		KillAllSpawnedEnemies();
		DestroyEnviroRenderers();
	}

	public void DestroyEnviroRenderers()
	{
		foreach (var renderer in EnviroPrayaRenderers)
		{
			renderer.enabled = false;
		}
	}
}
