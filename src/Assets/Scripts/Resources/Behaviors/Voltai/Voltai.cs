/*
 * Drives a boss enemy that hides among numbered positions, fights with an appliance-tipped bouncy
 * limb, and takes damage only while its damageable flag is set. RandomizePosition and SetPosition
 * pick and mark its hidden spot. Unplug or BreakAI tune one StaticHitbox on boingBones, and
 * ChillHitTarget reads the cold fields those methods write each time that hitbox lands.
 * SpawnShellsOnEmerge throws shells, bursts cold after a delay, then damages every shell.
 * ProcessHitEvent filters incoming hits before the base Enemy handles them, and the state setter
 * hides the collider canvas once the boss is defeated.
 */
using BoingKit;
using Cinemachine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

using Debug = UnityEngine.Debug;

public class Voltai : Enemy
{
    #region State
    [NaughtyAttributes.ReadOnly] public int currentPosition;

    public Transform plugTransformL;
    public Transform plugTransformR;

    public Transform ringSpawnRotator;
    public Transform ringSpawnPosition;

    public Transform playerPosition;

    public MeleeAttackState chinSlam;
    public MeleeAttackState chinSlam2;

    public ProjectileEntity ring;

    public Animator gunkAnimator;

    public float canUnplugRadius;

    [NaughtyAttributes.BoxGroup("Shell Spawning")] public Shell[] shellsThatCanSpawn;
    [NaughtyAttributes.BoxGroup("Shell Spawning")] public Transform spawnShellSpot;
    [NaughtyAttributes.BoxGroup("Shell Spawning")] public Transform shellExplosionPosition;
    [NaughtyAttributes.BoxGroup("Shell Spawning")] public Vector2 spawnShellAmount;
    [NaughtyAttributes.BoxGroup("Shell Spawning")] public Vector2 spawnShellRadius;
    [NaughtyAttributes.BoxGroup("Shell Spawning")] public Vector2 spawnShellVelocity;
    [NaughtyAttributes.BoxGroup("Shell Spawning")] public float spawnShellExplosionRadius;

    [NaughtyAttributes.ReadOnly] public VoltaiAppliance pluggedAppliance;

    public BoingBones boingBones;

    [NaughtyAttributes.BoxGroup("ToasterPosition")] public Transform toasterSpot;
    [NaughtyAttributes.BoxGroup("ToasterPosition")] public float toasterSpotMinDistance;
    [NaughtyAttributes.BoxGroup("ToasterPosition")] public float toasterSpotMaxDistance;
    [NaughtyAttributes.BoxGroup("ToasterPosition")] public float toasterSpotHeight;
    [NaughtyAttributes.BoxGroup("ToasterPosition")] public float toasterLerpDisableRadius;

    public Transform postedUpTransform;

    public List<int> possiblePositions = new List<int>();

    public GameObject colliderCanvasGameObject, entityCanvas, shellVFX, deadGunkedPrefab;
    public Transform heart, arms, bones, playerMask, pivot, pluggedSpot, gunkSummonSpot;
    public GameObject[] positionIndications;
    public VoltaiPlug[] plugConductors;
    public ProjectileEntity Baseball_cache;
    public string[] shootGoopSounds, emergeBurstSounds;
    public bool adjustEffectsBasedOnBane;
    public float coldBaneMultiplier;
    public string hiddenMove, toasterRingLaunch, chinSlamPlugRemove, toasterShoot, yanksound;
    // The cold the toaster's hit carries: how long it freezes what it hits and how hard; the massager's also makes it tremble
    public float coldTime, coldSlowdown, trembleStrength;
    #endregion

    #region Config
    /// <summary>
    /// When the value changes, TransitionStates is called before the new value is stored, so
    /// anything it reads still sees the old state.
    /// </summary>
    [NaughtyAttributes.ShowNativeProperty] public override CHARACTERSTATE state
    {
        get
        {
            return _state;
        }
        set
        {
            if (state != value)
            {
                TransitionStates(activeAIState, activeAIState);
            }
            _state = value;

            if (state == CHARACTERSTATE.DEFEATED)
            {
                colliderCanvasGameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Spears only stick while the boss is stunned, which GetStunned and BreakAI both set.
    /// </summary>
    public override bool currentlySpearable => state == CHARACTERSTATE.STUNNED;
    #endregion

    #region Derived Properties
    [HideInInspector] public ProceduralLegController _legController;
    /// <summary>
    /// Looked up once among the children on first read and cached in _legController after that.
    /// </summary>
    public ProceduralLegController legController
    {
        get
        {
            if (_legController == null)
            {
                _legController = GetComponentInChildren<ProceduralLegController>();
            }
            return _legController;
        }
    }
    #endregion
    #region Events
    public bool damageable;
    public bool USEDEBUGPOSITION;
    public int DEBUGPOSITION;
    public bool rangeExtended;
    #endregion
    #region Methods
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Subscribing here means every later hit of the boingBones hitbox applies whatever cold values
    /// Unplug or BreakAI last wrote.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        healthbarTransform.gameObject.SetActive(false);
        boingBones.GetComponent<StaticHitbox>().OnHit += ChillHitTarget;
    }

    // The hit's cold freezes what it hits; the massager's hit makes it tremble too
    public void ChillHitTarget(HitEvent e)
    {
        if (e.target.statusEffects != null)
        {
            e.target.statusEffects.AddStatusEffect(new Freeze(coldTime, coldSlowdown));
        }
        if (trembleStrength > 0)
        {
            CameraController.Shake(trembleStrength, e.target.transform.position, 0f);
        }
    }

    public override void SetRelativeFocusCameraTarget()
    {
        // Stored as an offset from the player to the heart rather than as a world position.
        relativeFocusCameraTarget = heart.position - Player.instance.transform.position;
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();

        UpdateAggroTarget();

        foreach (var plug in plugConductors)
        {
            plug.LateUpdate();
        }
        // The canvas sits on the heart facing away from the camera. The next line then keeps only
        // its local yaw, so it never tilts up or down.
        entityCanvas.transform.SetPositionAndRotation(heart.transform.position, Quaternion.LookRotation(heart.transform.position - (Camera.main.transform.position), Vector3.up));
        entityCanvas.transform.localRotation = Quaternion.Euler(0, entityCanvas.transform.localEulerAngles.y, 0);

        // Uses the playerPosition transform, not the live player, as the distance reference.
        if ((playerPosition.position - transform.position).magnitude <= toasterLerpDisableRadius)
        {
            UpdateYPosition();
        }
    }
    /// <summary>
    /// Does nothing unless stunned. Then it pins the arms 5 units above the first active terrain
    /// and tilts them to -82 degrees pitch, keeping yaw and roll.
    /// </summary>
    public void UpdateYPosition()
    {
        if (state != CHARACTERSTATE.STUNNED)
        {
            return;
        }
        arms.position = new Vector3(arms.position.x, Terrain.activeTerrains[0].SampleHeight(arms.position) + 5, arms.position.z);
        arms.localRotation = Quaternion.Euler(Vector3.zero);
        arms.rotation = Quaternion.Euler(-82, arms.rotation.eulerAngles.y, arms.rotation.eulerAngles.z);
    }

    /// <summary>
    /// Enters the stunned toaster phase. The boss is reset to its parent's origin, and boingBones
    /// is placed above toasterSpot at toasterSpotHeight plus the boss's own height above terrain
    /// (bonusY). It then rises to 10 units above terrain over 2 seconds and settles back to
    /// toasterSpotHeight over 2 more with an overshooting ease.
    /// </summary>
    public override void BreakAI()
    {
        state = CHARACTERSTATE.STUNNED;
        animator.applyRootMotion = false;
        transform.localPosition = Vector3.zero;
        animator.Rebind();
        agent.enabled = false;

        boingBones.transform.parent = transform;
        float bonusY = transform.position.y - Terrain.activeTerrains[0].SampleHeight(transform.position);
        boingBones.transform.position = new Vector3(toasterSpot.position.x, Terrain.activeTerrains[0].SampleHeight(toasterSpot.position) + toasterSpotHeight + bonusY, toasterSpot.position.z);
        boingBones.transform.rotation = toasterSpot.rotation;
        boingBones.transform.localScale = Vector3.one;
        boingBones.settings.Delay = 25;
        bones.gameObject.SetActive(true);

        // The hitbox becomes persistent with no knockback, and the cold is set to 2.5 seconds
        // without the bane multiplier that Unplug applies.
        StaticHitbox hitbox = boingBones.GetComponent<StaticHitbox>();
        hitbox.damage = 1f;
        hitbox.parryable = true;
        hitbox.knockback = 0;
        hitbox.isPersistentHitbox = true;
        coldTime = 2.5f;
        coldSlowdown = 0.1f;
        trembleStrength = 0;
        hitbox.hitboxEnabled = true;

        DOTween.To(() => boingBones.transform.position, x => boingBones.transform.position = x, new Vector3(toasterSpot.position.x, Terrain.activeTerrains[0].SampleHeight(toasterSpot.position) + 10, toasterSpot.position.z), 2)
            .SetEase(Ease.OutSine)
            .OnComplete(() => DOTween.To(() => boingBones.transform.position, x => boingBones.transform.position = x, new Vector3(toasterSpot.position.x, Terrain.activeTerrains[0].SampleHeight(toasterSpot.position) + toasterSpotHeight, toasterSpot.position.z), 2)
                .SetEase(Ease.OutBack)
            );
    }

    /// <summary>
    /// Requires pluggedAppliance to be set, since both the knockback offset and the attack
    /// coroutine read it.
    /// </summary>
    public void Unplug()
    {
        // With adjustEffectsBasedOnBane and coldBaneMultiplier 0.5, coldMult is 1.5 and coldTime
        // is 3.75.
        float coldMult = adjustEffectsBasedOnBane ? 1 + coldBaneMultiplier : 1;
        coldTime = 2.5f * coldMult;
        coldSlowdown = 0.1f;
        trembleStrength = 0;
        StaticHitbox hitbox = boingBones.GetComponent<StaticHitbox>();
        hitbox.damage = 1f;
        hitbox.parryable = true;
        hitbox.knockback = 25;
        hitbox.knockbackDirectionOffset = transform.position - pluggedAppliance.plug.transform.position;
        hitbox.isPersistentHitbox = false;

        // Matches on the runtime class name, so other appliance types keep the defaults: damage 1,
        // knockback 25, no tremble.
        switch (pluggedAppliance.GetType().Name)
        {
            case "VoltaiMassager":
                hitbox.damage = 2;
                trembleStrength = 0.2f;
                break;
            case "VoltaiHairDryer":
                hitbox.knockback += 7.5f;
                // Hair dryer: knockback 32.5, and the freeze lasts at least 3 seconds. With the
                // 3.75 example above, coldTime stays 3.75.
                coldTime = Mathf.Max(coldTime, 3);
                coldSlowdown = 1;
                break;
        }

        // The hitbox is enabled only after the appliance routine starts, once every field above is
        // set.
        StartCoroutine(pluggedAppliance.AttackRoutine(this));
        hitbox.hitboxEnabled = true;
    }

    public void SpawnShellsOnEmerge()
    {
        // The integer overload of Random.Range excludes its upper bound, so spawnShellAmount.y
        // shells are never spawned. With a count of zero the loop is skipped, but the delayed
        // burst and shell damage still run.
        int spawnCount = UnityEngine.Random.Range((int) spawnShellAmount.x, (int) spawnShellAmount.y);
        float radius = UnityEngine.Random.Range(spawnShellRadius.x, spawnShellRadius.y);
        float velocity = UnityEngine.Random.Range(spawnShellVelocity.x, spawnShellVelocity.y);

        for (int i = 0; i < spawnCount; i++)
        {
            float newRadius = radius + UnityEngine.Random.Range(0f, 2f);
            // Integer division spreads shells across a half circle: 4 shells step 45 degrees (0,
            // 45, 90, 135), 7 shells step 25, each jittered by up to 15 degrees.
            float angle = (180 / spawnCount * i) + UnityEngine.Random.Range(-15f, 15f);
            // A 25% chance picks shellsThatCanSpawn[1], otherwise [0], so the array needs at least
            // two entries.
            var shell = Instantiate(UnityEngine.Random.Range(0f, 1f) <= 0.25f ? shellsThatCanSpawn[1] : shellsThatCanSpawn[0], spawnShellSpot.position, Quaternion.identity);
            shell.transform.position = new Vector3(shell.transform.position.x + UnityEngine.Random.Range(-1f, 1f), shell.transform.position.y + UnityEngine.Random.Range(-1f, 1f), shell.transform.position.z + UnityEngine.Random.Range(-1f, 1f));
            shell.state = Shell.ShellState.Travelling;
            shell.Activate();
            // Setting startingAggressor makes ProcessHitEvent ignore hits from these shells.
            shell.startingAggressor = this;
            float randomLaunchXOffset = UnityEngine.Random.Range(2f, 3.5f);
            float randomLaunchZOffset = UnityEngine.Random.Range(2f, 3.5f);
            Vector3 target = spawnShellSpot.transform.position + (Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(randomLaunchXOffset * newRadius, 0, randomLaunchZOffset * newRadius));
            Vector3 toTarget = target - shell.transform.position;
            // Ballistic launch: flight time is horizontal distance over speed, and the vertical
            // speed cancels gravity over that time. For a 10-unit horizontal, level target at
            // speed 5, t is 2 and vy is about 9.81.
            float flightTime = new Vector3(toTarget.x, 0, toTarget.z).magnitude / velocity;
            Vector3 magnitude = new Vector3(toTarget.x / flightTime, toTarget.y / flightTime - 0.5f * Physics.gravity.y * flightTime, toTarget.z / flightTime);

            shell.BecomeProjectile(new Vector3(magnitude.x + UnityEngine.Random.Range(-0.75f, 0.75f), magnitude.y, magnitude.z + UnityEngine.Random.Range(-0.75f, 0.75f)));
            AudioManager.PlayOneShot(shootGoopSounds[UnityEngine.Random.Range(0, shootGoopSounds.Length)], shell.transform.position);
            shell.transform.localScale = Vector3.one;

            shell.GetComponent<Animator>().SetTrigger("happyShort");
        }

        // Half a second later, a cold burst hits every entity near shellExplosionPosition except
        // shells. Each gets a HitEvent built with 1.5 times the bane multiplier and a 2.5-second
        // freeze scaled the same way.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            AudioManager.PlayOneShot(emergeBurstSounds[UnityEngine.Random.Range(0, emergeBurstSounds.Length)], shellExplosionPosition.position);
            Collider[] colliders = Physics.OverlapSphere(shellExplosionPosition.position, spawnShellExplosionRadius);

            foreach (Collider collider in colliders)
            {
                Entity entity = collider.GetComponent<Entity>();

                if (entity == null || Shell.allShells.Contains(entity as Shell))
                {
                    continue;
                }

                float mult = adjustEffectsBasedOnBane ? 1 + coldBaneMultiplier : 1;

                entity.RegisterHitEvent(new HitEvent(entity, entity.transform.position, (entity.transform.position - shellExplosionPosition.position).normalized, 1.5f * mult) { source = this });
                if (entity.statusEffects != null)
                {
                    entity.statusEffects.AddStatusEffect(new Freeze(2.5f * mult, 0.1f));
                }
            }
        });

        // After 2 seconds, every shell in Shell.allShells takes 3.5 damage, not only the ones this
        // call spawned. ToArray iterates a copy so the loop survives changes to the list.
        DOVirtual.DelayedCall(2, () =>
        {
            foreach (Shell shell in Shell.allShells.ToArray())
            {
                shell.TakeDamage(3.5f);
            }
        });
    }

    public override Vector3 GetCenter()
    {
        return heart.transform.position;
    }

    [NaughtyAttributes.Button]
    public void SummonGunk()
    {
        Instantiate(deadGunkedPrefab, gunkSummonSpot.position, Quaternion.identity);
    }

    public override bool canBeDamaged => damageable;

    /// <summary>
    /// Draws positions 0 to 6 without replacement. When the pool is empty it is refilled with all
    /// seven, and the draw retries until it finds a pooled value other than the current position.
    /// </summary>
    public void RandomizePosition()
    {
        int newPos;
        if (possiblePositions.Count == 0)
        {
            for (int i = 0; i < 7; i++)
            {
                possiblePositions.Add(i);
            }
        }

        do
        {
            newPos = UnityEngine.Random.Range(0, 7);
        }
        while (!possiblePositions.Contains(newPos) || newPos == currentPosition);
        possiblePositions.Remove(newPos);
        StartCoroutine(SetPosition(newPos));
    }

    /// <summary>
    /// Destroys the indicator of both the old and the new position. The old one is skipped when
    /// currentPosition is outside 0 to 8.
    /// </summary>
    public IEnumerator SetPosition(int newPosition)
    {
        if (currentPosition >= 0 && currentPosition <= 8)
        {
            Destroy(positionIndications[currentPosition]);
        }
        currentPosition = newPosition;
        Destroy(positionIndications[newPosition]);
        AudioManager.PlayOneShot(hiddenMove, transform.position);
        yield break;
    }

    public void Wiggle()
    {
        // Finishes any running tween on the arms first, so repeated wiggles don't stack rotations.
        DOTween.Complete(arms);
        arms.DOShakeRotation(0.5f, new Vector3(0, 6, 0), 60, 90, false);
    }

    public override Vector3 vectorToAggroTarget => (playerMask.position - pivot.position);
    /// <summary>
    /// Reading this moves playerMask, and vectorToAggroTarget measures from pivot to playerMask.
    /// Outside debug mode the player is rotated about playerPosition onto the ray toward the boss,
    /// keeping their distance. If the boss is north of playerPosition and the player 10 units east,
    /// the signed angle is 90, and rotating by -90 places the mask 10 units north.
    /// </summary>
    public override bool withinAggroRadius
    {
        get
        {
            if (USEDEBUGPOSITION)
            {
                playerMask.position = playerPosition.transform.position;
                playerMask.RotateAround(playerPosition.transform.position, Vector3.up, 180 * DEBUGPOSITION);
            }
            else
            {
                playerMask.position = Player.instance.transform.position;
                playerMask.RotateAround(playerPosition.position, Vector3.up, -Vector3.SignedAngle(transform.position - playerPosition.position, Player.instance.transform.position - playerPosition.position, Vector3.up));
            }
            return base.withinAggroRadius;
        }
    }

    public void SpawnRing()
    {
        // The ring spawns facing the player. Its source is set so ProcessHitEvent ignores it, and
        // it joins the camera target group with weight 1 and radius 1.
        ringSpawnRotator.LookAt(Player.instance.transform.position, Vector3.up);
        var ringCache = Instantiate(ring, ringSpawnPosition.position, ringSpawnRotator.rotation).GetComponent<ProjectileEntity>();
        ringCache.gameObject.layer = LayerMask.NameToLayer("RPGTrigger");
        ringCache.source = this;
        CameraController.instance.targetGroup.AddMember(ringCache.transform, 1, 1);
        Baseball_cache = ringCache;
        AudioManager.PlayOneShot(toasterRingLaunch);
    }

    public void PlayChinSlamSound()
    {
        AudioManager.PlayOneShot(chinSlamPlugRemove, plugTransformR.position);
    }
    #endregion

    #region Reactions
    public override IEnumerator GetSpearYankedRoutine(Player yanker)
    {
        AudioManager.PlayOneShot(yanksound, gameObject);
        yield return base.GetSpearYankedRoutine(yanker);
    }

    public override void GetStunned()
    {
        state = CHARACTERSTATE.STUNNED;
        agent.enabled = false;
        animator.applyRootMotion = false;
        agent.ResetPath();
        transform.position = new Vector3(transform.position.x, Terrain.activeTerrains[0].SampleHeight(transform.position) + 1f, transform.position.z);
    }
    /// <summary>
    /// Returns early on a repeat death. Otherwise it switches to TRANSITION before base.Die, so the
    /// state setter's DEFEATED branch runs only if base.Die sets it.
    /// </summary>
    public override void Die(HitEvent e)
    {
        if (state == CHARACTERSTATE.DEFEATED)
            return;

        agent.enabled = false;
        state = CHARACTERSTATE.TRANSITION;

        base.Die(e);
    }
    /// <summary>
    /// Checks run in order. First, hits while undamageable or with a damage type containing
    /// PARRYABLE are blocked with a shell effect drawn 0.3 units back along the knockback, plus a
    /// camera shake if the player struck. Second, the boss's own rings and shells are ignored.
    /// Third, a player hit on a parry frame makes it wiggle. Only then does the base handler run.
    /// </summary>
    public override bool ProcessHitEvent(HitEvent e)
    {
        if (!damageable || (e.damageType != null && e.damageType.ToString().Contains("PARRYABLE")))
        {
            Instantiate(shellVFX, e.contactPoint - e.knockbackDirection * 0.3f, Quaternion.identity, transform);
            PlayBlockEffect(e);

            if (e.source is Player)
            {
                CameraController.instance.AddCameraShake(1f);
            }

            return false;
        }

        Entity hitSource = e.source;
        if (hitSource != null && (hitSource is ProjectileEntity projectile && projectile.source == this || hitSource is Shell shell && shell.startingAggressor == this))
        {
            return false;
        }

        if (e.source is Player && (Player.instance.parriedThisFrame || !damageable))
        {
            Wiggle();
            return false;
        }

        return base.ProcessHitEvent(e);
    }
    #endregion
}
