/*
 * Runs one enemy creature on top of Character. It tracks aggro and line of sight, steers a
 * NavMeshAgent, rotates its view, takes and regains poise, and runs the death, drop and
 * umami-crystal sequences. Each instance joins the static allEnemies list in Awake, unless told
 * not to, and joins activeEnemies while enabled; it leaves them on disable and destroy. While
 * alive, UpdateEntity runs poise regen, facing and boss combat music each frame. In Normal or Coop
 * state, UpdateMovement runs navigation, target upkeep and the vision raycasts, and UpdateView
 * fills the cached position that aggroTargetPosition returns. Aggro() only schedules the aggro
 * setter after an alert delay, and Die(HitEvent) does its work once per enemy.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using SceneManagement;
using NaughtyAttributes;
using static SpearTech;
using PelbeLia.Enemies;
using Random = UnityEngine.Random;

public partial class Enemy : Character, IFocusTarget, GameManager.ICullable
{
    /// <summary>
    /// Changes the team, the rotation speed, navigation and target selection. Assigning a non-null
    /// newTarget clears it.
    /// </summary>
    public bool isAlly = false;
    public bool hasTargetOverride = false;
    /// <summary>
    /// Backing store for newTarget. It is read only once hasTargetOverride has been set.
    /// </summary>
    public Character _newTarget;

    /// <summary>
    /// Assigning null stores null but leaves both flags as they are. So after someChar has been
    /// assigned, a later null makes the getter return null rather than the player.
    /// </summary>
    public Character newTarget {
        set 
        { 
            _newTarget = value;
            if (value != null)
            {
                isAlly = false;
                hasTargetOverride = true;
            }
        }
        // With no override set, both remaining branches return Player.instance, so the getter is
        // never null while a player exists.
        get
        {
            if (hasTargetOverride)
                return _newTarget;
            else if (isAlly)
                return Player.instance;
            else
                return Player.instance;
        }
    }
    
    /// <summary>
    /// Most members read stats without a null check, so an enemy without stats fails on its first
    /// update that needs them.
    /// </summary>
    [Required]
    public EnemyStats stats;
    /// <summary>
    /// Filled in Awake and emptied in OnDestroy. The hook-release overlap test in UpdateMovement
    /// uses it to tell enemy colliders from other colliders.
    /// </summary>
    public static List<Enemy> allEnemies = new List<Enemy>();
    /// <summary>
    /// Membership follows OnEnable and OnDisable. The Contains check keeps a re-enabled enemy from
    /// being listed twice.
    /// </summary>
    public static List<Enemy> activeEnemies = new List<Enemy>();
    public const int LAYER = 9;
    public override SPEARHITTYPE spearableType => SPEARHITTYPE.Normal;
    public override bool currentlySpearable => CurrentlySpearable();
    public override bool isEnemy => true;
    public SaveStateKillableEntity saveState;
    /// <summary>
    /// Entering Normal clears defusedTimer, so each return to Normal starts that timer from zero.
    /// </summary>
    public override CHARACTERSTATE state
    {
        get { return _state; }
        set
        {
            _state = value;

            if (value == CHARACTERSTATE.Normal)
            {
                defusedTimer = 0;
            }
        }
    }

    public override bool prioritizeGroundRaycast => true;

    public float extraFocusZoom => 0;

    /// <summary>
    /// Offset of the focus point from the root, or zero when _hasFocusTransform is false.
    /// </summary>
    public Vector3 focusAimTransformOffset => _hasFocusTransform ? focusTransform.position - transform.position : Vector3.zero;

    public virtual float moveForce => 200;

    /// <summary>
    /// This is a per-second rate that UpdateFacing multiplies by deltaTime. Allies take the
    /// player's look smoothing; others use 4800.
    /// </summary>
    public float rotateSpeed { get { return isAlly ? Player.instance.currentLookSmoothRate : 4800f; } }

    public virtual float aggroRadius { get; set; } = 20f;

    public float minChaseDistance => 10f;

    public override bool alwaysShowSpearTarget => false;
        
    public float defaultLedgeAvoidanceHeight => 1.25f;

    public float defaultLedgeAvoidanceDistance => 12f;

    public override Vector2 maxSpearAngle => new Vector2(85, 89);

    public override bool showInteractFields => base.showInteractFields && ignoreLineOfSight;

    public float currentPoise;
    public float maxPoise;

    [BoxGroup("Movement")]
    public bool canSwim = false;
    [BoxGroup("Movement")]
    public bool alwaysKinematic;
    
    [HideInInspector]
    public bool preventVisualAggro;
    
    [BoxGroup("Drops on Death")]
    public DropData[] dropData;

    [HideInInspector]
    public bool lookLocked;

    [ReadOnly]
    public bool preventAggro = false;

    /// <summary>
    /// Returns true when no GameManager instance exists, so scenes without one treat every enemy as
    /// in range. The distance check is strict, so exactly aggroRadius is outside.
    /// </summary>
    public virtual bool withinAggroRadius
    {
        get
        {
            return GameManager.instance ? Vector3.Distance(transform.position, Player.instance.transform.position) < aggroRadius : true;
        }
    }

    [ReadOnly]
    [BoxGroup("Movement")]
    public float timeFacedCliff = 0;

    [HideInInspector]
    public float currentLedgeAvoidanceHeight;
    /// <summary>
    /// Backing field for currentLedgeAvoidanceDistance. ResetLedgeAvoidance restores it to
    /// defaultLedgeAvoidanceDistance.
    /// </summary>
    public float _ledgeAvoidanceDistance;

    public float currentLedgeAvoidanceDistance
    {
        get { return _ledgeAvoidanceDistance; }
        set { _ledgeAvoidanceDistance = value; }
    }

    [ReadOnly]
    [BoxGroup("Movement")]
    public float chaseSpeedMultiplier = 1;

    [ReadOnly]
    [BoxGroup("Movement")]
    public float aimSpeedMultiplier = 1;

    /// <summary>
    /// GetFocusPos uses focusTransform only when this flag is set and the transform is non-null.
    /// </summary>
    public bool _hasFocusTransform;
    [BoxGroup("References")]
    public Transform focusTransform;

    [BoxGroup("References")]
    public Transform healthbarTransform;

    public override int entityColliderLayer { get { return GameManager.LayerMask_InteractableEnemy; } }
    public override int entityIntangibleColliderLayer { get { return GameManager.LayerNumber_EnemiesIntangible; } }

    [BoxGroup("Drops On Death")]
    [Label("Accessories to Drop")]
    [InfoBox("NO INSTANTIATING", EInfoBoxType.Normal)]
    public GameObject[] dropOnDeath;

    [BoxGroup("Drops On Death")]
    [Label("Drop Accessories When Knocked Prone")]
    public bool dropHatWhenDowned = false;

    [BoxGroup("Drops On Death")]
    [InfoBox("Puts Items directly in your inventory. These should be prefabs", EInfoBoxType.Normal)]
    public Item[] acquireOnDeath;

    [BoxGroup("Drops On Death")]
    public GameObject[] hideOnDeath;
    [BoxGroup("etc")]
    [Label("Is Umami Ghost")]
    [SerializeField]
    public bool p_isUmamiGhost;
    [ShowIf("isUmamiGhost")]
    [BoxGroup("etc")]
    [ReadOnly]
    [SerializeField] public List<Material> oldMaterials = new List<Material>();
    public override bool isUmamiGhost { get { return p_isUmamiGhost; } }

    public bool overrideUmamiDrop = false;
    [EnableIf("overrideUmamiDrop")]
    public int overrideUmamiValue = 1; 

    /// <summary>
    /// overrideUmamiValue replaces the stats value only while overrideUmamiDrop is set.
    /// </summary>
    public int umamiDrops { get { return overrideUmamiDrop ? overrideUmamiValue :stats.umamiDrops; } }

    public bool skipUmamiEmission;

    public Vector2 clips { get { return stats.clipDrops; } }

    public override bool requireFishingGame { get { return stats.requireFishingGame; } }

    /// <summary>
    /// The stats distance is negated. UpdateLanding compares fall heights against the result, so
    /// with a stats value of 20 the threshold is -20.
    /// </summary>
    public virtual float fallDeathDistance => -stats.behavior.fallDeathDistance;
    public bool _hasTriedEnemyViewGet;
    public bool _hasEnemyView;
    public EnemyView _enemyView;
    public const string DEFAULT_IMPACT_SOUND = "Enemy_Impact_Default";

    /// <summary>
    /// Only the first call does the component lookup. The flag is set after it even if nothing was
    /// found, so an EnemyView added later is never picked up.
    /// </summary>
    public void TryViewGet()
    {
        if (!_hasTriedEnemyViewGet)
        {
            _hasEnemyView = TryGetComponent(out _enemyView);
        }

        _hasTriedEnemyViewGet = true;
    }

    /// <summary>
    /// Same lazy lookup as TryViewGet. Returns null when the object has no EnemyView.
    /// </summary>
    public EnemyView view 
    {
        get
        {
            if (!_hasTriedEnemyViewGet)
            {
                _hasEnemyView = TryGetComponent(out _enemyView);
            }

            _hasTriedEnemyViewGet = true;
            return _enemyView;
        }
    }

    /// <summary>
    /// Shares the cached lookup with view, so whichever is read first decides both.
    /// </summary>
    public bool hasView
    {
        get
        {
            if (!_hasTriedEnemyViewGet)
            {
                _hasEnemyView = TryGetComponent(out _enemyView);
            }

            _hasTriedEnemyViewGet = true;
            return _hasEnemyView;
        }
    }

    /// <summary>
    /// The starting AI state is entered only when no state is active yet, so a state set earlier is
    /// kept.
    /// </summary>
    public override void Start()
    {
        base.Start();
        if (p_startingState != null && _currentAIState == null)
            TransitionStates(null, p_startingState);
    }

    /// <summary>
    /// Empty in this class, so calling it on a plain Enemy does nothing.
    /// </summary>
    public virtual void SpawnEnemyHealthBar()
    {
    }

    /// <summary>
    /// Fills poise to the stats maximum. Without this call, maxPoise and currentPoise stay at their
    /// defaults.
    /// </summary>
    public void InitializePoise()
    {
        maxPoise = stats.behavior.poiseMax;
        currentPoise = maxPoise;
    }
    #region AGGRO
    /// <summary>
    /// Must be set through a function call for logic to occur
    /// </summary>
    public bool _aggro;

    /// <summary>
    /// Invoked from Die(HitEvent) with this enemy, once per enemy because of the deadInner guard.
    /// </summary>
    public UnityEvent<Enemy> DeathEvent = new UnityEvent<Enemy>();

    [HideInInspector]
    public Boss bossScript;

    /// <summary>
    /// Looks up the Boss component on every read. Its many uses each pay that lookup.
    /// </summary>
    public bool isBoss => GetComponent<Boss>();

    [ShowNativeProperty]
    public virtual bool aggro
    {
        get { return _aggro; }
        set {
            if (value && (state == CHARACTERSTATE.Dead || preventAggro))
                return;

            if (!_aggro && value)
            {
                lastAggroed = Time.time;
                TriggerAggro();
            }
            else if (_aggro && !value)
            {
                DropAggro();
            }

            _aggro = value;
            aggroStateChanged?.Invoke(this);

            if (!_aggro && !isBoss)
            {
                attacking = false;
            }
        }
    }
    public float lastAggroed;

    /// <summary>
    /// Measured from the last rising edge of aggro, and it keeps growing after aggro drops.
    /// </summary>
    public float timeSpentAggro => Time.time - lastAggroed;
    #endregion
    #region Attacking
    bool _attacking;
    [ShowNativeProperty]
    public override bool attacking
    {
        get
        {
            return _attacking;
        }
        set
        {
            _attacking = value;

            if (_attacking)
            {
                aimSpeedMultiplier = 0;
            }
            else
            {
                aimSpeedMultiplier = 1;
            }
        }
    }
    #endregion

    [HideInInspector]
    public bool forceIKActive;
    public void ForceIKActive(bool enabled)
    {
        forceIKActive = enabled;
    }
    public override CHARACTERWEIGHT weight => CHARACTERWEIGHT.MEDIUM;

    public bool focusCameraTargetOverridden = false;

    public bool dontAddToAllEnemiesOnAwake = false;

    /// <summary>
    /// Registers the enemy before anything else can look it up. The current placement is then
    /// handed to RepositionSpawn.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (!dontAddToAllEnemiesOnAwake)
            allEnemies.Add(this);
        RepositionSpawn(transform.position, transform.rotation);
    }

    public Vector3 relativeFocusCameraTarget;
    /// <summary>
    /// Stores the enemy's offset from the player at the moment of the call. The value is not
    /// refreshed on its own.
    /// </summary>
    public virtual void SetRelativeFocusCameraTarget()
    {
        relativeFocusCameraTarget = transform.position - Player.instance.transform.position;
    }

    [Button]
    public void PrintHealth()
    {
        Debug.Log(GetHealth());
    }

    [BoxGroup("Culling")]
    public AnimatorCullingMode defaultAnimatorCullingMode;

    public override bool serializeWeight => true;

    /// <summary>
    /// Health bars show only when the base allows it, a GameManager exists, the EnemyHealthBars
    /// setting is on and a DenDen instance exists.
    /// </summary>
    public override bool showEntityHealth
    {
        get
        {
            return base.showEntityHealth && GameManager.instance && UserSettings.GetBool("EnemyHealthBars") && DenDen.instance;
        }
    }

    

    /// <summary>
    /// The health bar follows the enemy's enabled state, and registration in activeEnemies is
    /// guarded against duplicates.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        healthbarTransform?.gameObject.SetActive(true);

        if (!activeEnemies.Contains(this))
        {
            activeEnemies.Add(this);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        healthbarTransform?.gameObject.SetActive(false);

        activeEnemies.Remove(this);
    }

    /// <summary>
    /// Forces always-animate only when the cutscene asks for it. CutsceneCullingModeEnded restores
    /// defaultAnimatorCullingMode either way.
    /// </summary>
    public void CutsceneCullingModeStarted(CutsceneContent content)
    {
        if (content.enemiesAlwaysAnimate)
        {
            SetCullingModeAlwaysAnimate(true);
        }
    }
    public void CutsceneCullingModeEnded(CutsceneContent content)
    {
        SetCullingModeAlwaysAnimate(false);
    }
    public void SetCullingModeAlwaysAnimate(bool alwaysAnimate)
    {
        animator.cullingMode = alwaysAnimate ? AnimatorCullingMode.AlwaysAnimate : defaultAnimatorCullingMode;
    }

    [HideInInspector]
    public bool hooked;
    /// <summary>
    /// A dead enemy skips poise, facing and music updates, but lastHurt keeps counting up.
    /// </summary>
    public override void UpdateEntity()
    {
        base.UpdateEntity();

        if (state != CHARACTERSTATE.Dead)
        {
            UpdatePoise();
            UpdateFacing();
            UpdateCombatMusic();
        }

        lastHurt += Time.deltaTime;

    }

    public bool canTakePoiseDamage;
    public float lastTookPoiseDamage;

    /// <summary>
    /// Full poise returns at once. The regen delay applies only while canTakePoiseDamage is false.
    /// Example: onPoiseDamageRegenDelay 2 and poiseRegenSpeed 10. Two seconds after
    /// lastTookPoiseDamage, poise climbs 10 per second, and MoveTowards stops it exactly at
    /// maxPoise.
    /// </summary>
    public virtual void UpdatePoise()
    {
        if (currentPoise >= maxPoise)
        {
            return;
        }

        float delay = 0;

        if (!canTakePoiseDamage)
        {
            delay = stats.behavior.onPoiseDamageRegenDelay;
        }

        if (Time.time - lastTookPoiseDamage < delay)
            return;

        currentPoise = Mathf.MoveTowards(currentPoise, maxPoise, stats.behavior.poiseRegenSpeed * Time.deltaTime);
    }

    public float timeSinceSeenAggroTarget;
    public Vector3 cornerPeekTarget;
    public float lastCheckedPathfindingRaycasts;
    public float cornerPeekDistance;
    public float cornerPeekIntervals;
    public bool _forceAimAtTarget;
    /// <summary>
    /// While attacking a target without being leashed or an ally, aimSpeedMultiplier climbs at 10
    /// per second, so from 0 to 1 in 0.1 s. Ledge avoidance is also reset every such frame.
    /// </summary>
    public void UpdateAggroTarget()
    {
        if (!leashed && aggroTarget && attacking && !isAlly)
        {
            aimSpeedMultiplier = Mathf.MoveTowards(aimSpeedMultiplier, 1, 10 * Time.deltaTime);

            ResetLedgeAvoidance();
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is attacking OR (aggro AND the target was seen
    /// recently). It gives 1 in that case and -1 otherwise.
    /// </summary>
    public int combatMusicWeight => attacking || aggro && timeSinceSeenAggroTarget < stats.behavior.timeForgetAggroTarget ? 1 : -1;
    public bool playingCombatMusic;
    /// <summary>
    /// Only bosses change the shared combat counter, and nothing happens while a SpecialMusicZone
    /// or JukeboxBox instance exists. The start branch has the same condition as combatMusicWeight,
    /// so it adds 1. playingCombatMusic pairs each increment with a single decrement.
    /// </summary>
    public virtual void UpdateCombatMusic()
    {
        if (SpecialMusicZone.instance || JukeboxBox.instance)
            return;

        if ((attacking || (aggro && timeSinceSeenAggroTarget < stats.behavior.timeForgetAggroTarget)) && isBoss)
        {
            if (!playingCombatMusic)
            {
                if (Music.instance)
                {
                    Music.instance.combatMusicCount += combatMusicWeight;
                }
                playingCombatMusic = true;
            }
        }
        else
        {
            if (playingCombatMusic)
            {
                if (Music.instance)
                {
                    Music.instance.combatMusicCount -= 1;
                }
                playingCombatMusic = false;
            }
        }
    }

    public bool dragInitialized;

    /// <summary>
    /// UpdateDrag overrides airborne drag only after this has been called.
    /// </summary>
    public void InitDrag()
    {
        dragInitialized = true;
        dragXZ = 0;
    }

    public bool wasOnGround;
    /// <summary>
    /// A landing counts only when the enemy was lunging and was grounded both last frame and this
    /// frame. wasOnGround is updated afterwards so the next frame compares against this one.
    /// </summary>
    public override void UpdateLunge()
    {
        base.UpdateLunge();

        if (wasLunging && onGround && wasOnGround)
        {
            UpdateLanding();
        }

        wasOnGround = onGround;
    }

    /// <summary>
    /// Height that UpdateLanding measures falls from. Each landing resets it to the current height.
    /// </summary>
    public float lastFellHeight;

    [HideInInspector]
    public bool forceNoGravity;
    [HideInInspector]
    public bool suppressAggroShout;

    /// <summary>
    /// Dead, grabbed or speared enemies skip physics entirely. A non-ally attacking in Normal state
    /// is pinned by aiming its agent at its own position with zero velocity; otherwise its agent
    /// speed is refreshed from stats and leg crippling. The agent stays enabled only while grounded
    /// and not airborne-controlled, and UpdateNavigation relies on this to turn it back on.
    /// </summary>
    public override void PhysicsUpdate()
    {
        if (state != CHARACTERSTATE.Dead && state != CHARACTERSTATE.Grabbed && state != CHARACTERSTATE.Spearred)
        {
            if (!isAlly)
            {
                if (state == CHARACTERSTATE.Normal && attacking)
                {
                    dragXZ = 0;
                    _agent.SetDestination(transform.position);
                    _agent.velocity = Vector3.zero;
                    aimSpeedMultiplier = 0;
                }
                else
                {
                    _agent.speed = stats.movement.defaultMoveSpeed * stats.GetSpeedMulti() * GetLegCrippleMultiplier();
                }
            }

            agent.enabled = onGround && !isAirborneEnemyControlled;

            base.PhysicsUpdate();
        }
    }

    /// <summary>
    /// Fall height is lastFellHeight minus the current height. Death needs the fall to exceed both
    /// fallDeathDistance and poiseMax. A footstool on the player is added and loaded on every
    /// landing. Tiers use strict greater-than: a fall of 10 uses (1.5, 2, 0.5), a fall of exactly 8
    /// drops to (1, 1.2, 0.2), and 2 or less starts no break-fall.
    /// </summary>
    public void UpdateLanding()
    {
        float distanceFromGround = lastFellHeight - transform.position.y;

        lastFellHeight = transform.position.y;

        if (GameManager.instance)
        {
            CameraController.instance.ScreenShake(0.025f, 3.0f);
        }

        TestStun(distanceFromGround);

        if (distanceFromGround > fallDeathDistance && distanceFromGround > stats.behavior.poiseMax)
        {
            Die();
        }

        Footstool dummyFootstool = new Footstool(Player.instance);
        Player.instance.AddSpearPoint(dummyFootstool);
        Player.instance.currentLoadedTarget = dummyFootstool;
        ModelColor green = new ModelColor(Color.green);
        if (distanceFromGround > 32)
        {
            StartCoroutine(Player.instance.BreakFallCoroutine(3f, 2f, 1.5f, green));
        }
        else if (distanceFromGround > 24)
        {
            StartCoroutine(Player.instance.BreakFallCoroutine(2.5f, 2f, 1.2f, green));
        }
        else if (distanceFromGround > 16)
        {
            StartCoroutine(Player.instance.BreakFallCoroutine(2f, 2f, 1f, green));
        }
        else if (distanceFromGround > 8)
        {
            StartCoroutine(Player.instance.BreakFallCoroutine(1.5f, 2f, 0.5f, green));
        }
        else if (distanceFromGround > 4)
        {
            StartCoroutine(Player.instance.BreakFallCoroutine(1f, 1.2f, 0.2f, green));
        }
        else if (distanceFromGround > 2)
        {
            StartCoroutine(Player.instance.BreakFallCoroutine(0.5f, 0.5f, 0.1f, green));
        }
    }

    /// <summary>
    /// In the air, drag is forced only after InitDrag: 1.2 when able to swim and submegred,
    /// otherwise 0. The early return skips the base handling. On the ground the base method
    /// decides.
    /// </summary>
    public override void UpdateDrag()
    {
        if (!onGround)
        {
            if (dragInitialized)
            {
                if (canSwim && submegred)
                {
                    dragXZ = 1.2f;
                }
                else
                {
                    dragXZ = 0;
                }
            }
            return;
        }
        base.UpdateDrag();
    }

    /// <summary>
    /// Currently the same as the dead-state gravity, so living and dead enemies share these rules.
    /// </summary>
    public virtual void UpdateGravity()
    {
        UpdateGravityDead();
    }

    /// <summary>
    /// Gravity is on only while airborne and not submegred. Drag uses the same swim rule as
    /// UpdateDrag but without the InitDrag check.
    /// </summary>
    public virtual void UpdateGravityDead()
    {
        if (canSwim && submegred)
        {
            dragXZ = 1.2f;
        }
        else
        {
            dragXZ = 0;
        }
        _rb.useGravity = !onGround && !submegred;
    }

    /// <summary>
    /// The sound plays even for allies, who stop there. For others, the aggro setter runs after
    /// secondsUntilAlerted scaled by 0.9–1.1; 2 seconds becomes 1.8–2.2 s. The setter's dead and
    /// preventAggro checks apply at that later time, and each call schedules its own delayed
    /// assignment.
    /// </summary>
    public virtual void Aggro()
    {
        PlayAggroSound();

        if (isAlly)
            return;

        SpawnExclamationMark();
        DOVirtual.DelayedCall(stats.behavior.secondsUntilAlerted * Random.Range(0.9f,1.1f), delegate { aggro = true; });
    }

    /// <summary>
    /// Allies and self-targeting are ignored. Assigning newTarget sets hasTargetOverride, so the
    /// target sticks until it is overwritten.
    /// </summary>
    public void ForceAggroTarget(Character target)
    {
        if (isAlly || target == this)
            return;

        newTarget = target;
        Aggro();
    }

    public virtual float spearYankDistance => 8f;

    /// <summary>
    /// Hands the enemy over to the yank: animator, collider, agent and controller are switched off
    /// and the state becomes Grabbed. Clamp(x, 1, 1) is always 1, so distance equals
    /// spearYankDistance (8 by default). dirFromPlayer runs from half a controller height below the
    /// yanker to this enemy. All tweens go into toKill so they can be stopped once the spear stops
    /// retracting.
    /// </summary>
    public override IEnumerator GetSpearYankedRoutine(Player yanker)
    {
        onSuccessfulHit.Invoke();

        List<Tween> toKill = new List<Tween>();
        this.animator.enabled = false;

        enemyCollider.enabled = false;
        agent.enabled = false;
        controller.enabled = false;
        currentLoadedTarget = null;
        state = CHARACTERSTATE.Grabbed;

        Vector3 dirFromPlayer = (this.transform.position - (yanker.transform.position - Vector3.up * this.controller.height * 0.5f));
        float distance = spearYankDistance * Mathf.Clamp(1f / (this.transform.position - Player.instance.transform.position).magnitude, 1, 1f);
        Vector3 desiredPosition = this.transform.position + dirFromPlayer.normalized * distance;
        
        // The airborne path casts from the spear's skate point toward the desired spot on the
        // Ground layer and stops short at any hit. The red lines stay drawn for 60 seconds.
        if (stats.behavior.airborneSpearYanked)
        {
            isAirborneEnemyControlled = true;

            Vector3 debugSpearPos = spear.skatePoint.position;
            Vector3 debugSpearToDesiredPos = desiredPosition - debugSpearPos;
            Vector3 debugThisToSpear = debugSpearPos - transform.position;
            LayerMask debugMask = LayerMask.GetMask("Ground");
            Vector3 debugSpearEnd;
            if (Physics.Raycast(debugSpearPos, debugSpearToDesiredPos, out RaycastHit debugHitInfo, debugSpearToDesiredPos.magnitude, debugMask))
            {
                debugSpearEnd = debugHitInfo.point;
            }
            else
            {
                debugSpearEnd = desiredPosition;
            }
            Debug.DrawLine(debugSpearPos, debugSpearEnd, Color.red, 60f);
            Debug.DrawLine(transform.position, debugSpearPos, Color.red, 60f);

            Vector3 debugDesiredOffset = debugSpearEnd - debugSpearPos;
            this._desiredPosition = transform.position + debugThisToSpear + debugDesiredOffset;

            balloon = new GameObject("Balloon");
            balloon.transform.position = debugSpearPos;
            balloon.transform.rotation = Quaternion.identity;
            balloon.transform.SetParent(yanker.spear.skatePoint);
            Tween t26 = balloon.transform.DOLocalMove(Vector3.back * 6, 0.15f).SetEase(Ease.OutCirc);
            t26.Play();
            toKill.Add(t26);

            // Each tween update resets _desiredPosition to the unobstructed desiredPosition and
            // sets velocity to remaining distance over remaining time, with at least 0.01 s.
            // Example: 3 units left halfway through the 0.2 s tween gives 3 / 0.1 = 30 units per
            // second.
            Tweener tween = this.transform.DOMove(this._desiredPosition, 0.2f).SetEase(Ease.OutCirc);
            tween.OnUpdate(delegate {
                _desiredPosition = desiredPosition;
                _rb.velocity = (_desiredPosition - transform.position) / Mathf.Max(tween.Duration() * (1f - tween.ElapsedPercentage()), 0.01f);
                transform.forward = new Vector3(_rb.velocity.x, 0, _rb.velocity.z).normalized;
            });
            tween.Play();
            toKill.Add(tween);
        }
        else
        {
            // Grounded path: the body becomes kinematic and hops 40% of the distance plus 2 up
            // over 0.15 s. After the hop it faces the player, recomputes the distance to
            // desiredPosition, and moves that far along dirFromPlayer in 0.2 s.
            _rb.isKinematic = true;
            _rb.useGravity = false;
            Tweener tweener = this.transform.DOMove(this.transform.position + dirFromPlayer.normalized * distance * 0.4f + Vector3.up * 2, 0.15f).SetEase(Ease.OutCirc);
            tweener.Play();
            toKill.Add(tweener);

            yield return new WaitForSeconds(0.15f);

            this.transform.LookAt(Player.instance.transform.position);

            distance = (this.transform.position - desiredPosition).magnitude;

            balloon = new GameObject("Balloon");
            balloon.transform.position = transform.position;
            balloon.transform.rotation = Quaternion.identity;
            balloon.transform.SetParent(yanker.spear.skatePoint);
            Tween t26 = balloon.transform.DOLocalMove(Vector3.back * 6, 0.15f).SetEase(Ease.OutCirc);
            t26.Play();
            toKill.Add(t26);

            Tweener twn = this.transform.DOMove(this.transform.position + dirFromPlayer.normalized * distance, 0.2f).SetEase(Ease.OutCirc);
            twn.Play();
            toKill.Add(twn);
        }

        // Tweening 0 to 0 only provides a 0.3 s per-frame callback that keeps the enemy facing the
        // player's focus on the horizontal plane.
        Tween t2 = DOVirtual.Float(0, 0, 0.3f, delegate {
            if (!this.destroyMe)
            {
                transform.forward = (Player.instance.focusPos - transform.position).XZ().normalized;
            }
        });
        t2.Play();
        toKill.Add(t2);

        // Waits frame by frame until the spear leaves the Retracting state.
        while (Player.instance.spear.state == PlayerSpear.SpearState.Retracting)
        {
            yield return null;
        }

        foreach (Tween tw in toKill)
        {
            tw?.Kill();
        }
        // Of the parts switched off at the start, only the agent and controller are turned back on
        // here. The balloon is destroyed only when the enemy itself is not being destroyed.
        if (!destroyMe)
        {
            transform.forward = Player.instance.transform.forward;
            this.agent.enabled = true;
            this.controller.enabled = true;

            currentLoadedTarget = Player.instance;
            Destroy(balloon);

            isAirborneEnemyControlled = false;
        }
    }

    /// <summary>
    /// Called by the aggro setter on the off-to-on edge, before _aggro is updated.
    /// </summary>
    public virtual void TriggerAggro()
    {

    }

    /// <summary>
    /// Called by the aggro setter on the on-to-off edge, before _aggro is updated.
    /// </summary>
    public virtual void DropAggro()
    {

    }
    #region AnimationRigging

    public override Vector3 GetSpearPoint()
    {
        return GetFocusPos();
    }

    public Vector3 GetDispatchPoint()
    {
        return GetFocusPos();
    }

    #endregion

    /// <summary>
    /// Turning it on while spear-targetable records which side the target is on as 1 or -1.
    /// UpdateFacing later inverts its aim check when the value is -1.
    /// </summary>
    public bool forceAimAtTarget
    {
        get { return _forceAimAtTarget; }
        set
        {
            if (value == true && canBeTargetedWithSpear)
            {
                forceRotateDirection = CanAimThisDirection(aggroTargetPosition) ? 1 : -1;
            }

            _forceAimAtTarget = value;
        }
    }

    public static bool updatedAggroThisFrame;
    [HideInInspector]
    public Vector3 aggroTargetOffset;

    /// <summary>
    /// Reading this has side effects: it can start AggroCheckRoutine, set preventVisualAggro and
    /// cancel attacking. Allies aim at the nearest crab within 5 units of their offset point, or at
    /// themselves. newTarget falls back to Player.instance, so any non-ally returns FetchOwnerFocus
    /// while a player exists. The cached-position logic below runs only when newTarget is null.
    /// </summary>
    public virtual Vector3 aggroTargetPosition
    {
        get
        {
            if (isAlly)
            {
                return (GetClosestCrabTransform(transform.position + aggroTargetOffset, 5, false) ?? transform).position;
            }
            else if (newTarget)
                return FetchOwnerFocus(this);

            if (aggro && !cachedAggroTargetPositionThisFrame)
            {
                updatedAggroThisFrame = true;
                AggroCheckRoutine();
            }

            // A target seen within timeForgetAggroTarget gives the cached position. After that,
            // attacking ends unless aiming is forced, and the fallback is one unit ahead of the
            // enemy.
            if (aggro)
            {
                if (timeSinceSeenAggroTarget < stats.behavior.timeForgetAggroTarget)
                {
                    preventVisualAggro = true;
                    return cachedAggroTargetPosition;
                }
                else 
                {
                    if (!forceAimAtTarget && attacking)
                        attacking = false;
                }
            }

            return transform.position + transform.forward;
        }
    }

    public Vector3 cachedAggroTargetPosition;
    public float lastCachedAggroTargetPosition;
    /// <summary>
    /// Points from the spear point, which is the focus position, to the aggro target.
    /// </summary>
    public virtual Vector3 vectorToAggroTarget { get { return aggroTargetPosition - GetSpearPoint(); } }
    /// <summary>
    /// ?? checks plain C# null, so the first non-null reference wins: attackTargetOverride, then
    /// newTarget, then the player.
    /// </summary>
    public override Character aggroTarget { get { return attackTargetOverride ?? newTarget ?? Player.instance; } }

    public override TEAM team => isAlly ? TEAM.Player : TEAM.Enemy;

    public virtual bool canBeFocused => false;
    #region Movement

    public bool focusEnabled; //For certain boss moves, we want them to aim at the player whilst they're attacking

    public int forceRotateDirection;

    /// Handles the NavMesh
    public virtual void UpdateNavigation()
    {
        if (state == CHARACTERSTATE.Normal && !attacking && agent.enabled)
        {
            if (!isAlly && aggro)
            {
                agent.enabled = true;
                agent.SetDestination(Leashed() ? spawnPos : aggroTargetPosition);

                if (canSwim && submegred)
                {
                    agent.speed = 12f * GetLegCrippleMultiplier();
                }
                else
                {
                    if (agent.velocity.magnitude > 1)
                    {
                        // agent.speed is read as the first argument before the embedded assignment
                        // to _agent.speed runs. So above 1 unit per second of movement, the speed
                        // eases toward the chase speed at 400 per second, not instantly.
                        agent.speed = Mathf.MoveTowards(agent.speed, _agent.speed = stats.movement.defaultMoveSpeed * stats.GetSpeedMulti() * chaseSpeedMultiplier, 400 * Time.deltaTime);
                    }
                    else
                    {
                        agent.speed = stats.movement.defaultMoveSpeed * stats.GetSpeedMulti() * chaseSpeedMultiplier;
                    }
                }
            }
            else if (!aggro)
            {
                if (submegred)
                {
                    agent.enabled = false;
                }
                else
                {
                    agent.enabled = true;
                    agent.speed = stats.movement.patrolMoveSpeed * GetLegCrippleMultiplier();
                    agent.SetDestination(aiDestination ?? spawnPos);
                }
            }
        }
        else
        {
            agent.enabled = false;
        }
    }

    /// <summary>
    /// Navigation, target upkeep and vision run only in Normal or Coop state. While the enemy
    /// controls a hook, drag ramps toward 3 at 4 per second. Forward speed eases toward
    /// hookForwardMagnitude: 10 toward 20 with deltaTime 0.02 gives 10.08. Strafing adds a share of
    /// the current velocity and a push along -right.
    /// </summary>
    public override void UpdateMovement()
    {
        if (state == CHARACTERSTATE.Normal || state == CHARACTERSTATE.Coop)
        {
            UpdateNavigation();
            UpdateAggroTarget();
            UpdateView();
        }
        
        if (isControllingHooked)
        {
            dragXZ = Mathf.MoveTowards(dragXZ, 3f, Time.deltaTime * 4f);
            if (stats.behavior.hook.hookStrafe)
            {
                _rb.velocity = Mathf.MoveTowards(_rb.velocity.magnitude, stats.behavior.hook.hookForwardMagnitude, Time.deltaTime * 4f) * transform.forward + _rb.velocity * Time.deltaTime * 4f + stats.behavior.hook.hookStrafeMagnitude * -transform.right;
            }
            else
            {
                _rb.velocity = Mathf.MoveTowards(_rb.velocity.magnitude, stats.behavior.hook.hookForwardMagnitude, Time.deltaTime * 4f) * transform.forward;
            }
            bool mightBeCollidingWithEnemy = false;
            float radius = enemyCollider.radius * 0.5f;
            // Any collider inside a capsule of half the enemy radius, reaching 0.5 units above and
            // below its position, releases the hook. No layer mask is given.
            bool collidingWithEnemy = Physics.CheckCapsule(transform.position - Vector3.up * 0.5f, transform.position + Vector3.up * 0.5f, radius);
            if (collidingWithEnemy)
            {
                hooked = false;
                spear.loadedHook = null;
                loadedHook = null;
                if (spear.currentLoadedTarget == this)
                {
                    spear.currentLoadedTarget = null;
                }
                isAirborneEnemyControlled = false;
                _rb.useGravity = true;
                state = CHARACTERSTATE.Normal;
                //do not set motiontype back to true here-- because then this enemy will continue to be able to walk around.
            }
            else
            {
                float maxDistance = 3f;
                // Clamp(1.5, 0.01, 1.5) gives a radius of 1.5. A hit counts when its parent chain
                // holds an Enemy that is in allEnemies. The release below matches the one above.
                Collider[] collidingWith = Physics.OverlapCapsule(transform.position - Vector3.up * 0.5f, transform.position + Vector3.up * 0.5f, Mathf.Clamp(maxDistance * 0.5f, 0.01f, maxDistance * 0.5f), GameManager.instance.lmask_Default, QueryTriggerInteraction.Ignore);
                foreach (Collider c in collidingWith)
                {
                    if (c && allEnemies.Contains(c.GetComponentInParent<Enemy>()))
                    {
                        mightBeCollidingWithEnemy = true;
                        break;
                    }
                }
                if (mightBeCollidingWithEnemy)
                {
                    hooked = false;
                    spear.loadedHook = null;
                    loadedHook = null;
                    if (spear.currentLoadedTarget == this)
                    {
                        spear.currentLoadedTarget = null;
                    }
                    isAirborneEnemyControlled = false;
                    _rb.useGravity = true;
                    state = CHARACTERSTATE.Normal;
                    //do not set motiontype back to true here-- because then this enemy will continue to be able to walk around.
                }
            }
        }
    }

    /// <summary>
    /// _lastKnownPositionOfAggroTarget is set to the target's current position before the line
    /// check, so it holds that position in both branches. When the view is blocked, time unseen
    /// grows only while aggro, and a peek point near the blocking corner is chosen. When the target
    /// is visible, the cache takes the real position. preventVisualAggro is cleared at the end of
    /// every call, so aggroTargetPosition's setting lasts until the next view update.
    /// </summary>
    public virtual void UpdateView()
    {
        if (aggroTarget)
        {
            _lastKnownPositionOfAggroTarget = aggroTarget.transform.position;

            Vector3 focusPos = GetFocusPos();
            RaycastHit raycastHit = default(RaycastHit);
            Debug.DrawLine(focusPos, aggroTarget.GetFocusPos(), Color.red);

            if (Physics.Linecast(focusPos, aggroTarget.GetFocusPos(), out raycastHit, GameManager.instance.lmask_EnemyVisionBlock, QueryTriggerInteraction.Ignore))
            {
                if (aggro)
                {
                    timeSinceSeenAggroTarget += Time.deltaTime;
                }
                else
                {
                    timeSinceSeenAggroTarget = 0;
                }

                _timeImmobile = 0;

                Vector3 cornerPeekDirection = ((_lastKnownPositionOfAggroTarget + Vector3.up * 0.75f) - raycastHit.point).normalized;

                // The angle limit runs from 120 down to 90 as the distance, converted with
                // Deg2Rad, approaches 1; that happens near 57 units. At 20 units, t is about 0.35
                // and the limit about 109.5 degrees. Hits within 5 units of the player never make
                // a peek point here.
                if (Vector3.Distance(raycastHit.point, Player.instance.transform.position) > 5 && Vector3.Angle(cornerPeekDirection, raycastHit.normal) <= Mathf.Lerp(120, 90, Mathf.Deg2Rad * Vector3.Distance(raycastHit.point, Player.instance.transform.position - Vector3.up * 0.75f)))
                {
                    cornerPeekTarget = raycastHit.point + cornerPeekDirection * cornerPeekDistance;
                }
                else if (Time.time - lastCheckedPathfindingRaycasts > cornerPeekIntervals)
                {
                    // Casts up, left and right from just above the last known position. Each
                    // qualifying hit overwrites cornerPeekTarget, so the last qualifying direction
                    // in that order wins.
                    Vector3[] directions = new Vector3[] { Vector3.up, Vector3.left, Vector3.right };
                    foreach (Vector3 d in directions)
                    {
                        RaycastHit hit;

                        bool didHit = Physics.Raycast(_lastKnownPositionOfAggroTarget + Vector3.up * 0.75f, d, out hit, 50f, GameManager.instance.lmask_EnemyVisionBlock, QueryTriggerInteraction.Ignore);

                        if (didHit && Vector3.Angle(((_lastKnownPositionOfAggroTarget + Vector3.up * 0.75f) - hit.point).normalized, hit.normal) <= 90)
                        {
                            cornerPeekTarget = hit.point + ((_lastKnownPositionOfAggroTarget + Vector3.up * 0.75f) - hit.point).normalized * cornerPeekDistance;
                        }
                    }
                }

                // When the corner cannot be seen, the peek target is kept for 0.5 s after the last
                // refresh, then the enemy falls back to the last known position.
                if (canSeeCorner)
                {
                    cachedAggroTargetPosition = cornerPeekTarget;
                    lastCachedAggroTargetPosition = Time.time;
                }
                else if (Time.time - lastCachedAggroTargetPosition < 0.5f)
                {
                    cachedAggroTargetPosition = cornerPeekTarget;
                }
                else
                {
                    cachedAggroTargetPosition = _lastKnownPositionOfAggroTarget;
                }
            }
            else
            {
                if (aggro)
                {
                    timeSinceSeenAggroTarget = 0;
                }

                _timeImmobile = 0;

                cachedAggroTargetPosition = (_lastKnownPositionOfAggroTarget = aggroTarget.transform.position);
                lastCachedAggroTargetPosition = Time.time;
            }
        }

        preventVisualAggro = false;
    }

    /// <summary>
    /// hasFocusTarget is set before the early return. dest is also computed before it, so
    /// aggroTargetPosition's side effects happen even on frames that skip rotation. With a focus
    /// target, the enemy aims at a point 1.35 units below the target. Otherwise a priority chain
    /// picks a heading: hook, knockback, ground slam, spiral, hooked velocity, agent velocity, then
    /// toward the spawner. The chosen rotation branch depends on the aggro limits and aim checks.
    /// </summary>
    public virtual void UpdateFacing()
    {
        hasFocusTarget = forceAimAtTarget || focusEnabled || ((attacking || (lookLocked && isControllingHooked)) && !spear.IsLaunched());

        bool reachedRotationTarget = false;
        Vector3 dest = aggroTargetPosition - transform.position;
        if ((aimSpeedMultiplier == 0 && !lookLocked))
        {
            return;
        }
        else if (hasFocusTarget)
        {
            Vector3 target = (focusEnabled) ? Player.instance.focusPos : forceAimAtTarget ? aggroTargetPosition - 1.35f * transform.up : aggroTargetPosition - 1.35f * Vector3.up;
            // The one-argument Max returns -dragXZ, so this is true for any nonzero drag. The
            // target then blends from the player's focus toward a point ahead of and below the
            // horizontal velocity, weighted by speed over 15; at 7.5 units per second it lands
            // halfway.
            if (Mathf.Max(dragXZ, Mathf.Max(-dragXZ)) > 0)
            {
                //We want to face the direction we're heading, but tilted down by some amount
                Vector3 dest0 = aggroTargetPosition - transform.position;
                Vector3 distance = transform.position - (aggroTargetPosition - 1.35f * Vector3.up);

                if (!lookLocked && Vector3.Angle(new Vector3(dest0.x, 0, dest0.z), distance) < 160f)
                {
                    target = Vector3.Lerp(Player.instance.focusPos, base.transform.position + (Quaternion.LookRotation(_rb.velocity.XZ().normalized) * Vector3.down + Quaternion.LookRotation(_rb.velocity.XZ().normalized) * (Vector3.forward.XZ() * 10)), _rb.velocity.magnitude / 15);
                }
                else
                {
                    target = Player.instance.focusPos;
                }
            }

            dest = (target - focusPos._YToZero()).normalized;

            if (lookLocked)
            {
                dest = forward;
            }

            float angleDifference = Vector3.Angle(forward, dest);
            // An exact 0 degree difference does not count. Only differences in (0, 5] end hook
            // control at the end of this method.
            if (isControllingHooked && angleDifference <= 5f && angleDifference > 0)
            {
                reachedRotationTarget = true;
            }
        }
        else
        {
            if (loadedHook != null)
            {
                dest = (loadedHook.transform.position - spear.skatePoint.position).FlattenZ().normalized;
            }
            else if (knockbackDirection.magnitude > 0.1f)
            {
                // Knockback blends the facing by half its magnitude, so a knockback of length 1
                // turns the enemy halfway.
                dest = Vector3.Slerp(forward, knockbackDirection, knockbackDirection.magnitude / 2f);
            }
            else if (groundSlam)
            {
                if (!onGround)
                {
                    dest = _rb.velocity;
                }
                else
                {
                    dest = Vector3.zero;
                }
            }
            else if (stats.behavior.spiral.spiraling)
            {
                dest = transform.right.XZ();
            }
            else if (isControllingHooked)
            {
                dest = _rb.velocity.FlattenZ();
            }
            else if (state != CHARACTERSTATE.Frozen &&
                state != CHARACTERSTATE.Spearred &&
                state != CHARACTERSTATE.Dispatching &&
                agent && agent.velocity.magnitude > 0.1f &&
                state != CHARACTERSTATE.Coop)
            {
                dest = agent.velocity;
            }
            else
            {
                dest = ((spawner ? spawner.transform.position : transform.position) - transform.position);
            }

            // A zero heading stays zero after normalization, so the rotation below then moves
            // toward a zero vector.
            dest = dest.FlattenZ().normalized;
        }
        bool canAimWithoutRotating;
        // forceRotateDirection -1 inverts the aim check. 1 and 0 both use it unchanged.
        if (forceRotateDirection == 1)
        {
            canAimWithoutRotating = CanAimThisDirection(aggroTargetPosition);
        }
        else if (forceRotateDirection == -1)
        {
            canAimWithoutRotating = !CanAimThisDirection(aggroTargetPosition);
        }
        else
        {
            canAimWithoutRotating = CanAimThisDirection(aggroTargetPosition);
        }
        if ((!observeAggroLimits && (stats.behavior.canAimTowardSpawn || withinAggroRadius)) || canAimWithoutRotating || isControllingHooked)
        {
            // The step is rotateSpeed times deltaTime, times 30 when spear-targeted or hooked. At
            // 4800 and 0.016 s the step is 76.8, well above 2, the largest gap between unit
            // vectors, so the facing reaches dest in one frame.
            _forward = Vector3.MoveTowards(forward, dest, ((spearTargeted() || isControllingHooked) ? 30 : 1) * rotateSpeed * Time.deltaTime);
            Quaternion newViewRotation = Quaternion.LookRotation(forward, Vector3.up);
            Vector3 newviewAngles = newViewRotation.eulerAngles;
            // Pitch values between 90 and 180 become 90 and those between 180 and 270 become 270,
            // so the stored pitch is never more than 90 degrees up or down.
            if ((newviewAngles.x > 180 && newviewAngles.x < 270))
                newviewAngles.x = 270;
            else if ((newviewAngles.x < 180 && newviewAngles.x > 90))
                newviewAngles.x = 90;
            _viewAngles.x = newviewAngles.x;
        }
        else if (stats.behavior.canTurnTowardOutOfBounds || !isLockedTarget)
        {
            // Inside maxLeashAngle the turn rate scales with the yaw gap over 5 degrees, clamped
            // to 1, so a 2.5 degree gap turns at half rate. Outside it, the enemy turns at 40%
            // rate toward the vector from its spear point to half a unit below its root.
            if (Quaternion.Angle(transform.rotation, Quaternion.Euler(0, _viewAngles.y, 0)) < stats.behavior.maxLeashAngle)
            {
                float maxDegreesDelta = 30 * rotateSpeed * Time.deltaTime * Mathf.Clamp01(Quaternion.Angle(Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), Quaternion.LookRotation(dest.XZ())) / 5f);
                _forward = Vector3.RotateTowards(forward, dest, Mathf.Deg2Rad * maxDegreesDelta, 100);
            }
            else
            {
                float maxDegreesDelta = 30 * rotateSpeed * 0.4f * Time.deltaTime * Mathf.Clamp01(Quaternion.Angle(Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), Quaternion.LookRotation(dest.XZ())) / 5f);
                _forward = Vector3.RotateTowards(forward, transform.position - transform.up * 0.5f - GetSpearPoint(), Mathf.Deg2Rad * maxDegreesDelta, 100);
            }
            Quaternion newViewRotation = Quaternion.LookRotation(forward, Vector3.up);
            Vector3 newviewAngles = newViewRotation.eulerAngles;
            if ((newviewAngles.x > 180 && newviewAngles.x < 270))
                newviewAngles.x = 270;
            else if ((newviewAngles.x < 180 && newviewAngles.x > 90))
                newviewAngles.x = 90;
            _viewAngles.x = newviewAngles.x;
        }
        else
        {
            // Turns the yaw toward the idle rotation of targetState at 4800 degrees per second, or
            // not at all while lookLocked.
            Quaternion newViewRotation = Quaternion.RotateTowards(Quaternion.Euler(0, _viewAngles.y, 0), Quaternion.Euler(0, targetState.idleRotation.YaxisOrientation, 0), lookLocked ? 0f : 4800f * Time.deltaTime);
            _forward = newViewRotation * Vector3.forward;
            Quaternion newViewRotation2 = Quaternion.LookRotation(forward, Vector3.up);
            Vector3 newviewAngles = newViewRotation2.eulerAngles;
            if ((newviewAngles.x > 180 && newviewAngles.x < 270))
                newviewAngles.x = 270;
            else if ((newviewAngles.x < 180 && newviewAngles.x > 90))
                newviewAngles.x = 90;
            _viewAngles.x = newviewAngles.x;
        }
        // Once the hooked enemy faces within 5 degrees of its target, control passes back to
        // physics: airborne-controlled with gravity, in Normal state.
        if (isControllingHooked && reachedRotationTarget)
        {
            isAirborneEnemyControlled = true;
            _rb.useGravity = true;
            isControllingHooked = false;
            state = CHARACTERSTATE.Normal;
        }
    }

    public override void InitLunge()
    {
        base.InitLunge();
        // Records which side the lunge target is on, the same way forceAimAtTarget does, for
        // UpdateFacing's aim check.
        forceRotateDirection = CanAimThisDirection(lungeTargetPosition) ? 1 : -1;
    }
    #endregion

    /// <summary>
    /// Dead or destroyed enemies ignore contact. A dodging player bumping a non-lunging enemy in
    /// Normal state knocks it back by 25, which TakeSelfKnockback may still refuse.
    /// </summary>
    public override void OnCollisionStay(Collision coll)
    {
        if (destroyMe || state == CHARACTERSTATE.Dead)
            return;

        base.OnCollisionStay(coll);

        var collEntity = coll.gameObject.GetComponent<Entity>();

        if (collEntity is Player dasher && dasher.inDodge && !wasLunging && state == CHARACTERSTATE.Normal && state != CHARACTERSTATE.Coop)
        {
            TakeSelfKnockback(collEntity, 25);
        }
    }

    /// <summary>
    /// Fires OnCollidedWithPlayer on first contact with a player character that is not in Coop
    /// state. Destroyed enemies skip it.
    /// </summary>
    public virtual void OnCollisionEnter(Collision coll)
    {
        if (destroyMe)
            return;

        var collEntity = coll.gameObject.GetComponent<Entity>();

        if (collEntity is Character c && c.state != CHARACTERSTATE.Coop && c.isPlayer)
        {
            TriggerCollidedWithPlayer();
        }
    }

    #region Events

    public event EventManager.CrabDel OnCollidedWithPlayer;

    public void TriggerCollidedWithPlayer()
    {
        if (OnCollidedWithPlayer != null)
        {
            OnCollidedWithPlayer();
        }
    }

    #endregion

    /// <summary>
    /// Debug method.
    /// </summary>
    [ContextMenu("Die")]
    public void DebugDie()
    {
        // The event goes straight to Die, so its damage is never applied to health. It only serves
        // as the kill event.
        HitEvent e = new HitEvent
        {
            damage = startingHealth - 1,
            damageType = HitEvent.DAMAGETYPE.MELEE,
            poiseMulti = -1f,
            hitSFX = "player/blocks/nobloodexplode",
            contactPoint = transform.position,
            source = Player.instance
        };
        Die(e);
    }

    [ContextMenu("Mega Damage")]
    public void MegaDamage()
    {
        // TRUE damage 100 above startingHealth, followed by the parameterless Die overload.
        ProcessHitEvent(new HitEvent
        {
            damage = startingHealth + 100,
            damageType = HitEvent.DAMAGETYPE.TRUE,
            hitSFX = "player/blocks/nobloodexplode",
            contactPoint = transform.position,
            source = Player.instance
        });
        Die();
    }

    [ContextMenu("Set to 1 HP")]
    public void ReduceToOneHP()
    {
        // Deals startingHealth minus 1 as TRUE damage. At a full startingHealth of 100, that is 99
        // damage.
        ProcessHitEvent(new HitEvent
        {
            damage = startingHealth - 1,
            damageType = HitEvent.DAMAGETYPE.TRUE,
            hitSFX = "player/blocks/nobloodexplode",
            contactPoint = transform.position,
            source = Player.instance
        });
    }

    [Button]
    public void ForceDeath()
    {
        GetDowned();
        GetParried(new HitEvent() { damage = startingHealth * 2, damageType = HitEvent.DAMAGETYPE.PARRY, source = Player.instance });
        allDrops.ForEach(d => d.Invoke());
        Die();
    }

    public bool grabbedToDeath;
    public static string enemyTrackedPrefix;
    public static event System.Action<HitEvent> enemyKilledEvent;

    /// <summary>
    /// deadInner makes every later call a no-op. base.Die runs before the state becomes Dead, so
    /// the base still sees the previous state. Events fire in this order: instance DeathEvent,
    /// onKillEntity, then the static enemyKilledEvent. Drops and a 0.1 freeze come before
    /// DieRoutine starts.
    /// </summary>
    public override void Die(HitEvent killEvent)
    {
        if (deadInner)
            return;

        deadInner = true;
        base.Die(killEvent);
        state = CHARACTERSTATE.Dead;
        DeathEvent.Invoke(this);
        onKillEntity.Invoke(killEvent);
        enemyKilledEvent?.Invoke(killEvent);

        allDrops.ForEach(d => d.Invoke());
        Freeze(0.1f);

        StartCoroutine(DieRoutine(killEvent));
    }

    /// <summary>
    /// Does nothing without a SaveStateKillableEntity. The found component fills saveState only if
    /// saveState is still unset.
    /// </summary>
    public void SetSaveDataOnDeath()
    {
        if (TryGetComponent(out SaveStateKillableEntity s))
        {
            saveState ??= s;
            if (killsWithPermaDeathAlive)
            {
                saveState.killPermanently = !permadeath;
            }
            saveState.SaveToFile(1);
        }
    }

    public virtual void PlayEnemyDeathSound()
    {
        if (!string.IsNullOrEmpty(stats.sounds.sfxDeath))
        {
            Play(stats.sounds.sfxDeath);
        }
    }

    /// <summary>
    /// Uses the killer's input when the source is a Player, otherwise the singleton player's input.
    /// </summary>
    public void TryChumInTheWater(HitEvent killEvent)
    {
        if (Water.instance)
        {
            Water.instance.TryChum(transform.position, (killEvent.source as Player ?? Player.instance).input, stats.effects.ssVisuals.bubbleColor, ChumObject.ChumReason.Combat);
        }
    }

    /// <summary>
    /// Stops navigation, then plays either the visual fade or the ragdoll routine. A boss killed
    /// outside its origin scene gets an AlwaysDropHandler, reused or added, holding the drop
    /// coroutine. killEvent.source must be non-null for the hitter direction. Mathf.Sign gives 1
    /// for 0.
    /// </summary>
    public virtual IEnumerator DieRoutine(HitEvent killEvent)
    {
        agent.enabled = false;

        if (!stats.ragdollDeath)
        {
            StartCoroutine(DieVisuallyRoutine());
        }
        else
        {
            StartCoroutine(RagdollOrSkyOrDust(killEvent));
        }

        yield return new WaitForEndOfFrame();

        if (isBoss && OriginSceneID.GetOriginSceneID() != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
        {
            AlwaysDropHandler a = GetComponent<AlwaysDropHandler>();
            if (!a)
            {
                a = gameObject.AddComponent<AlwaysDropHandler>();
            }
            a.Initialize(StartCoroutine(SpawnDropsRoutine()));
        }

        int hitterDir = (int)Mathf.Sign(killEvent.source.transform.forward.z);

        var lastBi = 0;

        if (ragDoll)
        {
            // lastBi counts every slot, including null ones, so each reaction index matches its
            // position in bodyInterfaces.
            foreach (var bi in ragDoll.bodyInterfaces)
            {
                if (bi)
                    bi.PlayReaction(hitterDir, lastBi);

                lastBi++;
            }
        }

        yield return null;

        yield return new WaitForSeconds(1f);

        yield return ShowHideKillCR(false);
    }
    
    #region Drops & Valuable Drops
    // Constrain the distance using a vector from origin to current position around the origin
    public static Vector3 ClampMagnitude(Vector3 v, float min, float max)
    {
        var sm = v.sqrMagnitude;
        var l = Mathf.Sqrt(sm);
        if (sm > max * max) return (v / l) * max;
        else return sm < min * min ? (v / l) * min : v;
    }

    /// <summary>
    /// -1 means use GameplaySettings.dropDelay. The delay is split into two halves around
    /// PlaceDropsIntoData: with dropDelay 2, one second passes before the data is set and one
    /// after, and the second half runs only in the active scene. Drops flagged
    /// despawnOnLeavingScene then get their own despawn routine.
    /// </summary>
    public virtual IEnumerator SpawnDropsRoutine(float delayOverride = -1)
    {
        if (destroyMe || !canSpawnDrops) yield break;

        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds((delayOverride == -1 ? GameplaySettings.s.dropDelay : delayOverride) * 0.5f);

        PlaceDropsIntoData();

        // Only actually spawn stuff if this is the current scene
        if (SceneTracker.sceneSingleton && SceneTracker.sceneActive)
        {
            yield return new WaitForSeconds((delayOverride == -1 ? GameplaySettings.s.dropDelay : delayOverride) * 0.5f);

            foreach (DropData drop in dropData)
            {
                // If the drop should despawn while the player is still present, start up another routine to do that
                if (drop.despawnOnLeavingScene)
                {
                    StartCoroutine(NearbyPlayerDespawnerRoutine(drop));
                }
            }
        }
    }

    /// <summary>
    /// The float Range includes both ends and the cast truncates. With (2, 5), 2–4 are typical and
    /// 5 comes only from exactly 5.0.
    /// </summary>
    public int CalculateClipsToDrop()
    {
        int clips;
        if (stats.drops.randomDropClips)
            clips = (int)UnityEngine.Random.Range(stats.clipDrops.x, stats.clipDrops.y);
        else
            clips = (int)stats.clipDrops.x;
        return clips;
    }

    public override bool avoidGunkInPathfinding => true;

    /// <summary>
    /// After 0.5 s, the outline grows from 0 to width 15 over 5 s and then switches off. The last 2
    /// s wait only lengthens the routine.
    /// </summary>
    public IEnumerator DieVisuallyRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        Outline outline = GetComponent<Outline>();
        if (outline)
        {
            outline.OutlineWidth = 0;
            outline.enabled = true;
            DOTween.To(() => outline.OutlineWidth, x => outline.OutlineWidth = x, 15f, 5.0f).SetEase(Ease.InCirc).OnComplete(delegate { outline.enabled = false; });
        }

        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Button for debug to spawn drops
    /// </summary>
    [Button]
    public void SpawnDrops()
    {
        StartCoroutine(SpawnDropsRoutine(0f));
        StartCoroutine(AcquireItemAfterDrop(0f));
    }

    /// <summary>
    /// A scene-wide override replaces all drops with one entry. Otherwise each entry is swapped for
    /// its override, keeping order and count. dropData is overwritten, so a second call looks up
    /// overrides for entries that were already replaced.
    /// </summary>
    public void PlaceDropsIntoData()
    {
        //force override
        if (SceneOverride.s)
        {
            DropData d = SceneManagement.SceneOverride.s.GetEnemyDrops(this);

            if (d != null)
            {
                dropData = new DropData[] { d };
                return;
            }
        }

        //foreach drop we want to check its override
        List<DropData> drops = new List<DropData>();
        foreach (DropData d in dropData)
        {
            if (SceneOverride.s)
            {
                DropData op = SceneManagement.SceneOverride.s.GetOverrideDrops(d);

                if (op != null)
                {
                    drops.Add(op);
                }
                else
                {
                    drops.Add(d);
                }
            }
            else
            {
                drops.Add(d);
            }
        }

        dropData = drops.ToArray();
    }

    public virtual void AcquireItems(float delay = 1f)
    {
        StartCoroutine(AcquireItemAfterDrop(delay));
    }

    public bool droppedHat;

    /// <summary>
    /// Bosses never drop hats, and droppedHat limits this to once. Hats are searched in inactive
    /// children too, and every Hat found becomes an item drop. droppedHat is set only when
    /// dropHatWhenDowned is on.
    /// </summary>
    public virtual void DropHat()
    {
        if (isBoss)
        {
            return;
        }
        if (dropOnDeath.Any(e => e != null) && !droppedHat)
        {
            if (dropHatWhenDowned)
            {
                foreach (GameObject go in dropOnDeath.Where(e => e))
                {
                    Hat hat = go.GetComponentInChildren<Hat>(true);
                    if (hat != null)
                    {
                        Item it = hat.GetComponent<Item>();
                        CreateItemDrop(it, hat.transform, true);
                    }
                }
                droppedHat = true;
            }
        }
    }

    /// <summary>
    /// Bosses keep their objects. Each entry is deactivated.
    /// </summary>
    public void HideOnDeath()
    {
        if (isBoss)
        {
            return;
        }

        for (int i = 0; i < hideOnDeath.Length; i++)
        {
            GameObject toHide = hideOnDeath[i];
            toHide.SetActive(false);
        }
    }

    /// <summary>
    /// Bosses keep theirs. Null entries are skipped.
    /// </summary>
    public void DisableHat()
    {
        if (isBoss)
        {
            return;
        }

        for (int i = 0; i < dropOnDeath.Length; i++)
        {
            GameObject hats = dropOnDeath[i];
            if (hats)
                hats.SetActive(false);
        }
    }

    [Button]
    public override void GetDowned()
    {
        animator.SetTrigger("GetDowned");
    }

    /// <summary>
    /// lookLocked keeps UpdateFacing running even though attacking sets aimSpeedMultiplier to 0,
    /// and in the focus branch it holds dest at this forward.
    /// </summary>
    public void SetLook(Vector3 forward)
    {
        lookLocked = true;
        _forward = forward;
        attacking = true;
    }
    #endregion

    #region UmamiGhost

    /// <summary>
    /// Spawns an umami geode, and sets associated variables. 
    /// </summary>
    public virtual void DropUmami()
    {

        // Without umami ghost data nothing spawns. A ghost spawns crystals at its root. Otherwise
        // only enemies with hasUmami become ghosts and spawn crystals one unit up. p_isUmamiGhost
        // is set before the routine starts, so the routine's isUmamiGhost checks read true on this
        // path too.
        if (stats?.umamiGhost == null)
        {
            return;
        }

        if (isUmamiGhost)
        {
            StartCoroutine(SpawnUmamiCrystalRoutine(Vector3.zero, true));
            return;
        }

        if (!stats.umamiGhost.hasUmami)
            return;
        p_isUmamiGhost = true;
        Debug.Log("Dropping Umami");

        StartCoroutine(SpawnUmamiCrystalRoutine(new Vector3(0.0f, 1.0f, 0.0f), false));
    }

    /// <summary>
    /// Spawns umamiDrops geodes 0.1 s apart under the GameManager transform. For a ghost, material
    /// slots 0 up to specialUmamiRendererAmount minus 1 take the special material; otherwise the
    /// last slot is replaced once per index from specialUmamiRendererIndex to Amount inclusive. The
    /// highlight colour samples the gradient at dropPitch / 8, so pitch 4 reads at 0.5.
    /// </summary>
    public virtual IEnumerator SpawnUmamiCrystalRoutine(Vector3 offset, bool playSFX)
    {
        for (int _ = 0; _ < umamiDrops; _++)
        {
            //Spawn in the umami geode
            yield return new WaitForSeconds(.1f);

            Vector3 position = transform.position + offset;
            GameObject go = Instantiate(stats.umamiGhost.geodeToUse, position, transform.rotation, GameManager.instance.transform);

            StartCoroutine(MoveUmamiGeode(go));

            var goScript = go.GetComponent<UmamiGeode>();

            goScript.dropVolume = stats.umamiGhost.dropFMODVolume;
            goScript.dropPitch = stats.umamiGhost.dropFMODPitch;

            // Non-ghosts with no special renderer amount get geodes but no material change.
            if (stats.umamiGhost.specialUmamiRendererAmount == 0 && !isUmamiGhost)
                continue;


            for (var i = isUmamiGhost ? 0 : stats.umamiGhost.specialUmamiRendererIndex; i < (isUmamiGhost ? stats.umamiGhost.specialUmamiRendererAmount : (stats.umamiGhost.specialUmamiRendererAmount + 1)); i++)
            {

                SkinnedMeshRenderer r = enemyRenderer;
                int oldMatsCount = r.materials.Length;

                Material[] newMats = new Material[oldMatsCount];

                Material[] oldMats = r.materials;


                for (int j = 0; j < oldMats.Length; j++)
                {
                    newMats[j] = oldMats[j];
                }

                var spikes = stats.umamiGhost.specialMaterial;

                var colorCapColor = stats.umamiGhost.innerColor;

                spikes.SetColor("_TargetColor", stats.umamiGhost.largeMonsterColor);
                spikes.SetColor("_ColorCapColor", colorCapColor);
                spikes.SetColor("_BoundingBoxesColor", stats.umamiGhost.largeMonsterColor);
                oldMats[oldMatsCount - 1].SetColor("_HighlightYellowColor", GameParticles.instance.textColor.Evaluate(goScript.dropPitch / 8));
                spikes.SetFloat("_GlitchPower", 0);

                if (isUmamiGhost)
                {
                    newMats[i] = spikes;
                }
                else
                {
                    newMats[oldMatsCount - 1] = spikes;
                }

                r.materials = newMats;
            }

        }
    }
    #endregion

    /// <summary>
    /// Sweeps a 2-unit sphere 4 units along the horizontal facing against the Level, Water and
    /// Character Controller layers. The result is true only while aggro and grounded.
    /// </summary>
    public bool obstacleInFace
    {
        get
        {
            return aggro && controller.isGrounded && Physics.SphereCast(transform.position, 2f, forward.XZ(), out RaycastHit info, 4f, LayerMask.GetMask("Level", "Water", "Character Controller"));
        }
    }

    public void GetParriedDebug()
    {
        GetParried(new HitEvent
        {
            damage = 75,
            damageType = HitEvent.DAMAGETYPE.PARRY,
            poiseMulti = -2,
            hitSFX = DEFAULT_MATERIAL_IMPACT_SFX,
            contactPoint = transform.position,
            source = Player.instance
        });
    }

    /// <summary>
    /// Marks the enemy as airborne-controlled before starting the parry routine, so PhysicsUpdate
    /// disables the agent on the next step.
    /// </summary>
    public override void GetParried(HitEvent e)
    {
        isAirborneEnemyControlled = true;
        StartCoroutine(AirborneParryRoutine(e));
    }

    /// <summary>
    /// Screen shake is 40 over the distance to the player, clamped to 0–10. At 8 units it is 5; at
    /// 2 units, 20 is clamped to 10. The spark object is removed after 3 seconds.
    /// </summary>
    public virtual void PlayBlockEffect(HitEvent e)
    {
        Player.instance.OnSuccessfulHit(e);
        GameObject debris = GameObject.Instantiate(GameParticles.instance.laserParticles, e.contactPoint, Quaternion.LookRotation(-forward.XZ()));
        debris.transform.forward = -forward.XZ();
        StartCoroutine(KillAfter(debris, 3));
        GameParticles.ColorParticles(debris, GameParticles.instance.tangerineSparkle);
        CameraController.instance.ScreenShake(Mathf.Clamp(40 / (transform.position - Player.instance.transform.position).magnitude, 0, 10), 0.5f);
    }

    public static float GetDamageShakeAmount(HitEvent e)
    {
        // At damage 3 and zoom 0 this gives 0.02. At damage 30, 0.2 is clamped down to 0.065.
        return Mathf.Clamp((Mathf.Abs(e.damage) + e.impactZoom) / 15f * 0.1f, 0.005f, 0.065f);
    }

    public override void TakeSelfKnockback(Entity otherEntity, float knockbackAmount, bool cancelLunge = false)
    {
        // Knockback below 0.0001, or within 0.25 s of the last one, is ignored. So is knockback
        // while hooked or holding a hook.
        if (knockbackAmount <= 0.0001f || lastKnocked + 0.25f > Time.time) //Do not process knockback for knockback less than 0
            return;

        if (isControllingHooked || loadedHook != null)
            return;

        base.TakeSelfKnockback(otherEntity, knockbackAmount, cancelLunge);
    }


    /// <summary>
    /// Hits on dead enemies are rejected. A parry by the player this frame zeroes the poise
    /// multiplier on the event passed on.
    /// </summary>
    public override bool ProcessHitEvent(HitEvent e)
    {
        if (state == CHARACTERSTATE.Dead)
            return false;

        if (Player.instance.parriedThisFrame)
            e.poiseMulti = 0;
        return base.ProcessHitEvent(e);
    }

    //Returns true if the hit event's hitter is the target of this crab (should be used for oneShot attacks)
    public bool IsTargetCrab(HitEvent e)
    {
        // All three must hold: the source is the player's aggro target, the player is not moving
        // backward, and this enemy is the player's focus target.
        return e.source == Player.instance.aggroTarget && Player.instance.directional != Directional.Backward && Player.instance.focusTarget == this;
    }
    
    /// <summary>
    /// Prey hits pick the charged or normal sound by hit weight and bump the shared streak counters
    /// before setting them. All three time parameters get the same Time.time. Other hits play the
    /// not-prey sound only.
    /// </summary>
    public void PlayDamagedSound(HitEvent e, int comboIndex = 0)
    {
        if (IsTargetCrab(e))
        {
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("Comboing", Player.instance.directional == Directional.Forward ? 1 : 0);

            if (e.hitWeight == HITWEIGHT.HEAVY)
            {
                Play(stats.sounds.sfxBeingChargedAttacked);
            }
            else
            {
                Play(stats.sounds.sfxBeingAttacked, comboIndex);
            }

            var time = Time.time;
            FMODUnity.RuntimeManager.StudioSystem.setParameterByNameWithLabel("HitBossAndCrustaceanEnemy", ""+(++CrustaNoises.s.instHitBossAndCrustaceanEnemy));
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("HitBossAndCrustaceanEnemyStreak", ++CrustaNoises.s.instHitBossAndCrustaceanEnemyStreak);
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("HitBossAndCrustaceanEnemyStreakBossClawTime", time);
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("HitBossAndCrustaceanEnemyStreakBossSpearTime", time);
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("HitBossAndCrustaceanEnemyStreakEnemyWithSpear", time);
        }
        else
        {
            Play(stats.sounds.sfxBeingAttackedNotPrey);
        }
    }

    public Coroutine aimAtTargetRoutine;

    /// <summary>
    /// stopAimingAt stores the duration before the routine starts.
    /// </summary>
    public void ForceAimAtTarget(float time)
    {
        this.stopAimingAt = time;
        StartCoroutine(this.ForceAimAtTargetRoutine(time));
    }

    /// <summary>
    /// Only the first knockback in a frame goes to the base. A later one in the frame that
    /// lastKnockCount marks is added only when it points 90 degrees or more away from that first
    /// one: east then north is kept, east then north-east is dropped.
    /// </summary>
    public override void ApplyKnockback(Vector3 knockback)
    {
        if (Time.frameCount - lastKnockCount == 0)
        {
            if(Vector3.Angle(knockback, storeKnockback) >= 90) 
                currentFrameKnockback += knockback;

            return;
        }

        currentFrameKnockback += knockback;

        storeKnockback = knockback;

        base.ApplyKnockback(knockback);
    }

    /// <summary>
    /// Aiming freezes and is forced for the whole duration. With time 3, forcing may end at 2 s if
    /// no focus target is held, and always ends at 3 s when aim speed returns to 1.
    /// </summary>
    public IEnumerator ForceAimAtTargetRoutine(float time)
    {
        this.aimSpeedMultiplier = 0;
        this.forceAimAtTarget = true;
        yield return new WaitForSeconds(time - 1f);
        if (!this.hasFocusTarget)
        {
            this.forceAimAtTarget = false;
        }
        yield return new WaitForSeconds(1f);
        this.forceAimAtTarget = false;
        this.aimSpeedMultiplier = 1;
    }

    public override void TestStunEnd()
    {
        base.TestStunEnd();
    }
    [ContextMenu("Poise Break")]
    public void PoiseBreak()
    {
        if(isBoss)
        {
            state = CHARACTERSTATE.Normal;
            canTakePoiseDamage = false;
            currentPoise = maxPoise;
        }
    }
    /// <summary>
    /// Bosses stop every coroutine on this component, ForceAimAtTargetRoutine included, drop to
    /// Poise state and lose their held octo hook when the spear is not loaded. Non-bosses are
    /// pushed away from the player by at most 30: a limit of 50 gives 30. Both start a 3 s
    /// cooldown.
    /// </summary>
    public void PoiseBreak(HitEvent e)
    {
        if (isBoss)
        {
            StopAllCoroutines();
            state = CHARACTERSTATE.Poise;
            canTakePoiseDamage = false;
            currentPoise = 0;
            attacking = false;
            lungeCoolDownTime = 3;
            dangerousToThePlayer = false;
            animator.ResetTrigger("attack");
            _agent.isStopped = false;

            //attempt to get spear out of hand
            if(spearInHand && !spear.loaded)
            {
                octo_hook_script octoHook = spearInHand.GetComponent<octo_hook_script>();
                if(octoHook != null)
                {
                    octoHook.destroy();
                }
            }
            PlayAnimationClip(stats.states.poiseBreakClip, false);
            StartCoroutine(PoiseBreakCoolDown(3));
        }
        else
        {
            onSuccessfulHit.Invoke();
            state = CHARACTERSTATE.Poise;
            canTakePoiseDamage = false;
            currentPoise = 0;
            knockbackDirection = (transform.position - Player.instance.transform.position).FlattenZ().normalized * Mathf.Min(stats.behavior.knockbackMagnitudeLimit, 30);
            StartCoroutine(PoiseBreakCoolDown(3));
        }
    }

    /// <summary>
    /// Bosses and gibbed enemies never take poise damage, nor does anyone while canTakePoiseDamage
    /// is false. With a poise bar, 10 poise minus 4 leaves 6 and returns false, and minus 12
    /// reaches -2 and breaks. Without a bar, any amount, even 0, breaks at once.
    /// </summary>
    public bool TryTakePoiseDamage(float poiseDamage, bool canPoiseBreak = true)
    {
        if (isBoss || state == CHARACTERSTATE.Gibbed)
            return false;


        if (canTakePoiseDamage)
        {
            if (stats.behavior.hasPoiseBar)
            {
                currentPoise -= poiseDamage;
                lastTookPoiseDamage = Time.time;
                Debug.Log("Just took this poise damage: " + poiseDamage);
                if(currentPoise <= 0 && canPoiseBreak)
                {
                    PoiseBreak(new HitEvent());
                    return true;
                }
                
                return false;
            }
            else
            {
                PoiseBreak(new HitEvent());
                return true;
            }
        }
        return false;
    }

    public void SetPoise(float poise)
    {
        currentPoise = poise;
    }

    public bool TryTakePoiseDamage(HitEvent e, float multi = 1f)
    {
        // An override result wins outright. A negative poiseMulti forces a break. Both call
        // PoiseBreak directly, skipping the boss and canTakePoiseDamage checks. Otherwise damage
        // 20 at multiplier 0.5 deals 10 poise.
        bool? result = e.poiseBreakOverride();

        if (result.HasValue)
        {
            if (result == true)
                PoiseBreak(e);

            return result.Value;
        }


        if (e.poiseMulti < 0)
        {
            PoiseBreak(e);
            return true;
        }
        return TryTakePoiseDamage(e.damage * e.poiseMulti * multi);
    }

    /// <summary>
    /// Only bosses hit by a source carrying a Bubble react. Each child of the first child must
    /// carry a Boss component, as its state is set to Normal before FriendlyAlly runs for 5.
    /// </summary>
    public void Footstool(HitEvent e)
    {
        if(isBoss)
        {
            if(e.source.GetComponent<Bubble>() != null)
            {
                StopAllCoroutines();
                state = CHARACTERSTATE.Normal;
                attacking = false;
                for (int i = 0; i < transform.GetChild(0).childCount; i++)
                {
                    transform.GetChild(0).GetChild(i).GetComponent<Boss>().state = CHARACTERSTATE.Normal;
                }
                StartCoroutine(FriendlyAlly(5));
            }
        }
    }

    /// <summary>
    /// Only a fully drained poise moves the enemy into Poise state.
    /// </summary>
    public virtual void ProcessStun(HitEvent e)
    {
        if(currentPoise <= 0) { 
            state = CHARACTERSTATE.Poise;
        }
    }

    public float GetCurrentPoise()
    {
        return currentPoise;
    }

    public float GetMaxPoise()
    {
        return maxPoise;
    }

    public float lastParried;
    public static readonly Type[] NotCrabs;
    public const string DEFAULT_MATERIAL_IMPACT_SFX = "Player/Impacts/Material_Impact_Normal";
    public const string BIG_MATERIAL_IMPACT_SFX = "Player/Impacts/Material_Impact_Big";
    public const string Name = "Parried";
    public const string parriedString = "Parried";

    /// <summary>
    /// Prefers the controller and then enemyCollider, using plain C# null checks. The center offset
    /// is added straight to the world position, and 1 unit above the root is used when neither
    /// exists.
    /// </summary>
    public override Vector3 GetCenter()
    {
        var collider = controller ?? enemyCollider;

        if (collider == null)
        {
            return transform.position + Vector3.up;
        }
        
        return collider.center + transform.position;
    }

    public override Vector3 GetFocusPos(bool useOverride = false)
    {
        // && binds tighter than ||, so the override falls back to the center only when useOverride
        // is also true.
        if (!_hasFocusTransform || focusTransform == null || focusCameraTargetOverridden && useOverride)
        {
            return GetCenter();
        }

        return focusTransform.position;
    }

    public Vector3 GetHealthBarPos()
    {
        if (healthbarTransform != null)
            return healthbarTransform.position;
        return transform.position;
    }

    public override void OnSetHealth(float health)
    {
    }

    public void ResetLedgeAvoidance()
    {
        timeFacedCliff = 0;
        currentLedgeAvoidanceDistance = defaultLedgeAvoidanceDistance;
        currentLedgeAvoidanceHeight = defaultLedgeAvoidanceHeight;
        chaseSpeedMultiplier = 1;
    }

    /// <summary>
    /// Leaves both static lists and notifies listeners, so no list keeps a destroyed enemy.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        allEnemies.Remove(this);
        activeEnemies.Remove(this);
        entityDestroyed?.Invoke(this);
    }

    /// <summary>
    /// CharacterController keeps its own position state, so it is switched off while the transform
    /// is set and switched back on after.
    /// </summary>
    public void Teleport(Vector3 position)
    {
        controller.enabled = false;
        transform.position = position;
        controller.enabled = true;
    }

    /// <summary>
    /// Moves to the nearest NavMesh point within radius of the target and stays put when none is
    /// found. Reading aggroTargetPosition has its usual side effects.
    /// </summary>
    public void WarpToAggroTarget(float radius)
    {
        if (NavMesh.SamplePosition(aggroTargetPosition, out NavMeshHit hit, radius, NavMesh.AllAreas))
        {
            controller.enabled = false;
            transform.position = hit.position;
            controller.enabled = true;
        }
    }

    /// <summary>
    /// Objects tagged leviathan are never frozen.
    /// </summary>
    public void Freeze(float freezeMulti = 1f, float hitPause = 0f, float slowdownAmount = 0.5f)
    {
		if (tag == "leviathan") { return; }
		StartCoroutine(FreezeCoR(freezeMulti, hitPause, slowdownAmount));
    }

    public override void OnSuccessfulHit(HitEvent e)
    {
        base.OnSuccessfulHit(e);
    }

    [ButtonAttribute("Aggro")]
    public void ForceAggro()
    {
        if (!aggro)
            Aggro();
    }

    /// <summary>
    /// An empty impactSound falls back to DEFAULT_IMPACT_SOUND. The sound is attached to the
    /// renderer's object.
    /// </summary>
    public override void TryPlayImpactSound(HitEvent e)
    {
        FMODUnity.RuntimeManager.PlayOneShotAttached(stats.sounds.impactSound == "" ? DEFAULT_IMPACT_SOUND : stats.sounds.impactSound, enemyRenderer.gameObject);
    }

    /// <summary>
    /// Spearable only when not destroyed, spear-targetable and spearable, and in a state other than
    /// Coop, Spearred, Stunned or Normal.
    /// </summary>
    public bool CurrentlySpearable()
    {
        return !destroyMe && canBeTargetedWithSpear && canBeSpeared && state != CHARACTERSTATE.Coop && state != CHARACTERSTATE.Spearred && state != CHARACTERSTATE.Stunned && state != CHARACTERSTATE.Normal;
    }

    /// <summary>
    /// For allies, the original shared materials are saved once the saved list is shorter than the
    /// renderer's. Then each entry of stats.sharedMaterials is overwritten in place: a ghost's slot
    /// 1, or its only slot, gets the inactive ghost material and the rest get ally materials, each
    /// told the player's position. Non-allies get the saved materials back if any were saved.
    /// </summary>
    public void UpdateGhostMaterial()
    {
        if (isAlly)
        {
            if (oldMaterials == null || oldMaterials.Count < enemyRenderer.materials.Length)
            {
                oldMaterials.Clear();
                foreach (var material in enemyRenderer.sharedMaterials)
                {
                    oldMaterials.Add(material);
                }
            }
            var materials = stats.sharedMaterials;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = isUmamiGhost && (i == 1 || materials.Length == 1) ? stats.inactiveUmamiGhostMaterial : stats.GetActiveAllyMaterial(i);
                Material material = materials[i];
                if (material)
                    materials[i].SetVector("_PlayerPosition", Player.instance.transform.position);
            }

            enemyRenderer.sharedMaterials = materials;
        }
        else if (oldMaterials.Count > 0)
        {
            enemyRenderer.sharedMaterials = oldMaterials.ToArray();
        }
    }

    public override float poiseBreakTime => isBoss ? 0.1f : 2.5f;

    public override float GetFishingSuccessTime()
    {
        return stats.behavior.secondsUntilYouCanClickFish;
    }

    #region ICullable
    /// <summary>
    /// Past the distance threshold the health bar hides. Within it, the bar shows only if the
    /// EnemyHealthBars setting is on; otherwise it is left as it is.
    /// </summary>
    public void SetCullByDistanceThresholdPassed(bool distanceThresholdPassed)
    {
        if (distanceThresholdPassed)
        {
            healthbarTransform?.gameObject.SetActive(false);
        }
        else if (UserSettings.GetBool("EnemyHealthBars"))
        {
            healthbarTransform?.gameObject.SetActive(true);
        }
    }

    public Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Bosses, allies and inactive objects are left out of distance culling.
    /// </summary>
    public bool ShouldBeInCullableList => gameObject.activeInHierarchy && !isBoss && !isAlly;
    #endregion
}
