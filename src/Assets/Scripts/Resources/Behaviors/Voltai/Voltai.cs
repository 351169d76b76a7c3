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
    public string hiddenMove, toasterRingLaunch, chinSlamPlugRemove, toasterShoot, yanksound;
    #endregion

    #region Config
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
    public override bool currentlySpearable => state == CHARACTERSTATE.STUNNED;
    #endregion

    #region Derived Properties
    [HideInInspector] public ProceduralLegController _legController;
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

    public override void Awake()
    {
        base.Awake();
        healthbarTransform.gameObject.SetActive(false);
    }

    public override void SetRelativeFocusCameraTarget() => relativeFocusCameraTarget = heart.position - Player.instance.transform.position;

    public override void UpdateEntity()
    {
        base.UpdateEntity();

        UpdateAggroTarget();

        foreach (var plug in plugConductors)
        {
            plug.LateUpdate();
        }
        entityCanvas.transform.SetPositionAndRotation(heart.transform.position, Quaternion.LookRotation(heart.transform.position - (Camera.main.transform.position), Vector3.up));
        entityCanvas.transform.localRotation = Quaternion.Euler(Vector3.zero);
        entityCanvas.transform.localRotation = Quaternion.Euler(0, entityCanvas.transform.localEulerAngles.y, 0);

        if ((playerPosition.position - transform.position).magnitude <= toasterLerpDisableRadius)
        {
            UpdateYPosition();
        }
    }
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

        StaticHitbox hitbox = boingBones.GetComponent<StaticHitbox>();
        hitbox.damage = 1f;
        hitbox.parryable = true;
        hitbox.knockback = 0;
        hitbox.isPersistentHitbox = true;
        hitbox.hitboxEnabled = true;

        DOTween.To(() => boingBones.transform.position, x => boingBones.transform.position = x, new Vector3(toasterSpot.position.x, Terrain.activeTerrains[0].SampleHeight(toasterSpot.position) + 10, toasterSpot.position.z), 2)
            .SetEase(Ease.OutSine)
            .OnComplete(() => DOTween.To(() => boingBones.transform.position, x => boingBones.transform.position = x, new Vector3(toasterSpot.position.x, Terrain.activeTerrains[0].SampleHeight(toasterSpot.position) + toasterSpotHeight, toasterSpot.position.z), 2)
                .SetEase(Ease.OutBack)
            );
    }

    public void Unplug()
    {
        StaticHitbox hitbox = boingBones.GetComponent<StaticHitbox>();
        hitbox.damage = 1f;
        hitbox.parryable = true;
        hitbox.knockback = 25;
        hitbox.knockbackDirectionOffset = transform.position - pluggedAppliance.plug.transform.position;
        hitbox.isPersistentHitbox = false;

        switch (pluggedAppliance.GetType().Name)
        {
            case "VoltaiMassager":
                hitbox.damage = 2;
                break;
            case "VoltaiHairDryer":
                hitbox.knockback += 7.5f;
                break;
        }

        StartCoroutine(pluggedAppliance.AttackRoutine(this));
        hitbox.hitboxEnabled = true;
    }

    public void SpawnShellsOnEmerge()
    {
        int spawnCount = UnityEngine.Random.Range((int) spawnShellAmount.x, (int) spawnShellAmount.y);
        float radius = UnityEngine.Random.Range(spawnShellRadius.x, spawnShellRadius.y);
        float velocity = UnityEngine.Random.Range(spawnShellVelocity.x, spawnShellVelocity.y);

        for (int i = 0; i < spawnCount; i++)
        {
            float newRadius = radius + UnityEngine.Random.Range(0f, 2f);
            float angle = (180 / spawnCount * i) + UnityEngine.Random.Range(-15f, 15f);
            var shell = Instantiate(UnityEngine.Random.Range(0f, 1f) <= 0.25f ? shellsThatCanSpawn[1] : shellsThatCanSpawn[0], spawnShellSpot.position, Quaternion.identity);
            shell.transform.position = new Vector3(shell.transform.position.x + UnityEngine.Random.Range(-1f, 1f), shell.transform.position.y + UnityEngine.Random.Range(-1f, 1f), shell.transform.position.z + UnityEngine.Random.Range(-1f, 1f));
            shell.state = GunkedEntity.CHARACTERSTATE.STUNNED;
            shell.TransitionToTransform();
            shell.cooldown = 30;
            float randomLaunchXOffset = UnityEngine.Random.Range(2f, 3.5f);
            float randomLaunchZOffset = UnityEngine.Random.Range(2f, 3.5f);
            Vector3 target = spawnShellSpot.transform.position + (Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(randomLaunchXOffset * newRadius, 0, randomLaunchZOffset * newRadius));
            Vector3 magnitude = TrajectoryHelper.FindVelocityFromVector(shell.transform.position, target, velocity, 40, new TrajectoryHelperConfig()
            {
                allowHoming = false,
                collisionRadius = 0.25f,
                ignoreTriggerModes = true,
                windEffect = true,
                ignoreCollision = true,
                health = 1,
                linecastWithLayerAfterSpawn = false,
                raycastWithLayerAfterSpawn = false,
                useGravity = 0.4f
            });

            shell.velocity = new Vector3(magnitude.x + UnityEngine.Random.Range(-0.75f, 0.75f), magnitude.y, magnitude.z + UnityEngine.Random.Range(-0.75f, 0.75f));
            SoundManager.instance.PlayRandomOneShotWithIndex(shootGoopSounds, 0.75f, 1.25f);
            shell.transform.localScale = Vector3.one;

            shell.GetComponent<Animator>().SetTrigger("happyShort");

            DOVirtual.DelayedCall(0.5f, () =>
            {
                SoundManager.instance.PlayRandomOneShotWithIndex(emergeBurstSounds, 0.75f, 1.25f);
                Collider[] colliders = Physics.OverlapSphere(shellExplosionPosition.position, spawnShellExplosionRadius);

                foreach (Collider collider in colliders)
                {
                    Entity entity = collider.GetComponent<Entity>();

                    if (entity == null || Shell.allShells.Contains(entity as Shell))
                    {
                        continue;
                    }

                    float mult = adjustEffectsBasedOnBane ? 1 + coldBaneMultiplier : 1;

                    entity.ChangeHP(1.5f * mult, DamageOptions.Cause.Combo, this, DamageOptions.Cause.None, new ChangeHPOptions(), new AttackOptions()
                    {
                        damageOptions = new DamageOptions()
                        {
                            damage = 1,
                            damageSource = this,
                            causeSource = this,
                            cause = DamageOptions.Cause.Attack,
                            effectFlags = EffectFlags.ignoreCurrentCombo,
                            parry = true,
                            intensityFlags = IntensityFlags.damageArmor,
                            magnitude = (entity.transform.position - shellExplosionPosition.position).normalized,
                        },
                        effects = new List<Effect>()
                        {
                            new Effect() { effectR = new RegionalEffect() { effectFlags = EffectFlags.negating | EffectFlags.nullifying, elementType = ElementType.COLD, intensity = 2.5f * mult, radius = 10, regionType = RegionType.CONE, regionOffset = Vector3.zero }, type = Effect.EffectType.REGIONAL },
                        }
                    });
                }
            });
        }

        DOVirtual.DelayedCall(2, () =>
        {
            foreach (Shell shell in Shell.allShells.ToArray())
            {
                shell.ChangeHP(-3.5f, DamageOptions.Cause.Moment, this);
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
        Instantiate(VoltaiManager.instance.deadGunkedPrefab, VoltaiManager.instance.gunkSummonSpot.position, Quaternion.identity);
    }

    public override bool canBeDamaged => damageable;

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

    public IEnumerator SetPosition(int newPosition)
    {
        if (currentPosition >= 0 && currentPosition <= 8)
        {
            positionIndications[currentPosition].DestroySelf();
        }
        currentPosition = newPosition;
        positionIndications[newPosition].DestroySelf();
        AudioManager.PlayOneShot(hiddenMove, transform.position);
        yield break;
    }

    public void Wiggle()
    {
        DOTween.Complete(arms);
        arms.DOShakeRotation(0.5f, new Vector3(0, 6, 0), 60, 90, false);
    }

    public override Vector3 vectorToAggroTarget => (playerMask.position - pivot.position);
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
                playerMask.position = player.transform.position;
                playerMask.RotateAround(playerPosition.position, Vector3.up, -GridUtils.FindAngle(transform.position, playerPosition.position, player.transform.position));
            }
            return base.withinAggroRadius;
        }
    }

    public void SpawnRing()
    {
        ringSpawnRotator.LookAt(Player.instance.transform.position, Vector3.up);
        var ringCache = Instantiate(ring, ringSpawnPosition.position, ringSpawnRotator.rotation).GetComponent<ProjectileEntity>();
        ringCache.maskedObject = LayerMask.NameToLayer("RPGTrigger");
        ringCache.source = this;
        ringCache.GetComponent<FollowedByCamera>().target = ringCache.transform;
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
        yield return ReactRoutine(pierced_yanked, yanksound, this);
    }
    public override void GetStunnedFromFishing()
    {
        state = CHARACTERSTATE.STUNNED;
        agent.enabled = false;
        animator.applyRootMotion = false;
        AStar.instance.RemoveBlockingVolume(pos);
        transform.position = new Vector3(transform.position.x, Terrain.activeTerrains[0].SampleHeight(transform.position) + 1f, transform.position.z);
    }
    public override void Die(HitEvent e)
    {
        if (state == CHARACTERSTATE.DEFEATED)
            return;

        agent.enabled = false;
        state = CHARACTERSTATE.TRANSITION;

        base.Die(e);
    }
    public override bool ProcessHitEvent(HitEvent e)
    {
        if (!damageable || (e.damageType != null && e.damageType.ToString().Contains("PARRYABLE")))
        {
            SummonParticle(shellVFX, e.point + e.normal * 0.3f, transform);
            (UIManager.instance as UIManagerCombat).ShowArrows();

            if (e.source is Player)
            {
                (UIManager.instance as UIManagerCombat).ShakeArrows();
            }

            return false;
        }

        Voltaiish voltaiish = e.source.GetComponent<Voltaiish>();
        if (voltaiish != null && (voltaiish.GetType().IsAssignableFrom(typeof(VoltaiAppliance)) || voltaiish is ProjectileEntity || voltaiish is Shell || voltaiish is MiniVoltai || voltaiish is VoltaiPlug))
        {
            return false;
        }

        if (e.source is Player && (e.actions.longAxe && e.actions.longAxe.action == Player.instance.actions.longAXE.pray || voltaiEventSystem.reactAction == Player.instance.actions.longAXE.parry || e.asweat != null && e.asweat.action == Player.instance.actions.longAXE.pray || !damageable))
        {
            voltaiEventSystem.DoReaction(e.point);
            return false;
        }

        return base.ProcessHitEvent(e);
    }
    #endregion
}
