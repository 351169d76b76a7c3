/*
 * Controls the player crab. Update reads input into InputDirection and fires jumps, dodges,
 * attacks, spear throws, interactions and shell abilities. FixedUpdate turns InputDirection into
 * forces and drag on the rigidbody, but noclip, a dodge, a grapple or a climb each take over
 * movement first and skip the walking. hasControl gates the reading of input and Jump, Dodge and
 * TryHeavyAttack; input locks, cutscenes and death each clear it. Status effects sit in a
 * dictionary keyed by source and are matched by key or by comma-separated tag. Awake sets instance
 * and list, and the static helpers read instance, so they need a live player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class Player : Character
{
    public enum PlayerState { Normal, Glide, Climb, Swim, Dead }
    public enum PhysicsMode { NORMAL, NOCLIP }
    public enum InputActions { MOVE_HORIZONTAL, MOVE_VERTICAL, JUMP, ATTACK }
    public enum TriggerType { None }
    public static bool drillZoom;
    /// <summary>
    /// GetComponent runs on every read; the result isn't cached.
    /// </summary>
    public ComponentsController ComponentsController { get { return GetComponent<ComponentsController>(); } }

    /// <summary>
    /// A queued action. The first constructor builds the empty melee default; the second fills
    /// every attack field. BufferAction marks it active when it is stored.
    /// </summary>
    [Serializable]
    public class BufferedAction
    {
        public enum ACTIONTYPE { MELEE, SPEAR }
        public ACTIONTYPE bufType;
        public string attackChain;
        public bool active;

        public BufferedAction(ACTIONTYPE type, string chain)
        {
            bufType = type;
            attackChain = chain;
        }

        // A melee attack chained on from the last one (PlayerAttackBehavior)
        public Attack.AttackType attackType;
        public int attackTollGiver;
        public Attack.TriggerMode attackTriggerMode;
        public Entity target;
        public float bufferedTime, expireTime, attackSpeed = 1f;

        public BufferedAction(Attack.AttackType attackType, string chain, int tollGiver, Attack.TriggerMode triggerMode, Entity target, float bufferedTime, float expireTime, float attackSpeed)
        {
            this.attackType = attackType;
            attackChain = chain;
            attackTollGiver = tollGiver;
            attackTriggerMode = triggerMode;
            this.target = target;
            this.bufferedTime = bufferedTime;
            this.expireTime = expireTime;
            this.attackSpeed = attackSpeed;
        }
    }

    [Serializable]
    public class Buffs { public int fork, shell, boldness; }

    [Serializable]
    public class AudioBoldnessData
    {
        public float lastDodgeAttemptTime;
        public int lastAirHit, powerOn;
    }

    [Serializable]
    public class BatteryData { public EventReference absorbSFX, hurtSFX; }

    [Serializable]
    public class PlatformData { public float lastJump = float.NegativeInfinity; }

    [Serializable]
    public class UmamiMeter
    {
        public float umami, reservedUmami;
        /// <summary>
        /// SetUmamiMax recomputes this from the upgrade level, and ChangeUmami clamps umami to it.
        /// </summary>
        public int maxUmami = 100;
    }

    // Where and facing where the player comes back after dying
    public class RespawnData
    {
        public Vector3 position, forward;

        /// <summary>
        /// If no forward is passed, it is the zero vector.
        /// </summary>
        public RespawnData(Vector3 position, Vector3 forward = default)
        {
            this.position = position;
            this.forward = forward;
        }
    }

    public static Player instance;
    public static Action<Shell> onShellChange;
    public static bool GOT_EM_MOMENT_STATIC;
    public static bool gloryKill;
    public static bool isControllable = true;
    public static bool playerDying;
    public static bool cutsceneContentsHidden;
    public static Transform lastCheckPoint;
    public static List<Player> list = new List<Player>();
    /// <summary>
    /// Also true when there is no player, so callers can test it before touching instance.
    /// </summary>
    public static bool controlsDisabled { get { return instance == null || !instance.hasControl; } }
    /// <summary>
    /// Both read instance directly, so they need a live player.
    /// </summary>
    public static Vector3 pos { get { return instance.transform.position; } }
    public static Vector3 position { get { return instance.transform.position; } }

    public static Vector3 GetPlayerChestPosition()
    {
        return instance.Center;
    }

    public static Vector3 GetPlayerHeadPosition()
    {
        // Without a Head transform the head is half a playerHeight above Center: with a height of
        // 1, 0.5 units up along the crab's up.
        return instance.Head != null ? instance.Head.position : instance.Center + instance.transform.up * instance.playerHeight * 0.5f;
    }

    [Header("References")]
    public PlayerStats playerStats;
    // The shell nest it carries (its shell, battery and UI spot)
    public ShellNest nest;
    // The state it is held in (bound in a cutscene's grip): its controls stay locked until it is set back to null
    public BindState bindState;

    /// <summary>
    /// stateTimer takes the bind's duration, or 0 on release.
    /// </summary>
    public void SetState(BindState state)
    {
        bindState = state;
        controlsLocked = state != null;
        stateTimer = state != null ? state.duration : 0;
    }

    public ItemEffectDatabase itemDatabase;
    public PlayerInputRewired input;
    public new Collider collider;
    public Animator animator;
    public CameraController cameraController;
    public Transform Head, targetTransform, impactTransform, mouthTransform, OverChestControlNode, cameraParentHolder, root, spearHandVisual, grabTransform;
    public ClimbDetector climbDetector;
    public StairDetector stairDetector;
    public GrabRadius grabRadius;
    // Runs the worn shell's ability
    public TechHolder techHolder;

    [Header("Spear")]
    public LayerMask lineOfSightLayerMask = ~0;
    public bool printRaycastDebug;
    public float playerHeight = 1f;
    public RaycastHit currentRaycastHit;
    public PlayerSpear currentSpear;
    public SpearTech spearTech;
    public bool throwingSpear, retractingSpear, isGrappling, spearFishing;
    public List<Entity> spearThrowingTargets = new List<Entity>();

    [Header("View")]
    public GameObject forkItemPrefab;
    public GameObject mapItemPrefab, boldnessBurst, spearProjectile, soulProjectile, knifeProjectile, arrowProjectile;
    public EventReference goopHitSound, badHitSound, pocketShellMove, pocketShellSFXStruct;
    public List<ParticleSystem> powerParticles = new List<ParticleSystem>();
    public bool huntersGarb, bladeTamerGarb, hasPowerBuff;
    public int boldnessForPowerBuff = 3;
    public Buffs buffs = new Buffs();
    public AudioBoldnessData audioBoldnessData = new AudioBoldnessData();
    public BatteryData batteryData = new BatteryData();
    public PlatformData platformData = new PlatformData();
    public AttackData attackData = new AttackData();
    PlayerMotionState _stateMachine;

    [Header("State")]
    public PlayerState pState;
    public PhysicsMode physicsMode;
    public Shell shell, carriedShell;
    // A hammer is worn as a shell
    public Shell hammer { get { return shell != null && shell.isHammer ? shell : null; } }
    public GameObject currentShell;
    public Transform comboShell;
    public Shell movementAbility;
    // The stowaways riding the shell, and which of them acts
    public int activePassenger;
    public List<PassengerBehaviour> passengers = new List<PassengerBehaviour>();
    public Max max;
    public readonly GameProgressTracker progressTracker = new GameProgressTracker();
    public int canUseShell;
    // The shell spells the moon snail gives, in order, and the highest one the player holds
    public enum SpellType { None, Return, Possess }
    public uint manifestDendrite;

    // What the moon snail asks for the next shell use, doubling each time
    public static int ShellPriceByInt(int shells)
    {
        // Each extra shell doubles the price: 0 shells cost 100, 1 costs 200 and 3 cost 800. C#
        // uses the shift count mod 32, and large counts overflow int.
        return 100 << shells;
    }

    public bool controlsLocked, inputLocked, inCutscene, respawning, isNoClipMode, Underwater, isSwimming, walliding, emoting, interrupted;
    public bool blocking, nakedBlocking, swappingShell, canBlock = true, _drinking, _grabbingItem, inDodge, stepbackDodge, dodgeInvincibility;
    public bool isAttacking, beingSoftDamage, _alertLocationDefault, dontSetChain, hasHeldThing, hasEgg, hasHackysack, crouching, parriedThisFrame;
    public bool shouldCheckMouseRaycast, onlyUseGameViewpinputs, isMouseKeyboard, wasStartedInCollider, damagedByConsumableHitData, unparrionable, isSuperPoised;
    public UmamiMeter umamiMeter = new UmamiMeter();
    public BufferedAction _bufferedAction = new BufferedAction(BufferedAction.ACTIONTYPE.MELEE, "");
    public Drag dragMode;
    public bool forceBleach;
    public bool inMeleeSafeZone; // Set by the zones where bosses can't reach the player in melee
    public float corruption, poise, maxPoise = 100f, poisePlushieDamageMultiplier = 1f, bleachTime, bleachLinger, blendTime = 0.1f, climbingMotionRate = 1f, glideStartHeight, stateTimer;
    public int forkType, forkLevel, barbedHookLevel, umamiLevel, heartkelpLevel, heartkelpUnlocked, currentHealthLevel, side, blocksCount, wallet, clips, powerLevel, stateNum;
    public int atk, def, res, resTech, atkTech, luck, judgement, higherUp, overallLevel;
    public Vector3 InputDirection;
    public Vector3 facingForward;
    public Transform currentCheckPoint;
    public GameObject model;
    public Cloth clothGothic; // The cloak, blown by updrafts
    public Entity focusTarget;
    public Hurtbox bodyCollider;
    public StatBlock.GameStat healthStat = new StatBlock.GameStat(StatBlock.TYPE.PERSONAL, StatBlock.STAT.HEALTH, "Health", "HP");
    public bool _prone, stole;
    // The attack being made (PlayerAttackBehavior) and the effects every attack carries
    public Attack activeAttack;
    public Attack.TriggerMode triggerMode;
    public List<StatusEffect> bonusAttackClips = new List<StatusEffect>();

    // An attack's noise: the enemies in earshot turn on the player
    public void AlertSoundEmitters()
    {
        // The flag arms one alert, and it is cleared here, so each time it is set it alerts once.
        if (!_alertLocationDefault) return;
        _alertLocationDefault = false;
        // Every Enemy found through the parents of a collider within 10 units is set to aggro. An
        // enemy with several colliders in range is set more than once.
        foreach (Collider c in Physics.OverlapSphere(transform.position, 10f))
            if (c.GetComponentInParent<Enemy>() is Enemy e) e.aggro = true;
    }

    // Confusion, given or cured by a shell's twinkle
    public Player confusionComponent { get { return this; } }
    /// <summary>
    /// HasStatus matches keys and tags, so any effect tagged confused counts, whatever its source.
    /// </summary>
    public bool isConfused { get { return HasStatus("confused"); } }

    public void SetConfusionEffect()
    {
        // The tag is also the source key, so a second call replaces the first effect instead of
        // stacking.
        ReceiveStatusEffect("confused");
    }

    public void CureConfusionEffect()
    {
        // Removes every effect keyed or tagged confused, from any source.
        RemoveStatusEffect("confused");
    }

    public readonly Dictionary<string, StatusEffect> receivedStatusEffects = new Dictionary<string, StatusEffect>();
    public readonly PlayerMonoBehaviourActions PlayerActions = new PlayerMonoBehaviourActions();

    float lastJumpTime = float.NegativeInfinity;
    float dodgeEndTime, dodgeInvincibilityEndTime, lastDodgeTime = float.NegativeInfinity;

    public override bool isPlayer { get { return true; } }
    public override TEAM team { get { return TEAM.Player; } }
    /// <summary>
    /// Dodge invincibility or noclip makes the player undamageable.
    /// </summary>
    public override bool canBeDamaged { get { return !dodgeInvincibility && !isNoClipMode; } }
    public override bool canBeGrabbed { get { return !dead; } }

    public float umami
    {
        get
        {
            return umamiMeter.umami;
        }
        set
        {
            umamiMeter.umami = value;
        }
    }

    public float angle { get { return transform.eulerAngles.y; } }
    public bool alive { get { return !dead; } }
    public bool attacking { get { return isAttacking || _attacking; } }

    public bool controlLocked
    {
        get
        {
            return controlsLocked;
        }
        set
        {
            controlsLocked = value;
        }
    }

    /// <summary>
    /// The state machine is built on first read and reused after that.
    /// </summary>
    public new PlayerMotionState state { get { return _stateMachine ??= new PlayerMotionState(this); } }
    /// <summary>
    /// A new object is built on each read, so changes to it don't reach the player.
    /// </summary>
    public CombatBuffsState combatBuffsData { get { return new CombatBuffsState { isDrinking = _drinking }; } }
    public bool isInCutscene { get { return inCutscene; } }

    public bool IsPlayingKril()
    {
        return !isNoClipMode; // The crab is played, not the no-clip camera
    }

    /// <summary>
    /// Any one of the five flags removes control: static isControllable, controlsLocked,
    /// inputLocked, inCutscene or dead.
    /// </summary>
    public bool hasControl { get { return isControllable && !controlsLocked && !inputLocked && !inCutscene && !dead; } }
    public bool playerControlsActive { get { return hasControl; } }
    public bool currentlyGrounded { get { return onGround; } }
    // The player's own colliders, which rolling enemies pass through
    public Collider[] nodeLayers { get { return GetComponentsInChildren<Collider>(); } }

    public List<Bumper> nearestBumpers { get {
        // Copies the static bumper list and sorts it nearest first by squared distance. The order
        // is the same as with true distance, and no square root is needed. Each read allocates and
        // sorts a new list.
        var list = new List<Bumper>(Bumper.allBumpers);
        list.Sort((a, b) => (a.transform.position - transform.position).sqrMagnitude.CompareTo((b.transform.position - transform.position).sqrMagnitude));
        return list; } }

    public PlayerSpear spear { get { return currentSpear; } }
    public Entity entity { get { return this; } }
    public PlayerView pv { get { return GetView(); } }
    public EntityStatusEffects entityStatusEffects { get { return statusEffects; } }
    public Vector3 focusPos { get { return focusTarget != null ? focusTarget.GetFocusPos(true) : GetFocusPos(true); } }
    public Transform playerTr { get { return transform; } }
    public PlayerInputRewired UnityButtonInput { get { return input; } }
    public PlayerData playerData { get { return PlayerData.Instance; } }
    public float maxSpearDistance { get { return playerStats.maxSpearRange; } }
    public LayerMask selectionLayerMask { get { return playerStats.spearHitMask; } }
    public float jumpStrength { get { return playerStats.grapplePointLaunchSpeed; } }
    public float airMinDescent { get { return playerStats.minGrapplePointDescent; } }
    public float maxVerticalTargetingDistance { get { return playerStats.maxGrapplePointVerticalTargetingDistance; } }
    public AnimationCurve swingCurve { get { return playerStats.grapplePointSwingCurve; } }

    public Vector3 Center
    {
        get
        {
            // Without a collider, the center is taken half a playerHeight above the transform.
            return collider != null ? collider.bounds.center : transform.position + transform.up * playerHeight * 0.5f;
        }
    }

    /// <summary>
    /// Health is rounded up: 2.1 health shows as 3 segments.
    /// </summary>
    public int currentSegments { get { return Mathf.CeilToInt(health); } }
    public float maxHp { get { return startingHealth; } }

    // The water post-processing shows while the player is underwater
    public void UpdateWaterPP(bool underwater)
    {
        GUIManager.instance.waterPP.weight = underwater ? 1f : 0f;
    }

    public override void Awake()
    {
        // base.Awake runs first, and InitializeHealth runs last, after every reference is found.
        // Each reference left empty in the inspector is searched for on the player or its
        // children.
        base.Awake();
        instance = this;
        list.Add(this);
        if (collider == null) collider = GetComponent<Collider>();
        if (input == null) input = GetComponent<PlayerInputRewired>();
        if (groundDetector == null) groundDetector = GetComponentInChildren<GroundDetector>();
        if (ledgeDetector == null) ledgeDetector = GetComponentInChildren<LedgeDetector>();
        if (climbDetector == null) climbDetector = GetComponentInChildren<ClimbDetector>();
        if (stairDetector == null) stairDetector = GetComponentInChildren<StairDetector>();
        if (animator == null) animator = GetComponentInChildren<Animator>();
        if (grabRadius == null) grabRadius = GetComponentInChildren<GrabRadius>();
        // grabRadius and spearTech get a back-reference to this player.
        if (grabRadius != null) grabRadius.player = this;
        if (techHolder == null) techHolder = GetComponentInChildren<TechHolder>();
        if (spearTech == null) spearTech = new SpearTech();
        spearTech.player = this;
        InitializeHealth();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        list.Remove(this);
        // instance is cleared only if it is this player, so a newer player that set instance keeps
        // it.
        if (instance == this) instance = null;
    }

    public PlayerView GetView()
    {
        return view as PlayerView;
    }

    public Camera GetCurrentCamera()
    {
        return Camera.main;
    }

    // The keys are read in the player's own Update, outside the entity loops, as what they do may add or remove entities
    public void Update()
    {
        // Runs before the control check, so invincibility time counts down even while control is
        // off.
        UpdateInvincibleTime();
        // The context prompt names the interactable in reach while the player has control
        if (grabRadius != null && GUIManager.instance != null)
            GUIManager.instance.lastInteractableEntity = hasControl ? grabRadius.closestInteractable : null;
        if (!hasControl || input == null)
        {
            // With InputDirection at zero, FixedUpdate stops pushing the crab too.
            InputDirection = Vector3.zero;
            return;
        }
        Vector2 axis = input.GetMovementAxisController();
        Camera cam = GetCurrentCamera();
        // The camera's forward and right are flattened onto the ground plane, so pushing up moves
        // away from the camera whatever its pitch. With no camera, world axes are used.
        Vector3 fwd = cam != null ? Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up).normalized : Vector3.forward;
        Vector3 right = cam != null ? Vector3.ProjectOnPlane(cam.transform.right, Vector3.up).normalized : Vector3.right;
        // Clamped to length 1: a stick at (1,1) gives length 1, not 1.41, so diagonals aren't
        // faster.
        InputDirection = Vector3.ClampMagnitude(fwd * axis.y + right * axis.x, 1f);
        // Noclip takes only the direction; no actions fire.
        if (isNoClipMode) return;
        state.Sync();
        // The spear target is refreshed only while focus is held and the spear hand is shown;
        // otherwise it is cleared to null.
        spearTech.currentSpearTargetResult = input.FocusHeld() && spearHandVisual != null ? spearTech.UpdatePotentialSpearTargetable() : null;
        // A press locks on, and releasing the button ends the focus.
        if (input.FocusPressed()) SetLockOnActive(true, false);
        else if (!input.FocusHeld() && focusTarget != null) EndFocus();
        UpdateAttackWindows();
        // During an attack, a jump or dodge goes through only while canCancelAttack is set;
        // TryHeavyAttack sets it when the attack starts.
        if (input.JumpPressed() && (!isAttacking || attackData.canCancelAttack)) Jump();
        if (input.DodgePressed() && (!isAttacking || attackData.canCancelAttack)) Dodge();
        blocking = canBlock && input.BlockHeld();
        nakedBlocking = blocking && shell == null;
        // During an attack, a new one needs allowCancel, which TryHeavyAttack clears. No attack
        // starts during a dodge.
        if (input.FirePressed() && (!isAttacking || attackData.allowCancel) && !inDodge) TryHeavyAttack();
        // throwingSpear stays set until the cooldown ends, so only one throw runs at a time.
        if (input.AltAttackPressed() && forkLevel > 0 && !throwingSpear && pv != null) StartCoroutine(ThrowSpearRoutine());
        if (input.InteractPressed() && grabRadius != null && grabRadius.closestInteractable != null)
            grabRadius.closestInteractable.Interact();
        if (input.DrinkPressed() && pv != null)
            pv.Drink();
        if (input.ShellAbilityPressed() && shell != null && shell.SHELLSTATS.umamiAbility != null && techHolder != null)
            UseShellAbility();
        if (input.CycleTechniquePressed() && PlayerShell.local != null && GUIManager.instance != null)
            GUIManager.instance.HUD.SwapUmamiTechniques(HUDManager.nonCurrentUmamiTechIndex != -1);
    }

    // The worn shell's ability is its umami attack, run by the tech holder; the tutorials hear of it
    void UseShellAbility()
    {
        UmamiAttack ability = shell.SHELLSTATS.umamiAbility;
        techHolder.InvokeTech(ability);
        EventManager.instance.TriggerShellAbilityUsed(ability.shellTech);
    }

    // The fork flies at the spear target aimed at (or the focused one), else straight ahead; the next throw waits out the cooldown
    IEnumerator ThrowSpearRoutine()
    {
        throwingSpear = true;
        Entity aim = spearTech.currentSpearTarget != null ? spearTech.currentSpearTarget : focusTarget;
        // The direction runs from the feet to the target's spear point and isn't normalized.
        attackData.direction = aim != null ? aim.GetSpearPoint() - state.data.feetLocation : transform.forward;
        pv.ThrowSpear();
        yield return WaitFor(playerStats.throwCooldown);
        throwingSpear = false;
    }

    public void FixedUpdate()
    {
        if (rb == null || dead) return;
        // Noclip flies the crab through walls at the velocity the noclip camera reads from the keys
        if (physicsMode == PhysicsMode.NOCLIP)
        {
            // Noclip moves the transform directly, bypassing forces. SetPhysicsMode has made the
            // body kinematic and turned its colliders off.
            transform.position += GameManager.instance.activeNoClipCam.desiredVelocity * Time.fixedDeltaTime;
            return;
        }
        if (inDodge)
        {
            // Invincibility can end before the dodge does. Until dodgeEndTime, no walking force,
            // drag or cap is applied, so the velocity Dodge set carries the crab.
            if (Time.time >= dodgeInvincibilityEndTime) dodgeInvincibility = false;
            if (Time.time >= dodgeEndTime) { inDodge = dodgeInvincibility = stepbackDodge = false; }
            return;
        }
        // Grappling and climbing move the crab themselves, so walking is skipped.
        if (isGrappling || UpdateClimbing()) return;
        UpdateStairs();
        // The order matters. Ground or air acceleration is scaled while blocking, drinking then
        // replaces it outright, sprinting on the ground adds to whatever is left, and
        // moveTimeScale scales the total.
        float accel = onGround ? playerStats.walkAccelerationRate : playerStats.walkAccelerationRateAir;
        if (blocking) accel *= playerStats.blockAccelerationMultiplier;
        if (_drinking) accel = playerStats.walkAccelerationRateDrinking;
        bool sprinting = input != null && input.SprintHeld() && onGround;
        if (sprinting) accel += playerStats.sprintAccelerationRate;
        accel *= moveTimeScale;
        rb.AddForce(InputDirection * accel, ForceMode.Acceleration);
        Vector3 v = rb.velocity;
        Vector3 flat = new Vector3(v.x, 0f, v.z);
        // The first match wins: climbing, then gliding, then ground drag (standing or moving by
        // input), and air drag otherwise.
        float drag = dragMode == Drag.Climbing ? playerStats.climbDrag : dragMode == Drag.Gliding ? playerStats.glideDrag : onGround ? (InputDirection == Vector3.zero ? playerStats.groundDragStatic : playerStats.groundDragMoving) : playerStats.airDrag;
        // Each step removes drag × dt of the flat speed: a drag of 10 at 0.02 s keeps 80%. The
        // clamp stops the crab, rather than reversing it, once drag × dt passes 1.
        flat *= Mathf.Clamp01(1f - drag * Time.fixedDeltaTime);
        // The air speed cap applies only off the ground and only when it is set above zero.
        if (!onGround && flat.magnitude > playerStats.maxAirControlVelocity && playerStats.maxAirControlVelocity > 0f) flat = flat.normalized * playerStats.maxAirControlVelocity;
        // The hard cap applies everywhere, only when above zero.
        if (playerStats.velocityHardCap > 0f) flat = Vector3.ClampMagnitude(flat, playerStats.velocityHardCap);
        // Vertical velocity is left out of drag and both caps, so falls and jumps keep their
        // speed.
        rb.velocity = new Vector3(flat.x, v.y, flat.z);
        // Custom gravity applies only when the rigidbody's own gravity is off.
        if (!onGround && !rb.useGravity) rb.AddForce(Vector3.down * playerStats.gravity, ForceMode.Acceleration);
        // The crab turns only when it is moving and steering and not blocking, so blocking keeps
        // its facing.
        if (flat.sqrMagnitude > 0.01f && InputDirection != Vector3.zero && !blocking)
        {
            facingForward = InputDirection.normalized;
            // Each step slerps a fraction rate × dt of the way toward the input direction;
            // sprinting uses its own rate.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(facingForward, Vector3.up), (sprinting ? playerStats.viewLerpRateSprinting : playerStats.viewLerpRateWalking) * Time.fixedDeltaTime);
        }
    }

    public void Jump()
    {
        // Needs control, ground or a wall, and timeBetwenJumps since the last jump; a press inside
        // that gap is dropped.
        if (!hasControl || rb == null || (!onGround && !climbing) || Time.time - lastJumpTime < playerStats.timeBetwenJumps) return;
        lastJumpTime = Time.time;
        Vector3 v = rb.velocity;
        // Zeroing the fall speed first gives a fixed jump height, whatever the crab was falling
        // at.
        rb.velocity = new Vector3(v.x, 0f, v.z);
        rb.AddForce((climbing ? playerStats.wallJumpForce : playerStats.jumpForce) * Vector3.up, ForceMode.VelocityChange);
        // A wall jump ends the climb. UpdateClimbing won't start another until timeBetwenJumps has
        // passed since lastJumpTime.
        climbing = false;
        platformData.lastJump = Time.time;
        if (animator != null) animator.SetTrigger("Jump");
    }

    public void Dodge()
    {
        if (!hasControl || rb == null || inDodge || Time.time - lastDodgeTime < playerStats.dodgeCooldown) return;
        lastDodgeTime = Time.time;
        // With no stick input the dodge is a stepback, straight behind the crab, with its own
        // stats.
        stepbackDodge = InputDirection == Vector3.zero;
        Vector3 dir = stepbackDodge ? -transform.forward : InputDirection.normalized;
        bool air = !onGround;
        float speed = stepbackDodge ? playerStats.stepbackDodgeStats.initDodgeSpeed : air ? playerStats.initDodgeSpeedAir : playerStats.initDodgeSpeedMed;
        float time = stepbackDodge ? playerStats.stepbackDodgeStats.dodgeForceTime : air ? playerStats.dodgeForceTimeAir : playerStats.dodgeForceTimeMed;
        int frames = stepbackDodge ? playerStats.stepbackDodgeStats.dodgeInvincibilityFrames : playerStats.dodgeInvincibilityFramesMed;
        // Velocity is replaced, not added to. An air dodge also gets an upward push.
        rb.velocity = dir * speed + (air ? Vector3.up * playerStats.airDodgeUpwardForce : Vector3.zero);
        inDodge = true;
        dodgeInvincibility = frames > 0;
        // Invincibility lasts the frame count in physics steps: 6 frames at 0.02 s is 0.12 s.
        MakeInvincible(frames * Time.fixedDeltaTime);
        dodgeInvincibilityEndTime = Time.time + frames * Time.fixedDeltaTime;
        dodgeEndTime = Time.time + time;
        if (animator != null) animator.SetTrigger("Dodge");
    }

    public void TryHeavyAttack()
    {
        if (!hasControl) return;
        isAttacking = true;
        attackData.direction = InputDirection != Vector3.zero ? InputDirection : transform.forward;
        // A new attack opens its own windows: the clip's events open the cancel and lunge windows, a jump or dodge may cancel it until they close
        attackData.allowCancel = false;
        attackData.canCancelAttack = true;
        attackData.allowLunge = false;
        attackData.forceLunge = false;
        if (animator != null) animator.SetTrigger("Attack");
        StartCoroutine(EndAttackRoutine());
    }

    // The attack's lunge window carries the crab at the focused target, or along the attack when the lunge is forced
    public void UpdateAttackWindows()
    {
        // The crab lunges only while the window is open and either the lunge is forced or there is
        // a focus target.
        if (attackData.allowLunge && (attackData.forceLunge || focusTarget != null))
        {
            currentLungeVector = focusTarget != null ? focusTarget.transform.position - transform.position : attackData.direction;
            // Flattened, so the lunge never lifts or sinks the crab.
            currentLungeVector.y = 0f;
            InitLunge();
        }
        // The window is used up every frame, so it must be opened again for each lunge.
        attackData.allowLunge = false;
        attackData.forceLunge = false;
    }

    IEnumerator EndAttackRoutine()
    {
        // The attack flag clears after a fixed 0.4 s, however long the animation runs.
        yield return WaitFor(0.4f);
        isAttacking = false;
    }

    public bool IsVelocityForward()
    {
        return rb != null && Vector3.Dot(rb.velocity, transform.forward) > 0f;
    }

    public void SetMomentum(float momentum)
    {
        // Keeps the vertical speed and replaces the horizontal with momentum along the facing.
        if (rb != null) rb.velocity = transform.forward * momentum + Vector3.up * rb.velocity.y;
    }

    // What the thrown fork hit: a grapple point launches the crab, an entity holding a fishing game starts that game
    public void SpearHit(Entity hit)
    {
        // A grapple starts only when none is running, and fishing only when none is running.
        if (hit is GrapplePointEntity point && !isGrappling)
            StartCoroutine(GrappleRoutine(point));
        else if (hit is InteractableEntity fished && fished.fishingUI != null && !spearFishing)
            StartCoroutine(SpearFishingRoutine(fished));
    }

    // The crab swings from where it stands to the point's launch point at its launch speed, held under the grapple point
    // by at least its minimum descent where the swing curve is full
    IEnumerator GrappleRoutine(GrapplePointEntity point)
    {
        isGrappling = true;
        // Records the point as a successful target for as long as the swing lasts.
        spearTech.currentSpearTargetResult = new SpearTech.SpearTargetingResult { success = true, target = point };
        SetInputLock(true);
        Vector3 start = transform.position;
        Vector3 end = point.pointToLaunchTo.position;
        Vector3 from = start;
        // time = distance / launchSpeed: 10 units at speed 20 take 0.5 s, which is 25 steps at
        // 0.02 s.
        float time = Vector3.Distance(start, end) / point.launchSpeed;
        // Starts one step in, so the first velocity already heads toward the end. A zero distance
        // runs no steps.
        for (float t = Time.fixedDeltaTime; t <= time; t += Time.fixedDeltaTime)
        {
            Vector3 next = Vector3.Lerp(start, end, t / time);
            // y is held no higher than the point minus minDescent scaled by the curve, so where
            // the curve is 1 the crab hangs the full descent below it.
            next.y = Mathf.Min(next.y, point.transform.position.y - point.minDescent * point.swingCurve.Evaluate(t / time));
            // Velocity is set to cover exactly one step to the next point, and the opposite force
            // cancels gravity so the path holds.
            rb.velocity = (next - from) / Time.fixedDeltaTime;
            rb.AddForce(-Physics.gravity, ForceMode.Acceleration);
            from = next;
            yield return new WaitForFixedUpdate();
        }
        SetInputLock(false);
        isGrappling = false;
    }

    // The fishing game runs on the GUI until FishingUI ends it: landed, lost or timed out; the crab only fishes meanwhile
    IEnumerator SpearFishingRoutine(InteractableEntity fished)
    {
        FishingUI game = fished.fishingUI;
        spearFishing = true;
        SetInputLock(true);
        // The game runs as a coroutine on the GUI manager; this routine only waits for it.
        GUIManager.instance.StartCoroutine(game.FishingGameRoutine(fished));
        // The wait also ends if the game is destroyed.
        yield return new WaitWhile(() => game != null && game.fishingInProgress);
        SetInputLock(false);
        spearFishing = false;
    }

    // The crab climbs a climbable wall or a ledge in the ledge detector's reach that it walks into: pushing on climbs,
    // sideways moves along it, and it clings there against gravity until it lets go on the ground or jumps off (a wall
    // jump); over the top it boosts itself on
    bool UpdateClimbing()
    {
        // 1 when pushing straight at the facing, 0 when pushing sideways, negative when pulling
        // back.
        float push = Vector3.Dot(InputDirection, transform.forward);
        // Not pushing towards a wall, the crab starts no climb: no wall or ledge to look for
        if (!climbing && push <= 0.5f)
        {
            return false;
        }
        // Only the first collider in the climb trigger is checked for a wall behavior.
        ClimbingWallBehavior wall = climbDetector != null && climbDetector.inClimbableTrigger ? ClimbingWallBehavior.GetBehavior(climbDetector.climbColliders[0].gameObject) : null;
        // A height of 9999 or more means no ledge was found, and the ledge's hit must be above the
        // crab's feet.
        bool ledge = ledgeDetector != null && ledgeDetector.GetLedgeHeight(transform.forward, 1f) < 9999f && ledgeDetector.raycastHit.point.y > collider.bounds.min.y;
        bool wasClimbing = climbing;
        // A climb holds while a grabbable wall or ledge is there and timeBetwenJumps has passed
        // since the last jump. It also needs either a push over 0.5 or an ongoing climb off the
        // ground, so a push of 0.3 keeps a climb going but can't start one.
        climbing = ((wall != null && wall.canBeGrappled) || ledge) && Time.time - lastJumpTime > playerStats.timeBetwenJumps && (push > 0.5f || (climbing && !onGround));
        if (!climbing)
        {
            // Letting go while still pushing, as at the top, boosts the crab up and forward.
            if (wasClimbing && push > 0.5f)
                rb.AddForce((Vector3.up + transform.forward) * playerStats.climbBoostForce, ForceMode.VelocityChange);
            return false;
        }
        // Upward speed follows the push, and sideways speed follows the part of the input not
        // along the facing.
        Vector3 climb = Vector3.up * push + Vector3.ProjectOnPlane(InputDirection, transform.forward);
        rb.velocity *= Mathf.Clamp01(1f - playerStats.climbDrag * Time.fixedDeltaTime);
        // -Physics.gravity cancels gravity, and clingForce presses the crab into the wall.
        rb.AddForce(climb * playerStats.climbForce * climbingMotionRate + transform.forward * playerStats.clingForce - Physics.gravity, ForceMode.Acceleration);
        return true;
    }

    // Walking into a step of the stairs the stair detector finds ahead, the crab is raised onto it
    void UpdateStairs()
    {
        // Vertical speed is raised to at least raiseRate, never lowered.
        if (stairDetector != null && onGround && InputDirection != Vector3.zero && stairDetector.TestStair() && StairsBehavior.GetBehavior(stairDetector.forwardCastHitLow.collider) != null)
            rb.velocity = new Vector3(rb.velocity.x, Mathf.Max(rb.velocity.y, stairDetector.raiseRate), rb.velocity.z);
    }

    public void EndFocus()
    {
        // The enemy is told before the target is cleared.
        if (focusTarget is Enemy lost) lost.onLoseFocusEvent?.Invoke(this);
        focusTarget = null;
        // The camera goes back to tracking only if it was focusing.
        if (cameraController != null && cameraController._state == CameraController.CameraState.Focusing) cameraController._state = CameraController.CameraState.TrackingPlayer;
    }

    // Focus the camera on a given target (e.g. an enemy's cutscene); null ends the focus
    public void SetFocusTarget(Entity target)
    {
        if (target == null)
        {
            EndFocus();
            return;
        }
        // onFocusEvent fires only when the target changes.
        if (target != focusTarget && target is Enemy focused) focused.onFocusEvent?.Invoke(this);
        focusTarget = target;
        if (cameraController != null) cameraController._state = CameraController.CameraState.Focusing;
    }

    public void SetLockOnActive(bool active, bool instant)
    {
        // Locking on needs a current spear target; without one, nothing changes.
        if (!active) EndFocus();
        else if (spearTech.currentSpearTarget != null)
        {
            focusTarget = spearTech.currentSpearTarget;
            // This fires onFocusEvent even when the target is already focused.
            if (focusTarget is Enemy focused) focused.onFocusEvent?.Invoke(this);
            if (cameraController != null) cameraController._state = CameraController.CameraState.Focusing;
        }
    }

    public void SetInputLock(bool locked)
    {
        inputLocked = locked;
        // Zeroing the direction stops FixedUpdate's walking force at once.
        if (locked) InputDirection = Vector3.zero;
    }

    //Holds on to a crab at its grab point, blending there over blendTime; the input stays only if keepControl
    public void GrabOntoCrab(Transform grabTransform, Transform grabCameraTransform, Crab crab, float blendTime, bool keepControl)
    {
        SetInputLock(!keepControl);
        // The body is made kinematic so physics won't fight the parent. SetParent keeps the world
        // position, and the tween then moves the local position to zero over blendTime.
        rb.isKinematic = true;
        transform.SetParent(grabTransform, true);
        DG.Tweening.ShortcutExtensions.DOLocalMove(transform, Vector3.zero, blendTime);
        if (grabCameraTransform != null) cameraController.AdjustYOffset(grabCameraTransform.position.y);
    }

    public GameObject waypointSphere;

    public static void EnableWaypointSphere()
    {
        // Needs a live instance with a sphere assigned.
        instance.waypointSphere.SetActive(true);
    }

    public static void DisableWaypointSphere()
    {
        instance.waypointSphere.SetActive(false);
    }

    public void TogglePlayerActive(bool active)
    {
        // Deactivating freezes the body and the animator and locks the controls; activating undoes
        // all three.
        controlsLocked = !active;
        if (rb != null) rb.isKinematic = !active;
        if (animator != null) animator.enabled = active;
    }

    public void SetPhysicsMode(PhysicsMode mode)
    {
        physicsMode = mode;
        // In noclip the body is kinematic with no gravity and its colliders off; normal mode
        // reverses all of this. Velocity is zeroed both ways.
        isNoClipMode = mode == PhysicsMode.NOCLIP;
        if (rb != null)
        {
            rb.isKinematic = isNoClipMode;
            rb.useGravity = !isNoClipMode;
            rb.velocity = Vector3.zero;
        }
        foreach (Collider c in physicalColliders) c.enabled = !isNoClipMode;
    }

    public void InitNoClipMode()
    {
        // Reapplies the mode isNoClipMode already holds.
        SetPhysicsMode(isNoClipMode ? PhysicsMode.NOCLIP : PhysicsMode.NORMAL);
        // The noclip camera flies from the crab while noclip is on
        NoClipCam noClipCam = GameManager.instance.activeNoClipCam;
        noClipCam.transform.position = transform.position;
        // The camera is switched on before SetNoClipActive is called, then left active only in
        // noclip.
        noClipCam.gameObject.SetActive(true);
        noClipCam.SetNoClipActive(isNoClipMode);
        noClipCam.gameObject.SetActive(isNoClipMode);
    }

    public void MoveToPosition(Vector3 target, string stateName, float speed)
    {
        StartCoroutine(MoveToPositionRoutine(target, stateName, speed));
    }

    IEnumerator MoveToPositionRoutine(Vector3 target, string stateName, float speed)
    {
        SetInputLock(true);
        if (animator != null && !string.IsNullOrEmpty(stateName)) animator.Play(stateName);
        // Stops once within 0.05 units (0.0025 squared).
        while ((transform.position - target).sqrMagnitude > 0.0025f)
        {
            // Moves the transform directly, not the rigidbody, with input locked until arrival.
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
        SetInputLock(false);
    }

    public void HoldPlayerForRespawn(Vector3 position, Quaternion rotation)
    {
        respawning = true;
        transform.SetPositionAndRotation(position, rotation);
        if (rb != null) rb.velocity = Vector3.zero;
        SetInputLock(true);
    }

    public void HealFull()
    {
        // Heals exactly the missing amount.
        Heal(startingHealth - health, true);
    }

    // KNOCKBACK modifiers add to the percent of knockback the player takes
    public readonly ModifierSource modifierSource = new ModifierSource();

    public override void ApplyKnockback(Vector3 knockback)
    {
        // Modifiers start from 100 percent: a +50 KNOCKBACK modifier gives 150, which is 1.5 times
        // the push. A total below 0 gives no knockback.
        base.ApplyKnockback(knockback * Mathf.Max(0, modifierSource.Apply(ModifierType.KNOCKBACK, 100)) / 100);
    }

    public override void Heal(float healAmount, bool force = false)
    {
        // Clamped at startingHealth.
        health = Mathf.Min(health + healAmount, startingHealth);
    }

    public void ModifyAllHealth(int segments)
    {
        // Lowering the maximum cuts health down to it; raising the maximum doesn't heal.
        startingHealth = segments;
        health = Mathf.Min(health, startingHealth);
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);
        playerDying = true;
        pState = PlayerState.Dead;
        SetInputLock(true);
        // The game takes the death in after the entity loop that dealt the blow: its respawn makes a new player
        GameManager.instance.Invoke(nameof(GameManager.PlayerDied), 0f);
    }

    public override void InitializeHealth()
    {
        base.InitializeHealth();
        playerDying = false;
    }

    public void ReceiveStatusEffect(string source, StatusEffect effect)
    {
        // Keyed by source, so a new effect from the same source replaces the old one; Apply runs
        // each time.
        receivedStatusEffects[source] = effect;
        effect.Apply(this);
    }

    public void ReceiveStatusEffect(GameObject source, StatusEffect effect)
    {
        // The key is the object's name, so objects sharing a name share one slot.
        ReceiveStatusEffect(source.name, effect);
    }

    public void ReceiveStatusEffect(string tags, float time = 0f)
    {
        // tags serves as both the key and the effect's tags.
        ReceiveStatusEffect(tags, new StatusEffect(tags, time));
    }

    public bool HasStatus(StatusEffect effect)
    {
        return HasStatus(effect.ToString());
    }

    public void AttemptBoldnessBuff()
    {
        // With a threshold of 3, the third boldness point turns the buff on; an active buff does
        // nothing.
        if (hasPowerBuff || buffs.boldness < boldnessForPowerBuff) return;
        hasPowerBuff = true;
        foreach (ParticleSystem p in powerParticles) p.Play();
    }

    public void CancelBoldnessBuff()
    {
        hasPowerBuff = false;
        // Boldness is reset too, so the buff must be earned again from 0.
        buffs.boldness = 0;
        foreach (ParticleSystem p in powerParticles) p.Stop();
    }

    // A fork found after the first one turns the crab's fork into the next kind
    public void AttemptTransformationDialogueChange()
    {
        // forkLevel stops at the number of fork meshes.
        if (pv == null || forkLevel >= pv.forkMeshes.Length) return;
        forkLevel++;
        SetupForks();
    }

    public void RemoveStatusEffect(string status)
    {
        // Keys are gathered first and removed after, since removing from a Dictionary while
        // enumerating it throws.
        var keys = new List<string>();
        foreach (var kv in receivedStatusEffects)
            if (kv.Key == status || HasTag(kv.Value, status)) keys.Add(kv.Key);
        foreach (string k in keys) receivedStatusEffects.Remove(k);
    }

    public bool HasStatus(string status)
    {
        foreach (var kv in receivedStatusEffects)
            if (kv.Key == status || HasTag(kv.Value, status)) return true;
        return false;
    }

    static bool HasTag(StatusEffect e, string tag)
    {
        // The effect's string is split on commas, trimmed and compared ignoring case, so "poison,
        // confused" carries the tag "CONFUSED". A null string gives no tags.
        foreach (string s in (e.ToString() ?? "").Split(','))
            if (string.Equals(s.Trim(), tag, StringComparison.OrdinalIgnoreCase)) return true;
        return false;
    }

    public void ChangeUmami(float amount)
    {
        // Umami stays between 0 and maxUmami.
        umami = Mathf.Clamp(umami + amount, 0f, umamiMeter.maxUmami);
    }

    // The heartkelp pods and the umami the player's upgrade levels allow; the stowaways' training
    public int heartkelpMax;
    public Inventory inventoryController = new Inventory();

    public void SetHeartkelpMax()
    {
        // flaskCount is read at level − 1, clamped into range: levels 0 and 1 read the first
        // entry, and levels past the table read the last. With nothing unlocked the max is 0.
        heartkelpMax = heartkelpUnlocked > 0 ? playerStats.flaskCount[Mathf.Clamp(heartkelpLevel - 1, 0, playerStats.flaskCount.Length - 1)] : 0;
    }

    public void SetUmamiMax()
    {
        // Levels 0 and 1 both give startingUmami, and each level above adds msgPerUmamiTraining:
        // start 100, 20 per level, so level 3 gives 140.
        umamiMeter.maxUmami = playerStats.startingUmami + (Mathf.Max(umamiLevel, 1) - 1) * playerStats.msgPerUmamiTraining;
    }

    public void BufferAction(BufferedAction action)
    {
        // Replaces any action already buffered.
        _bufferedAction = action;
        action.active = true;
    }

    public void HoldItem()
    {
        _grabbingItem = false;
        hasHeldThing = true;
    }

    // The crab lifts the item it picks up to its claw for a moment
    public IEnumerator ItemPickupRoutine(GameObject item)
    {
        _grabbingItem = true;
        if (animator != null) animator.SetTrigger("Pickup");
        // The item is moved to the grab point once and doesn't follow it.
        if (item != null && grabTransform != null) item.transform.position = grabTransform.position;
        yield return new WaitForSeconds(0.5f);
        _grabbingItem = false;
    }

    public void ChangeCorruption(float amount)
    {
        // Corruption never drops below 0.
        corruption = Mathf.Max(0f, corruption + amount);
    }

    public void CancelCorruptionChange()
    {
        StopCoroutine(nameof(ChangeCorruption));
    }

    public bool IsInNakedState()
    {
        return shell == null;
    }

    public List<Footstool> spearPoints = new List<Footstool>();

    public void AddSpearPoint(Footstool point)
    {
        spearPoints.Add(point);
    }

    public Directional directional
    {
        get
        {
            // An input shorter than 0.1 is neutral. Otherwise a dot of 0 or more counts as
            // forward, so a push exactly sideways counts as forward.
            return InputDirection.sqrMagnitude < 0.01f ? Directional.Neutral : Vector3.Dot(InputDirection, transform.forward) >= 0f ? Directional.Forward : Directional.Backward;
        }
    }

    // Bounces the player off a landing, slowed and tinted for a while
    public IEnumerator BreakFallCoroutine(float time, float bounce, float drag, ModelColor tint)
    {
        if (rb != null)
            rb.velocity = new Vector3(rb.velocity.x, Mathf.Max(rb.velocity.y, bounce), rb.velocity.z);
        // The drag is added now and taken off after the wait, so overlapping calls stack and each
        // undoes its own share.
        dragY += drag;
        Renderer[] renderers = model != null ? model.GetComponentsInChildren<Renderer>() : new Renderer[0];
        // Colors are saved before tinting and restored after the wait; renderers destroyed
        // meanwhile are skipped.
        Color[] colors = Array.ConvertAll(renderers, r => r.material.color);
        foreach (Renderer r in renderers)
            r.material.color = tint.color;
        yield return new WaitForSeconds(time);
        dragY -= drag;
        for (int i = 0; i < renderers.Length; i++)
            if (renderers[i])
                renderers[i].material.color = colors[i];
    }

    public bool InputLastActiveMouseAndKeyboard()
    {
        // Any last-used controller that isn't a joystick counts as mouse and keyboard.
        return input != null && input.controller != null && input.controller.controllers.GetLastActiveControllerType() != Rewired.ControllerType.Joystick;
    }

    public void TakeShell(GameObject shellObject)
    {
        // The old shell is dropped only when a different object is taken; taking the same one
        // again just wears it again.
        if (shell != null && shell.gameObject != shellObject)
        {
            shell.OnRemove(shell.isHammer);
            // The shell taken off drops behind the crab, a pickup again
            shell.transform.SetParent(null, true);
            // Drops one playerHeight behind the crab, with physics back on so it can be picked up.
            shell.transform.position = transform.position - transform.forward * playerHeight;
            shell.worn = false;
            shell.enabled = true;
            shell.rb.isKinematic = false;
            shell.rb.detectCollisions = true;
        }
        currentShell = shellObject;
        // A null object leaves the crab with no shell.
        shell = shellObject != null ? shellObject.GetComponent<Shell>() : null;
        if (shell != null)
        {
            shell.OnWear(transform);
            // The worn shell sits on the crab's back and goes where it goes
            shell.rb.isKinematic = true;
            shell.rb.detectCollisions = false;
            shell.transform.SetParent(transform, false);
            // The shell sits one playerHeight above the crab's origin.
            shell.transform.localPosition = Vector3.up * playerHeight;
            shell.transform.localRotation = Quaternion.identity;
        }
        // Listeners hear of the change last, and get null when the crab is left with no shell.
        onShellChange?.Invoke(shell);
    }

    // The corpse left at death gives its shell back, if the crab has none on
    public (bool, string) CanTakeCorpse()
    {
        return shell == null ? (true, "") : (false, "Take off your shell to take back the one on your corpse");
    }

    public void TakeCorpse()
    {
        // A copy of the corpse's shell is made and worn, and the corpse is cleared; currentCorpse
        // must be set.
        if (PlayerCorpse.currentCorpse.currentShell != null) TakeShell(Instantiate(PlayerCorpse.currentCorpse.currentShell.gameObject, transform.position, transform.rotation));
        PlayerCorpse.currentCorpse = null;
    }

    // Fortify's blocks in a row: a block after the front-block cooldown has passed starts the count anew
    public GameObject blockEffect;
    public float fortifyFrontBlockCooldown = 1f;
    float lastBlockTime = float.NegativeInfinity;

    public void KillBlockTimer()
    {
        // A block more than fortifyFrontBlockCooldown after the last resets the count to 1; within
        // it, the count is left as it is here.
        if (Time.time - lastBlockTime > fortifyFrontBlockCooldown) blocksCount = 1;
        lastBlockTime = Time.time;
    }

    // The particles shown as umami is gained
    public ParticleSystem umamiParticles;

    public void ParticlesForInk(int amount)
    {
        // Needs umamiParticles assigned.
        umamiParticles.Emit(amount);
    }

    public void SetupForks()
    {
        // The type is one below the level, never below 0, so levels 0 and 1 both give type 0.
        forkType = Mathf.Max(0, forkLevel - 1);
        if (pv != null) pv.UpdateFork();
    }
}

/// <summary>
/// OnLand makes FixedUpdate use ground or air drag.
/// </summary>
public enum Drag { OnLand, Climbing, Gliding }
