using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using Rewired.ComponentControls;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class Firth : Crab
{
    public const string runningParam = "Running";
    public const string crabnessParam = "Crabness";
    public const string inputxParam = "InputX";
    public const string inputyParam = "InputY";

    public float runParameter;
    public float runnin;

    [BoxGroup("Firth")] public GameObject phaseChangeExplosion;
    [BoxGroup("Firth")] public AIState strafeState;
    [BoxGroup("Firth")] public AIState tauntState;
    [BoxGroup("Firth")] public GameObject trashWeapon;
    [BoxGroup("Firth")] public GameObject[] trashWeaponHitboxes;

    [BoxGroup("Firth Phase 2")] public bool isPhase2;
    [BoxGroup("Firth Phase 2")] public Transform tentacleLayerController;
    [BoxGroup("Firth Phase 2")] public ProjectileEntity waterTornado;
    [BoxGroup("Firth Phase 2")] public float waterTornadoSpeed;
    [BoxGroup("Firth Phase 2")] public float tornadoArenaRadius;
    [BoxGroup("Firth Phase 2")] public UrchinTossUrchin urchinTossPrefab;
    [BoxGroup("Firth Phase 2")] public Transform urchinSpawnTransform;

    [BoxGroup("PerfectWhorl")] public Shell perfectWhorl;
    [BoxGroup("Shell Spawning")] public Shell[] randomShells;
    [BoxGroup("Shell Spawning")] public Transform[] shellSpots;

    public static Firth phase2Instance;
    public float forwardVel;
    public Vector3 prevLookVector;
    public float crabness;
    [BoxGroup("Shell Spawning")] public int maxShellsToSpawn;
    [BoxGroup("Shell Spawning")] public float shellForce;
    public List<Shell> spawnedShells;
    public List<Shell> activeShells;
    [BoxGroup("Procedurals")] public float leanAmount;
    [BoxGroup("Procedurals")] public float attackingLeanAmount;
    [BoxGroup("Procedurals")] public bool proceduralTilt;
    [BoxGroup("Procedurals")] public Vector3 lerpedAcceleration;
    [BoxGroup("Procedurals")] public Vector3 acceleration;
    [BoxGroup("Procedurals")] public Transform fakePivotTransform;
    [BoxGroup("Procedurals")] public Transform pivotTransform;
    public bool fixedUpdatePassed;
    public float actualLeanAmount;
    public float tentacleWeight;

    public const string blockString = "Blocking";
    public const string blockFloatString = "BlockBlend";
    public const string nakedString = "Naked";
    public bool _blocking;
    [BoxGroup("Firth")] public float parryTime;
    [BoxGroup("Firth")] public Hurtbox blockingShieldBox;
    [BoxGroup("Firth")] public float knockback;
    [BoxGroup("Firth")] public float noShellSpeedMultiplier;
    [BoxGroup("Firth")] public float parryKnockback;
    [BoxGroup("Firth")] public float triggerDamage;
    [BoxGroup("Firth")] public float randomParryChance;
    [BoxGroup("Firth")] public float cantParryWindow;
    [BoxGroup("Firth")] public float parryDamage;
    [BoxGroup("Firth Adaptations")] public Transform offhandTransform;
    [BoxGroup("Firth Adaptations")] public StandEntity firthRoyalWave;
    public float cantParryWindowTimer;
    public float lastParriedPlayer;
    public float blockFloat;
    [BoxGroup("Firth")] public ShellSounds perfectWhorlSounds;
    [BoxGroup("Firth")] public Transform teleportPoint;

    public override bool currentlySpearable
    {
        get
        {
            bool currentlySpearable1 = base.currentlySpearable;
            bool result = blocking && currentlySpearable1;
            return result;
        }
    }
    public override void Awake()
    {
        base.Awake();
        phase2Instance = this;
        triggerDamage = 40f;
        (view as FirthView).blockClipCountTransform.parent.gameObject.SetActive(true);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        GlobalEvents.OnPlayerHit += CheckTaunt;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        GlobalEvents.OnPlayerHit -= CheckTaunt;
    }

    public void CheckTaunt()
    {
        if (activeAIState == tauntState)
            return;

        if (!withinAggroRadius)
            return;

        if (hasLineOfSight)
            TransitionStates(activeAIState, tauntState);

    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();

        if (dead)
            return;

        if (isPhase2)
        {
            actualLeanAmount = crabness * leanAmount;

            tentacleLayerController.GetChild(1).localScale = Vector3.one * (crabness);

            tentacleLayerController.position = Vector3.Lerp(transform.position, Player.GetPlayerChestPosition(), crabness);



            if (trashWeaponActive)
                trashWeaponAnimator.SetFloat("Crabness", Mathf.Sin(Time.time * 5f) / 2f + .5f);
        }
        else
        {
            actualLeanAmount = leanAmount;
        }
    }

    public bool trashWeaponActive
    {
        get
        {
            return trashWeapon.gameObject.activeSelf;
        }
    }

    public void SummonTrashWeapon()
    {
        trashWeapon.gameObject.SetActive(true);
    }

    public void SpawnShells()
    {
        float radius = GameplayMaster.instance.shellRespawnDistance / 2f;

        for (int i = 0; i < shellSpots.Length; i++)
        {
            if (Shell.allShells.Count < 15)
            {
                Shell tempShell = Instantiate(randomShells[UnityEngine.Random.Range(0, randomShells.Length)], GameplayUtility.RandomPointAroundCircleRadius(shellSpots[i].position, radius), Quaternion.identity);
                tempShell.groundReference = shellSpots[i].position;

                spawnedShells.Add(tempShell);
            }
        }
    }

    public void ExplodeShells()
    {
        spawnedShells.RemoveAll((item) => item == null || item.gameObject == null);

        int amountToKill = UnityEngine.Random.Range(2, activeShells.Count);

        List<Shell> copy = new List<Shell>(activeShells);

        for (int i = 0; i < amountToKill; i++)
        {
            Shell shell;
            if (copy.Count > 0)
            {
                shell = copy.ExtractRandomItem();
            }
            else
                break;

            if (shell.TryGetComponent(out IPoolable poolable))
            {
                poolable.DestroyMe();
            }

        }
    }

    public void DestroyTrashWeapon()
    {
        trashWeaponAnimator.CrossFadeInFixedTime("FirthSlam Shatter", .1f);
        if (Player.instance.directional == Directional.Backward)
        {
            HitEvent hitEvent = new(this, Player.instance, trashWeaponHurtbox) { damage = 150f };
            hitEvent.target.ProcessHitEvent(hitEvent);
        }
    }

    public override void PhysicsUpdate()
    {

        if (!Application.isPlaying)
            return;

        base.PhysicsUpdate();
        if (!fixedUpdatePassed)
        {
            fakePivotTransform.parent = null;
        }
        fixedUpdatePassed = true;
        if (isPhase2)
            pivotTransform.eulerAngles = new Vector3(lerpedAcceleration.x * -actualLeanAmount, pivotTransform.eulerAngles.y, lerpedAcceleration.z * -actualLeanAmount);
    }

    public override void UpdateEntityLate()
    {
        base.UpdateEntityLate();

        if (!Application.isPlaying)
            return;

        forwardVel = Vector3.Angle(transform.forward, velocity.normalized) / 90f * velocity.magnitude;

        acceleration = (prevLookVector - transform.forward);

        prevLookVector = transform.forward;

        lerpedAcceleration = Vector3.Lerp(lerpedAcceleration, acceleration, .1f);
        if (isPhase2)
        {
            animator.SetFloat(Firth.crabnessParam, crabness);
            tentacleWeight = Mathf.Lerp(0f, 1f, crabness);

            if(aggroTarget != null)
            {
                animator.SetLookAtPosition(Player.GetPlayerHeadPosition());
                animator.SetLookAtWeight(crabness);
            }
            else
            {
                animator.SetLookAtWeight(0f);
            }

            trashWeaponHurtbox.knockback = GetKnockback(trashWeaponHurtbox);
        }
        else
        {
            animator.SetLookAtWeight(0.0f);
        }
        animator.SetFloat(Firth.runningParam, runParameter);

        runParameter = Mathf.Lerp(runParameter, 0f, Time.deltaTime * 5f);
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);

        BossFightManager.instance.currentBossFight = null;

        disableThumbmap.SetActive(false);

        transform.parent = null;

        IEnumerator DeathWaitRoutine()
        {
            yield return new WaitForSeconds(3f);

            SummonManager.instance.KillAllActiveSummons();

            ActiveWeapon.instance.DestroyActiveTrawl();

            GameplayMaster.instance.StopKill();

            phase2Instance.Deactivate();

            DropPerfectWhorl(killEvent);
        }

        StartCoroutine(DeathWaitRoutine());
    }

    public void Deactivate()
    {
        CleanupStand();

        StandMaster.instance.DeactivateStand(this);


        activeAIState.DestroyMeAfterSeconds(0);
        Destroy(this);

        signPostHandler.enabled = false;

        foreach (var item in uiAnchorLinks)
        {
            Destroy(item.gameObject);
        }
    }

    public void Unarm()
    {
        trashWeapon.SetActive(false);
    }

    public void Unwear()
    {
        perfectWhorl.transform.parent = null;
        perfectWhorl.enabled = true;
    }

    public void KrilPicksUpWhorl()
    {
        animator.CrossFadeInFixedTime("PerfectWhorlDropped", .1f);

    }

    public void DropPerfectWhorl(HitEvent killEvent)
    {
        animator.CrossFadeInFixedTime("PerfectWhorlDropped", .1f);

        perfectWhorl.transform.parent = null;
        perfectWhorl.enabled = true;
        perfectWhorl.GetComponentInChildren<ShellView>().gameObject.SetActive(true);

        perfectWhorl.rb.linearVelocity = Vector3.zero;
        perfectWhorl.rb.AddExplosionForce(50f, killEvent.hurtbox.transform.position, 5f);
        AudioManager.PlayOneShot(perfectWhorlSounds.shellBreak, perfectWhorl.gameObject);
        perfectWhorl.DiscoverShell();

        Quest.GetQuest("FirthFirst").SetObjectiveCompleted(0);
    }

    public void PlayPleadingBanter()
    {
        string firthBanter = "I'm sorry Kril... forgive me..";
        BanterMaster.instance.RequestPresetBanter(firthBanter);
    }

    public override void UpdateGravityDead()
    {
        base.UpdateGravityDead();
    }

    public bool blocking
    {
        get
        {
            return _blocking;
        }
        set
        {
            _blocking = value;
            animator.SetBool("Blocking", _blocking);
            animator.SetFloat("BlockBlend", blockFloat);

            if (blocking)
                animator.CrossFadeInFixedTime("BlockStart", .1f);
            else
                animator.CrossFadeInFixedTime("BlockEnd", .1f);
        }
    }

    public virtual void TriggerMimic()
    {
        animator.CrossFadeInFixedTime("Triangle", 0.2f);

        animator.CrossFadeInFixedTime("BlockEnd", 0.2f);
    }

    public override void SetPhysicalCollidersActive(bool active)
    {
        base.SetPhysicalCollidersActive(active);
    }

    public override void TriggerAggro()
    {
        base.TriggerAggro();
    }

    public override void UpdateView()
    {
        base.UpdateView();

        if (blockFloat >= .5f)
            (view as FirthView).blockMR.material = (view as FirthView).parryMaterial;
        else
            (view as FirthView).blockMR.material = (view as FirthView).blockMaterial;
    }

    public void CancelBlock()
    {
        blocking = false;

        animator.SetFloat(blockFloatString, 0f);

    }
    public override void BreakAI()
    {
        base.BreakAI();

        if (blocking)
        {
            CancelBlock();
        }

        EnterShell();

        animator.CrossFadeInFixedTime("StaggerStart", .25f);

        activeAIState.enabled = false;

        EnterHitPause(.5f);

        SetPhysicalCollidersActive(false);
        SetViewPietyActive(false);

        (view as FirthView).firthView.SetActive(false);
        (view as FirthView).shellView.SetActive(true);

        (view as FirthView).blockClipCountTransform.GetChild(0).gameObject.SetActive(false);
        (view as FirthView).blockClipCountTransform.GetChild(1).gameObject.SetActive(false);
        (view as FirthView).blockClipCountTransform.GetChild(2).gameObject.SetActive(false);

    }

    public void EnterShell()
    {
        animator.Play("BlockEnter");

        GetShell();
    }
    public void ExitShell()
    {
        animator.Play("BlockExit");

        GetStand();
    }

    public virtual void UpdateBlocking()
    {

        animator.SetFloat(blockFloatString, blockFloat);

    }

    public bool parryActive
    {
        get
        {
            if (cantParryWindowTimer >= Time.time)
                return false;
            bool parryActive = blocking && Time.time <= lastBlockedAttackTime + parryTime;

            return parryActive;
        }
    }

    public bool cantParryWindowActive
    {
        get
        {
            return cantParryWindowTimer >= Time.time;
        }
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        if (e.target != this)
            return false;
        var baseResult = base.ProcessHitEvent(e);
        if (dead)
            return false;

        HitEventWithMagnitude hem = e as HitEventWithMagnitude;

        if (hem != null)
            lastMagnitudeAgainstUs = hem.magnitude;

        if (e.hurtbox == spearableSlapCollider)
        {

            if (Player.instance.focusTarget == this)
            {
                DestroyTrashWeapon();
                BreakAI();

                TriggerAggro();
            }
            else
            {
                TransitionStates(activeAIState, chaseState);
            }

            return true;
        }


        if(blocking)
        {


            if(parryActive && cantParryWindowActive == false)
            {
                Parry(e);
            }
            else
            {
                BlockHit(e);
            }

            return true;
            
        }


        return baseResult;

    }


    public ProjectileEntity newTornado;
    [BoxGroup("Firth Teleport")] public float teleportYield;
    [BoxGroup("Firth Teleport")] public float invisibleYield;
    [BoxGroup("Firth Teleport")] public Material teleportMaterial;
    [BoxGroup("Firth Teleport")] public Vector2 chanceToTeleportAway;
    [BoxGroup("Firth Teleport")] public float distanceBehindPlayer;
    [BoxGroup("Firth Teleport")] public ParticleSystem teleportSparks;
    [BoxGroup("Firth Teleport")] public ParticleSystem teleportStar;
    public UrchinTossUrchin urchin;
    [BoxGroup("Firth")] public Animator trashWeaponAnimator;
    [BoxGroup("Firth")] public StaticHitbox trashWeaponHurtbox;
    [BoxGroup("Firth")] public Hurtbox spearableSlapCollider;
    [BoxGroup("Firth")] public StaticHitbox bodyCollider;
    [BoxGroup("Firth")] public GameObject disableThumbmap;
    [BoxGroup("Firth")] public CompassTarget signPostHandler;
    [BoxGroup("Firth")] public List<Transform> uiAnchorLinks;
    [BoxGroup("Firth Phase 2")] public AIState splinterAttackState;
    [BoxGroup("Firth Phase 2")] public AIState spinState;
    [BoxGroup("Firth Phase 2")] public ProjectileEntity bubbleBulletPrefab;
    [BoxGroup("Firth Teleport")] public AIState teleportOutOfTornado;
    [BoxGroup("Firth Teleport")] public AIState teleportBehindPlayer2;
    [BoxGroup("Firth Teleport")] public int tornadoParriesToTeleport;
    public int currentTornadoIteration;
    public int numberTimesTeleportDone;
    public float lastBlockedAttackTime;
    public float lastMagnitudeAgainstUs;
    public float setInvisibleTimer;

    public float GetKnockback(StaticHitbox hitbox)
    {
        return knockback * knockbackMultiplier;
    }

    public void BlockHit(HitEvent e)
    {
        lastBlockedAttackTime = Time.time;
        e.blocked = true;
        PlayBlockEffect(e);
        if (e.source != null)
            e.source.TakeSelfKnockback(this, knockback);
    }

    public void TriggerRegularParry(HitEvent e)
    {
        PlayBlockEffect(e);
        lastParriedPlayer = Time.time;
        cantParryWindowTimer = Time.time + cantParryWindow;
        if (e.source != null)
        {
            e.source.GetParried(e);
            e.source.TakeSelfKnockback(this, parryKnockback);
        }
    }

    public void SetViewPietyActive(bool active)
    {
        (view as FirthView).pietyView.SetActive(active);
    }

    public void GetShell()
    {
        (view as FirthView).firthView.SetActive(false);
        (view as FirthView).shellView.SetActive(true);
    }

    public void GetStand()
    {
        (view as FirthView).shellView.SetActive(false);
        (view as FirthView).firthView.SetActive(true);
    }

    public void CleanupStand()
    {
        if (firthRoyalWave != null)
            Destroy(firthRoyalWave.gameObject);
    }

    public void HandleWave(StandEntity stand)
    {
        firthRoyalWave = stand;
        stand.Launch(this, aggroTarget.transform.position - stand.transform.position);
    }

    public float GetChanceToTeleportAway()
    {
        float currentTornadoDist = Vector3.Distance(Player.GetPlayerChestPosition(), (newTornado != null ? newTornado : waterTornado).transform.position);
        float input = currentTornadoDist.Remap(10f, 15f, 0f, 1f);
        float chance = Mathf.Lerp(chanceToTeleportAway.x, chanceToTeleportAway.y, input);

        DebugDisplay.DisplayText("ChanceToTeleportOutOfTornado", chance.ToString(), Color.white);
        return chance;
    }

    public void Parry(HitEvent e)
    {
        if (e.hurtbox == Player.instance.bodyCollider)
        {
            EventLog log = Quest.GetQuest("FirthFought").log;
            if (log.IsLoggedItemStatModified(Player.instance.healthStat))
            {
                (log.GetLoggedItemOfStat(Player.instance.healthStat) as StatModifierLogEvent).statModifier.modifier += parryDamage;
            }
            else
            {
                log.lineEvents.Add(new StatModifierLogEvent(Player.instance.healthStat, parryDamage, this));
            }
        }

        if (currentTornadoIteration == tornadoParriesToTeleport)
        {
            float input = UnityEngine.Random.value;
            float check = GetChanceToTeleportAway();
            if (input <= check)
            {
                currentTornadoIteration = 0;

                if (numberTimesTeleportDone == 0)
                {
                    TransitionStates(activeAIState, teleportOutOfTornado);
                }
                else
                {
                    TriggerRegularParry(e);
                    TransitionStates(activeAIState, teleportBehindPlayer2);
                }

            }
            else
            {
                currentTornadoIteration++;
                TriggerRegularParry(e); 
            }
        }
        else
        {
            currentTornadoIteration++;
            TriggerRegularParry(e);
        }
    }

    public override void PlayBlockEffect(HitEvent e)
    {
        if (parryActive)
            FeedbackMaster.instance.GenericFeedback("CrabParry", e);
        else
            FeedbackMaster.instance.GenericFeedback("CrabBlock", e);
    }

    public void RoyalWave()
    {
        GameObject waveGameObject = Instantiate(offhandTransform.GetComponentInChildren<AbilityMeter>().pressureWavePrefab, offhandTransform.position, Quaternion.identity).gameObject;
        StandEntity stand = waveGameObject.GetComponent<StandEntity>();
        StandMaster.instance.DeactivateStand(this);
        stand.SetParameters(offhandTransform.GetComponentInChildren<AbilityMeter>().pressureWavePrefab.defaultSpeed * 2f, false);
        stand.SetLeadEntity(this);
        stand.lead = this;
        stand.wave.gameObject.EnsureComponent(out ParticleScaler scaler);
        HandleWave(stand);
        stand.transform.localScale = (Vector3.one * 2f);
        stand.blipEffect = true;
        stand.hasFriction = true;
    }

    public void LaunchBubbleBullet()
    {
        Vector3 offset = aggroTarget.transform.position - transform.forward * visuals.localScale.x * 8;
        ProjectileEntity bullet = ProjectileEntity.Create(bubbleBulletPrefab, (offset - bubbleBulletPrefab.transform.forward * 2f), bubbleBulletPrefab.transform.rotation);
        bullet.SetInvisible();
        bullet.enabled = false;
        IEnumerator BulletDelayRoutine()
        {
            FeedbackMaster.instance.GenericFeedbackEffect("SpearFireThumbnail", bullet.transform);
            yield return new WaitForSeconds(.05f);
            bullet.transform.localScale = Vector3.one * visuals.localScale.x;
            ParticleScaler scaler = bullet.gameObject.EnsureComponent<ParticleScaler>();
            scaler.AutoRefresh();
            bullet.enabled = true;
            bullet.SetVisible(true);
            bullet.Launch(this, bullet.transform.forward);
        }
        StartCoroutine(BulletDelayRoutine());
    }

    public void SummonWaterTornado()
    {
        IEnumerator DelayRoutine()
        {
            var projectileObject = Instantiate(waterTornado.gameObject, blockingShieldBox.transform.position, Quaternion.identity);
            newTornado = projectileObject.GetComponent<ProjectileEntity>();
            newTornado.hitbox.isPersistentHitbox = true;
            newTornado.hitbox.poiseDamageOverride = -2000f;
            newTornado.transform.parent = blockingShieldBox.transform;

            Debug.LogError("SPAWNED NEW TORNADO" + newTornado.gameObject.name + " EnTITY: " + newTornado.gameObject.GetInstanceID(), this);

            float shrinkRate = 1f / 2f;
            float expand2 = 1f / 1.5f;
            float expand3 = 1f / 1.5f;

            yield return new WaitUntil(() => activeAIState == splinterAttackState);
            newTornado.transform.localScale = Vector3.one * shrinkRate;

            yield return new WaitUntil(() => blockingShieldBox.hitEvents.Count > 0);

            newTornado.transform.localScale = Vector3.one * expand2;

            yield return new WaitUntil(() => blockingShieldBox.hitEvents.Count > 0);

            newTornado.transform.localScale = Vector3.one * expand3;
        }
        StartCoroutine(DelayRoutine());
    }

    public void LaunchWaterTornado()
    {
        IEnumerator TornadoFlyRoutine()
        {
            SummonWaterTornado();
            yield return null;
            newTornado.transform.parent = FirthArena.instance.firthArenaCenter;
            newTornado.SetCollidersActive(false);
            float posY = FirthArena.instance.firthArenaCenter.position.y + 2f;
            newTornado.transform.position = new Vector3(newTornado.transform.position.x, posY, newTornado.transform.position.z);
            newTornado.transform.eulerAngles = new Vector3(0f, blockingShieldBox.transform.rotation.eulerAngles.y, 0f);
            CutsceneMaster.instance.SlowMoOut(3f);
            StartCoroutine(WaterTornadoRoutine(newTornado));
        }
        StartCoroutine(TornadoFlyRoutine());
    }

    public Transform tornadoArena
    {
        get
        {
            return FirthArena.instance.transform;
        }
    }

    public void OnDrawGizmos()
    {
#if UNITY_EDITOR
        UnityEditor.Handles.DrawWireDisc(GetEntityState(spinState) && pivotTransform.childCount > 0 ? pivotTransform.GetChild(0).position : transform.position, Vector3.up, GetEntityState(spinState) && blockingShieldBox != null ? blockingShieldBox.transform.localScale.x : pickupTriggerRadius);
        UnityEditor.Handles.DrawWireDisc(FirthArena.instance.firthArenaCenter.position, Vector3.up, tornadoArenaRadius);
#endif
    }

    public IEnumerator WaterTornadoRoutine(ProjectileEntity tornado)
    {


        float currentTimer = 0f;
        float randStart = UnityEngine.Random.Range(-tornadoArenaRadius, 0);
        float randEnd = UnityEngine.Random.Range(tornadoArenaRadius, 0);
        Vector3 currentEnd = new Vector3(tornado.transform.localPosition.x, tornado.transform.localPosition.y, randEnd);
        Vector3 turned = new Vector3(tornado.transform.localPosition.x, tornado.transform.localPosition.y, randStart);
        bool straff = false;

        while (tornado.transform.localPosition.z <= randEnd)
        {
            currentTimer += .1f;

            if (currentTimer >= 1)
            {
                straff = true;

                currentEnd = new Vector3(tornado.transform.localPosition.x + UnityEngine.Random.Range(-15f, 15f), tornado.transform.localPosition.y, randEnd);
                turned = new Vector3(tornado.transform.localPosition.x + UnityEngine.Random.Range(-15f, 15f), tornado.transform.localPosition.y, randStart);
                break;
            }
            tornado.transform.localPosition = Vector3.Lerp(tornado.transform.localPosition, new Vector3(tornado.transform.localPosition.x, tornado.transform.localPosition.y, tornado.transform.localPosition.z + (this.waterTornadoSpeed + (this.velocity.magnitude * 2f)) * Time.deltaTime), .5f);

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(UnityEngine.Random.@value * 1f);

        if (straff)
        {
            if (tornado.gameObject.EnsureComponent(out StandEntity stand))
                stand.DestroyMe();
            if (tornado.gameObject.EnsureComponent(out ParticleScaler scale))
                scale.DestroyMe();

            IEnumerator StraffRoutine()
            {
                FeedbackMaster.instance.GenericFeedbackEffect("SpearFireThumbnail", tornado.transform);

                yield return new WaitForSeconds(1f);

                NavMeshSpearableCollider navSPcoll;
                bool navExist = NavMeshSpearableCollider.TryGetMainPlayerNavCollider(out navSPcoll);
                IEnumerator DelayRoutine()
                {
                    if (navExist)
                        navSPcoll.SetCollidersActive(false);
                    yield return new WaitForSeconds(1f);

                    if (navExist)
                        navSPcoll.SetCollidersActive(true);

                    tornado.enabled = true;
                    tornado.SetCollidersActive(true);
                    tornado.transform.parent = null;
                    ParticleScaler scale;
                    if (tornado.gameObject.EnsureComponent(out scale))
                    {
                        scale.RefreshScale();
                        scale.updateCondition = ParticleScaler.UpdateCondition.CONSTANT;
                    }
                    IEnumerator Wait2Routine()
                    {
                        yield return new WaitForSeconds(1.5f);

                        IEnumerator TornadoGlideRoutine()
                        {
                            tornado.transform.position = new Vector3(tornado.transform.position.x, tornado.transform.position.y - 10f, tornado.transform.position.z);
                            while (true)
                            {
                                tornado.transform.localPosition = Vector3.Lerp(tornado.transform.localPosition, new Vector3(tornado.transform.localPosition.x, tornado.transform.localPosition.y - 15, tornado.transform.localPosition.z), .05f);
                                if (tornado.transform.localPosition.y <= 10)
                                {
                                    StandEntity stand;
                                    if (tornado.gameObject.EnsureComponent(out stand))
                                        stand.DestroyMe();
                                    SavedAbility abilitySave;
                                    if (tornado.gameObject.EnsureComponent(out abilitySave))
                                        abilitySave.DestroyMe();
                                    ParticleScaler scale;
                                    tornado.gameObject.EnsureComponent(out scale);
                                    LensDistortion ld;

                                    tornado.SetCollidersActive(false);
                                    if (CameraMaster.instance.postProcessingVolume.profile.TryGetSettings(out ld))
                                        ld.amount.value = 0f;
                                    StandMaster.instance.allActiveStandEntities.Remove(tornado as StandEntity);

                                    yield break;
                                }
                                yield return new WaitForFixedUpdate();
                            }
                        }

                        IEnumerator TornadoSpinRoutine()
                        {
                            while (tornado.gameObject.activeInHierarchy)
                            {
                                tornado.transform.eulerAngles = new Vector3(0, tornado.transform.eulerAngles.y - 5f, 0);

                                yield return new WaitForFixedUpdate();
                            }
                        }
                        StartCoroutine(TornadoSpinRoutine());
                        StartCoroutine(TornadoGlideRoutine());
                    }

                    StartCoroutine(Wait2Routine());
                }
                StartCoroutine(DelayRoutine());
                IEnumerator Wait3Routine()
                {
                    yield return new WaitForSeconds(1.5f);

                    tornado.transform.localScale = Vector3.one * 5.5f;
                }
                StartCoroutine(Wait3Routine());

            }

            StartCoroutine(StraffRoutine());
        }
    }

    public void TeleportBehindPlayer()
    {
        HitEvent e = new(Player.instance, this, bodyCollider);
        Teleport(Player.instance.targetTransform.position - Vector3.up * (controller.height / 2) + Vector3.up * 2.5f - Player.instance.targetTransform.forward * distanceBehindPlayer);
        animator.CrossFadeInFixedTime("TeleportExit", 0f);
        FeedbackMaster.instance.GenericFeedback("CrabTeleportExit", e);
        StartCoroutine(TeleportRoutine(Player.instance.targetTransform.position - Vector3.up * (controller.height / 2) + Vector3.up * 2.5f - Player.instance.targetTransform.forward * distanceBehindPlayer));
    }

    public void TeleportInfrontOfPlayer(float distance = 10f)
    {
        HitEvent e = new(Player.instance, this, bodyCollider);
        Teleport(Player.instance.targetTransform.position - Vector3.up * (controller.height / 2) + Vector3.up * 2.5f + Player.instance.targetTransform.forward * distance);
        animator.CrossFadeInFixedTime("TeleportExit", 0f);
        FeedbackMaster.instance.GenericFeedback("CrabTeleportExit", e);
        StartCoroutine(TeleportRoutine(Player.instance.targetTransform.position - Vector3.up * (controller.height / 2) + Vector3.up * 2.5f + Player.instance.targetTransform.forward * distance));
    }

    public void TeleportAwayFromPlayer()
    {
        HitEvent e = new(Player.instance, this, bodyCollider);
        Vector3 direction = transform.position - Player.GetPlayerChestPosition();
        Vector3 position = Player.GetPlayerChestPosition() + direction.normalized * UnityEngine.Random.Range(16f, 20f);

        position = new Vector3(position.x, Player.instance.transform.position.y + 2.5f, position.z);

        Teleport(position);

        animator.CrossFadeInFixedTime("TeleportExit", 0f);
        FeedbackMaster.instance.GenericFeedback("CrabTeleportExit", e);
        IEnumerator TeleportRoutine()
        {
            float currentTimer = 0f;
            while (true)
            {
                transform.position = Vector3.Lerp(transform.position, position, teleportYield);
                currentTimer += Time.deltaTime;
                if (currentTimer >= invisibleYield)
                {
                    break;
                }
                yield return new WaitForFixedUpdate();
            }
        }
        StartCoroutine(TeleportRoutine());
    }

    public void Teleport(Vector3 pos)
    {
        numberTimesTeleportDone++;
        IEnumerator TeleportPreloadRoutine()
        {
            yield return new WaitForEndOfFrame();
            Debug.LogError("TELEPORT PRELOAD START");
            animator.CrossFadeInFixedTime("TeleportStart", .2f);
            yield return new WaitForSeconds(.5f);

            AntDaProjectile antDaProjectile = urchin as AntDaProjectile;
            if (antDaProjectile)
            {
                antDaProjectile.CrossfadeTeleport();
            }
            HitEvent e = new(Player.instance, this, bodyCollider);
            FeedbackMaster.instance.GenericFeedback("CrabTeleportStart", e);
            yield return new WaitForSeconds(.5f);
            var main = teleportSparks.main;
            main.simulationSpeed = 5f;
            main.startSpeed = 40f;
            Color c = teleportSparks.main.startColor.colorMax;
            c.a = 0f;
            main.startColor = c;

            var main2 = teleportStar.main;
            var col = main2.startColor;
            col.colorMax = new Color(1, 1, 1, 0);

            float endTime = Time.time + .15f;

            Color tempColor = new(1, 1, 1, 1);

            Material[] crabMaterials = new Material[visuals.GetComponentsInChildren<MeshRenderer>().Length];

            for (int i = 0; i < visuals.GetComponentsInChildren<MeshRenderer>().Length; i++)
            {
                MeshRenderer renderer = visuals.GetComponentsInChildren<MeshRenderer>()[i];
                crabMaterials[i] = renderer.material;
                MainTextureZoom scroll = renderer.gameObject.EnsureComponent<MainTextureZoom>();

                scroll.overTimeX = false;
                scroll.overTimeY = false;
                scroll.scrollZoomY = false;
                scroll.scrollZoomX = false;
                scroll.multiplier = 1000f;
                scroll.zoomEnabled = true;

                scroll.ResetZoom();
                scroll.renderer = renderer;
            }
            while (Time.time <= endTime)
            {
                Player.instance.SetLockOnActive(false, false);

                foreach (MeshRenderer renderer in visuals.GetComponentsInChildren<MeshRenderer>())
                {
                    tempColor.a -= 0.1f;

                    if (teleportMaterial)
                    {
                        renderer.material = teleportMaterial;
                        teleportMaterial.SetTextureOffset("_MainTex", Vector2.Lerp(new Vector2(.1f / 1.5f, 1.5f), Vector2.zero, tempColor.a));
                        teleportMaterial.SetTextureOffset("_EmissionMap", Vector2.Lerp(Vector2.zero, new Vector2(.1f / 1.5f, 1.5f), tempColor.a));
                    }
                }
                yield return new WaitForFixedUpdate();
            }
            foreach (MeshRenderer renderer in visuals.GetComponentsInChildren<MeshRenderer>())
            {
                renderer.material = crabMaterials[Array.IndexOf(visuals.GetComponentsInChildren<MeshRenderer>(), renderer)];
                renderer.gameObject.GetComponent<MainTextureZoom>().DestroyMe();
            }

            SetInvisible();
            teleportSparks.Stop();
            teleportStar.Stop();
            yield return new WaitForSeconds(invisibleYield);

            c.a = 255f;
            main.startColor = c;
            col.colorMax = new Color(1, 1, 1, 0);

            teleportSparks.Stop();
            teleportSparks.Play();

            teleportStar.Play();
            yield return new WaitForSeconds(.1f);
            transform.position = pos;
            SetVisible(true);
            SetPhysicalCollidersActive(true);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(.3f);
            yield return new WaitUntil(() => aggroTarget != null);
            transform.LookAt(aggroTarget.transform.position);
            HitEvent e2 = new(Player.instance, this, bodyCollider);

            Color tempColor3 = new(1, 1, 1, 0);

            for (int i = 0; i < 255; i++)
            {
                tempColor3.a += .01f;

                foreach (MeshRenderer renderer in visuals.GetComponentsInChildren<MeshRenderer>())
                {
                    if (teleportMaterial)
                    {
                        renderer.material = teleportMaterial;
                        teleportMaterial.SetTextureOffset("_MainTex", Vector2.Lerp(Vector2.zero, new Vector2(.1f / 1.5f, 1.5f), tempColor3.a));
                    }

                }
                yield return new WaitForFixedUpdate();
            }
            foreach (MeshRenderer renderer in visuals.GetComponentsInChildren<MeshRenderer>())
            {
                renderer.material = crabMaterials[Array.IndexOf(visuals.GetComponentsInChildren<MeshRenderer>(), renderer)];
                renderer.gameObject.GetComponent<MainTextureZoom>().DestroyMe();
            }

            animator.CrossFadeInFixedTime("TeleportEnd", .05f);
            FeedbackMaster.instance.GenericFeedback("CrabTeleportEnd", e2);
        }

        StartCoroutine(TeleportPreloadRoutine());
    }

    public IEnumerator TeleportRoutine(Vector3 endPos)
    {
        setInvisibleTimer = Time.time;

        float currentTimer = 0f;
        while (true)
        {
            transform.position = Vector3.Lerp(transform.position, endPos, teleportYield);
            currentTimer += Time.deltaTime;
            if (currentTimer >= invisibleYield)
            {
                SetVisible(true);
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    public void SpawnUrchinToss()
    {
        if (urchinSpawnTransform.childCount > 0)
        {
            urchin = urchinSpawnTransform.GetChild(0).GetComponentInChildren<UrchinTossUrchin>();
        }
        else
        {
            FeedbackMaster.instance.GenericFeedback("UrchinEject", new HitEvent(urchinSpawnTransform.GetComponentInChildren<SavedWeaponPickup>().spawnedWeapon.GetComponent<Entity>(), this, null));
            urchin = Instantiate(urchinTossPrefab, urchinSpawnTransform.position, urchinSpawnTransform.rotation);
            urchin.transform.parent = urchinSpawnTransform;
        }
    }

    public void LaunchUrchinToss()
    {
        urchin.transform.parent = null;
        urchin.SetCollidersActive(true);
        urchin.ResetCollisions();
        urchin.minVelocity = 5;
        urchin.ResetToOriginal();
    }

}
