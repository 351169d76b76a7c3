/*
 * Character is the base for game characters built on InteractableEntity. Each UpdateEntity tick
 * ends any stun whose time is up, turns toward the look vector, and, while physics is enabled,
 * steps an active lunge and damps the rigidbody velocity. InitLunge fixes a lunge target from
 * currentLungeDistance and currentLungeVector. UpdateLunge then moves toward it until it arrives
 * or OnCollisionStay marks it blocked by a head-on contact. Stuns put the character in a timed
 * Stunned state and turn off hitboxes not flagged for stun. The grab methods keep one
 * grabbedEntity and can throw it with a knockback hit event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins;
using FMOD;
using FMOD.Studio;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Profiling;
using UnityEngine.Rendering;
using Vector3 = UnityEngine.Vector3;

public class Character : InteractableEntity
{
    /// <summary>
    /// Creates the CharacterControl for this character on first access and returns the same
    /// instance afterwards.
    /// </summary>
    public CharacterControl cc { get { return _cc ?? (_cc = new CharacterControl(this)); } }
    CharacterControl _cc;
    #region Static Variables

    public static List<Character> allChars;
    public static List<Character> physicsEnabledChars;
    public PATHFINDINGMODE _pthfd;

    #endregion

    public enum PATHFINDINGMODE
    {
        Default,
        RocketShip,
        Direct
    }

    public enum CHARACTERSTATE
    {
        Normal,
        Stunned,
        Rattled,
        Proned,
        /// <summary>
        /// Members after Dead continue numbering from 100 (Coop is 100, DEFEATED 101 and so on), so
        /// stored numeric values depend on this order.
        /// </summary>
        Dead = 99,
        Coop,
        DEFEATED,
        Dispatching,
        Frozen,
        Gibbed,
        Grabbed,
        Poise,
        STUNNED,
        Spearred,
        TRANSITION
    }

    // The player's numbered states (Player.stateNum)
    public enum STATE { BOUNCE = 1, BIND }

    public enum CHARACTERWEIGHT
    {
        Small,
        Medium,
        Large,
        Colossal,
        UltraColossal,
        HEAVY,
        LARGE,
        MEDIUM,
        hard
    }

    #region GET LAYERS

    public const int RAGDOLLLAYER = 15;

    #endregion

    //Serialized Fields
    [ SerializeField, ShowIf ( "serializeWeight" ), BoxGroup ( "Stats" ) ]
    public CHARACTERWEIGHT characterWeight;

    /// <summary>
    /// When assigned, onGround and getAdjustedLocalGroundNormal read this detector instead of the
    /// fallback raycast.
    /// </summary>
    [ HideInInspector ]
    public GroundDetector groundDetector;

    /// <summary>
    /// submegred reads this detector's overlap, and a null detector means the character never
    /// counts as submerged.
    /// </summary>
    [ HideInInspector ]
    public GroundDetector waterDetector;

    //AI fields

    [ BoxGroup ( "AI" ) ]
    public bool _hasBrain;

    [ ReadOnly ]
    public float aimOffset;

    [ BoxGroup ( "Debug" ) ]
    public bool DEBUG_AI;

    [ ShowIf ( nameof ( DEBUG_AI ) ), BoxGroup ( "Debug" ) ]
    public AIState debugState;

    [ BoxGroup ( "Debug" ) ]
    public bool DEBUGPRINTTHONK;

    [ HideInInspector ]
    public bool forcePathfinding;

    public bool thonking;

    //Attacking fields
    public bool _attacking;
    public bool _chargingAttack;
    public bool _chargingUmamiAttack;

    /// <summary>
    /// Slerp rate per second used by UpdateMovement; zero or less snaps the rotation to the look
    /// vector in one frame.
    /// </summary>
    [ SerializeField, ReadOnly ]
    public float currentLookSmoothRate;

    public bool debugLookVector;
    /// <summary>
    /// A zero vector means UpdateMovement leaves the rotation alone.
    /// </summary>
    public Vector3 _lookVector;

    //OPT fields
    [ SerializeField, BoxGroup ( "Culling" ) ]
    public bool neverCull;

    [ BoxGroup ( "Culling" ) ]
    public float cullDistanceMultiplier;

    [ Range ( 0, 1 ), BoxGroup ( "Culling" ) ]
    public float platformSpecificCullRatio;

    [ HideInInspector ]
    public Vector3 viewForward;

    public AIState[] aiStates;
    public AIState _currentAIState;

    [ ReadOnly, SerializeField, BoxGroup ( "Hitboxes" ) ]
    public StaticHitbox[] hitboxes;

    public Rigidbody[] ragdolls;
    [ BoxGroup ( "AI" ) ] public AIState p_startingState;
    [ BoxGroup ( "AI" ) ] public AIState p_defaultState;
    [ BoxGroup ( "AI" ) ] public AIState p_idleState;
    public string displayName;
    /// <summary>
    /// Default poiseBreakTime, which GetStunned floors at 0.1 seconds.
    /// </summary>
    public float _miniStunTime;

    [ HideInInspector ]
    public Vector3 pathfindingTarget;

    [ ReadOnly, BoxGroup ( "ReadOnly" ) ]
    public CharacterAttackBehavior currentAttackBehavior;

    [ BoxGroup ( "ReadOnly" ), HideInInspector ]
    public int currentStunID;

    public bool _pathfinding;
    public CHARACTERSTATE _state;

    [ ReadOnly, BoxGroup ( "ReadOnly" ) ]
    public Entity grabbedEntity;

    public LedgeDetector ledgeDetector;
    /// <summary>
    /// Time of the last fallback ground raycast; onGround reuses raycastGroundResult until more
    /// than one fixed timestep has passed.
    /// </summary>
    public float lastRaycasted;
    public bool raycastGroundResult;

    #region Lunge Support

    [ HideInInspector ]
    public bool onMagnet;

    [ HideInInspector ]
    public bool climbing;

    /// <summary>
    /// Also sets the lunge speed, since UpdateLunge moves four times this distance per second, so a
    /// clear lunge lasts about a quarter second.
    /// </summary>
    public float currentLungeDistance;
    public Vector3 currentLungeVector;
    public Quaternion currentLungeRotation;

    /// <summary>
    /// Set by OnCollisionStay, and ends the lunge on the next UpdateLunge.
    /// </summary>
    public bool lungeBlocked;
    public Vector3 previousLungePosition;
    public Vector3 previousLungeForward;

    public bool wasLunging;
    [ BoxGroup ( "References" ) ] public Transform lungeTransform;

    public bool _hasLungeTransform;
    public bool _checkedForLungeTransform;
    public GameObject _cachedLungeTransformGameObject;

    public Vector3 lungeTargetPosition;
    public Vector3 lungeDirection;

    #endregion

    public bool startedThonk;

    /// <summary>
    /// Per-second horizontal damping: each UpdateDrag scales x and z velocity by 1 minus dragXZ
    /// times deltaTime, clamped to 0..1.
    /// </summary>
    [ SerializeField, ReadOnly ]
    public float dragXZ;

    /// <summary>
    /// Vertical counterpart of dragXZ, applied only to velocity y.
    /// </summary>
    public float dragY;

    public RaycastHit raycastHit;

    /// <summary>
    /// Set by GetStunned and checked by TestStunEnd each update.
    /// </summary>
    [ HideInInspector ]
    public float stunEndTime;

    public float lastStunned;
    public bool _stunned;
    public bool _electrocuted;

    public Coroutine downCoroutine;

    public IEnumerator flippedRoutine;

    [ ReadOnly ]
    public DispatchInteractable dispatch;

    public Transform releaseTransform;
    public Transform visuals;
    public readonly StatGovernor governor = new StatGovernor();
    public float proneTimer;
    public float lastKnocked;
    public bool willRewindVelocity;

    #region Enemy Scaling

    public bool scalerInitialized;
    public EnemyScaler _scaler;

    #endregion

    #region State

    /// <summary>
    /// Virtual so subclasses can react to state changes; the stun code writes through this
    /// property, not the field.
    /// </summary>
    public virtual CHARACTERSTATE state
    {
        get { return _state; }
        set { _state = value; }
    }

    public virtual bool attacking
    {
        get { return _attacking; }
        set { _attacking = value; }
    }

    public virtual CHARACTERWEIGHT weight { get { return characterWeight; } }
    public virtual bool serializeWeight { get { return false; } }
    public virtual bool prioritizeGroundRaycast { get { return false; } }
    public virtual bool avoidGunkInPathfinding { get { return false; } }
    public virtual float poiseBreakTime { get { return _miniStunTime; } }
    public virtual Character aggroTarget { get { return null; } }
    /// <summary>
    /// False when the component is disabled or the object is inactive, which makes UpdateEntity
    /// skip PhysicsUpdate.
    /// </summary>
    public virtual bool physicsEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    public override bool stunned { get { return _stunned; } }
    public Rigidbody entityRigidbody { get { return rb; } }
    public float parryableFor;

    /// <summary>
    /// Returns a hit when a collider lies within about 0.2 units below the pivot, since the ray
    /// starts 0.1 above it and runs 0.3 down.
    /// </summary>
    public virtual bool onGround
    {
        get
        {
            if (groundDetector != null)
                return groundDetector.overlap;
            // Several reads within one fixed step share a single raycast, and the stored
            // raycastHit also feeds getAdjustedLocalGroundNormal.
            if (Time.time - lastRaycasted > Time.fixedDeltaTime)
            {
                lastRaycasted = Time.time;
                raycastGroundResult = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out raycastHit, 0.3f);
            }
            return raycastGroundResult;
        }
    }

    #endregion

    #region AI, Navigation and Spear Support

    public Character character { get { return this; } }
    public Enemy enemy { get { return this as Enemy; } }
    public Vector3 up { get { return transform.up; } }

    public Vector3 input
    {
        get
        {
            // Removes the velocity part along local up and clamps the rest to length 1; for
            // example velocity (3,5,4) with up along world Y gives (3,0,4), length 5, returned as
            // (0.6,0,0.8).
            return rb != null ? Vector3.ClampMagnitude(Vector3.ProjectOnPlane(rb.velocity, transform.up), 1f) : Vector3.zero;
        }
    }

    public Vector3 getAdjustedLocalGroundNormal
    {
        get
        {
            // Uses the detector's normal first, then the last raycast normal when grounded, else
            // local up.
            return groundDetector != null ? groundDetector.groundNormal : onGround ? raycastHit.normal : transform.up;
        }
    }

    public AIState activeAIState { get { return _currentAIState; } }
    public List<IEnumerator> activeProcesses = new List<IEnumerator>();
    public Stack<Entity> interactStack = new Stack<Entity>();
    public bool aiProgressionBlocked;
    public float timeSlow = 1f;
    [Range(0, 1)]
    public float tension;

    public NavMeshAgent _agent;
    /// <summary>
    /// Unity's null check on Object also treats a destroyed component as missing, so the getter
    /// searches again in that case.
    /// </summary>
    public NavMeshAgent agent { get { return _agent ? _agent : _agent = GetComponent<NavMeshAgent>(); } }
    public Animator _animator;
    public Animator animator { get { return _animator ? _animator : _animator = GetComponentInChildren<Animator>(); } }
    public CharacterController _controller;

    public CharacterController controller
    {
        get
        {
            return _controller ? _controller : _controller = GetComponent<CharacterController>();
        }
    }

    public CharacterController enemyCollider { get { return controller; } }

    public CharacterController characterController
    {
        get { return controller; }
    }

    public SkinnedMeshRenderer _enemyRenderer;

    public SkinnedMeshRenderer enemyRenderer
    {
        get
        {
            return _enemyRenderer ? _enemyRenderer : _enemyRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }
    }

    public Vector3 _forward;
    /// <summary>
    /// A zero _forward makes this fall back to the transform's forward.
    /// </summary>
    public Vector3 forward { get { return _forward == Vector3.zero ? transform.forward : _forward; } }
    public Vector3 _viewAngles;
    public Vector3 focusPos { get { return GetFocusPos(); } }
    public Vector3 spawnPos;
    public Vector3 _desiredPosition;
    public Vector3 _lastKnownPositionOfAggroTarget;
    public Vector3 knockbackDirection, storeKnockback, currentFrameKnockback;
    public int lastKnockCount;
    public float _timeImmobile, lastHurt, defusedTimer, lungeCoolDownTime;
    public Character attackTargetOverride;
    public bool hasFocusTarget, canSeeCorner, observeAggroLimits, groundSlam, dangerousToThePlayer, destroyMe, deadInner;
    public bool canBeTargetedWithSpear = true, canBeSpeared = true;
    public bool isControllingHooked, isAirborneEnemyControlled;
    public bool submegred { get { return waterDetector != null && waterDetector.overlap; } }
    public bool isLockedTarget { get { return Player.instance != null && Player.instance.focusTarget == this; } }

    //The player's spear, as it reaches this character
    public PlayerSpear spear { get { return Player.instance != null ? Player.instance.spear : null; } }
    public GameObject spearInHand;
    public GameObject balloon;
    public octo_hook_script loadedHook;
    //What this character's spear is loaded with: an entity or a footstool
    public object currentLoadedTarget;
    public UnityEngine.Events.UnityEvent onSuccessfulHit = new UnityEngine.Events.UnityEvent();
    public List<Action> allDrops = new List<Action>();

    public bool spearTargeted()
    {
        return Player.instance != null && Player.instance.spearThrowingTargets.Contains(this);
    }

    /// <summary>
    /// True when the target is in front or exactly to the side, since a dot product of zero still
    /// passes.
    /// </summary>
    public bool CanAimThisDirection(Vector3 target)
    {
        return Vector3.Dot(forward, target - transform.position) >= 0.0f;
    }

    public float GetHealth()
    {
        return health;
    }

    public float GetLegCrippleMultiplier()
    {
        // Halved while sludged and scaled by moveTimeScale; for example sludged with moveTimeScale
        // 0.5 gives 0.25.
        return (statusFXComponent != null && statusFXComponent.sludged ? 0.5f : 1.0f) * moveTimeScale;
    }

    // Frozen (Freeze): its animation and its movement slowed, and it can't be interrupted
    public float timeScale
    {
        // Goes through the animator property, so an Animator must exist in the children or this
        // access throws.
        get
        {
            return animator.speed;
        }
        set
        {
            animator.speed = value;
        }
    }

    public float moveTimeScale = 1f;
    public bool Interruptible = true;

    public bool Shocked
    {
        get
        {
            return _electrocuted;
        }
        set
        {
            _electrocuted = value;
        }
    }

    /// <summary>
    /// Also puts animator speed and movement speed back to 1.
    /// </summary>
    public void ResetShocked()
    {
        _electrocuted = false;
        timeScale = 1f;
        moveTimeScale = 1f;
    }

    /// <summary>
    /// Index 0 plays a one-shot attached to this object so it follows it; any other index creates
    /// an instance, sets its "Index" parameter, starts it and releases it so FMOD frees it when
    /// playback ends.
    /// </summary>
    public void Play(string path, int index = 0)
    {
        if (string.IsNullOrEmpty(path))
            return;
        if (index == 0)
        {
            FMODUnity.RuntimeManager.PlayOneShotAttached(path, gameObject);
            return;
        }
        EventInstance sound = FMODUnity.RuntimeManager.CreateInstance(path);
        sound.setParameterByName("Index", index);
        sound.start();
        sound.release();
    }

    #endregion

    #region Update

    /// <summary>
    /// The stun check runs before UpdateMovement, so a stun that expires this frame already allows
    /// turning in the same frame.
    /// </summary>
    public override void UpdateEntity()
    {
        base.UpdateEntity();
        TestStunEnd();
        UpdateMovement();
        if (physicsEnabled)
            PhysicsUpdate();
    }

    public virtual void UpdateMovement()
    {
        // Turning happens only in the Normal state, so stunned, grabbed or other states keep their
        // current facing.
        if (_lookVector != Vector3.zero && state == CHARACTERSTATE.Normal)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_lookVector), currentLookSmoothRate > 0.0f ? currentLookSmoothRate * Time.deltaTime : 1.0f);
    }

    public virtual void PhysicsUpdate()
    {
        UpdateLunge();
        UpdateDrag();
    }

    public virtual void UpdateDrag()
    {
        if (rb == null || rb.isKinematic)
            return;
        Vector3 v = rb.velocity;
        // For example dragXZ 5 at a deltaTime of 0.02 keeps 90 percent of horizontal speed this
        // frame; drag times deltaTime of 1 or more stops it outright.
        float xz = Mathf.Clamp01(1.0f - dragXZ * Time.deltaTime);
        float y = Mathf.Clamp01(1.0f - dragY * Time.deltaTime);
        rb.velocity = new Vector3(v.x * xz, v.y * y, v.z * xz);
    }

    //Starts a lunge of currentLungeDistance along currentLungeVector
    public virtual void InitLunge()
    {
        // The target is fixed here, so later changes to currentLungeVector don't steer a running
        // lunge; a zero vector or zero distance ends it on the first update.
        previousLungePosition = transform.position;
        previousLungeForward = transform.forward;
        lungeDirection = currentLungeVector.normalized;
        lungeTargetPosition = transform.position + lungeDirection * currentLungeDistance;
        lungeBlocked = false;
        wasLunging = true;
    }

    public virtual void UpdateLunge()
    {
        if (!wasLunging)
            return;

        // Only horizontal distance counts and only horizontal movement is applied, since y is
        // zeroed.
        Vector3 toTarget = lungeTargetPosition - transform.position;
        toTarget.y = 0.0f;
        // For example a distance of 2 at deltaTime 0.02 gives a step of 0.16, and the lunge stops
        // once the remaining distance is no more than one step.
        float step = currentLungeDistance * Time.deltaTime * 4.0f;
        if (lungeBlocked || toTarget.magnitude <= step)
        {
            wasLunging = false;
            return;
        }

        // Moves lungeTransform when it is assigned, yet progress is measured from this object's
        // position.
        Transform t = lungeTransform != null ? lungeTransform : transform;
        t.position += toTarget.normalized * step;
        previousLungePosition = transform.position;
    }

    public virtual void OnCollisionStay(Collision coll)
    {
        // Only the first contact is checked; a dot below -0.5 means the surface faces against the
        // lunge within about 60 degrees of head-on.
        if (wasLunging && coll.contacts.Length > 0 && Vector3.Dot(coll.contacts[0].normal, lungeDirection) < -0.5f)
            lungeBlocked = true;
    }

    #endregion

    #region Stun, Grab and Damage

    /// <summary>
    /// The stun lasts poiseBreakTime but never less than 0.1 seconds, and any attack in progress is
    /// cancelled.
    /// </summary>
    public override void GetStunned()
    {
        lastStunned = Time.time;
        stunEndTime = Time.time + Mathf.Max(poiseBreakTime, 0.1f);
        _stunned = true;
        state = CHARACTERSTATE.Stunned;
        attacking = false;
        if (hitboxes != null)
            foreach (StaticHitbox h in hitboxes)
                if (h != null && !h.activateWhenStunned)
                    h.hitboxEnabled = false;
    }

    public virtual void TestStunEnd()
    {
        // Returns to Normal only if the state is still Stunned, so another state set during the
        // stun is kept.
        if (_stunned && Time.time >= stunEndTime)
        {
            _stunned = false;
            if (state == CHARACTERSTATE.Stunned)
                state = CHARACTERSTATE.Normal;
        }
    }

    public virtual void TryPlayImpactSound(HitEvent e)
    {
        // Plays only when the hit's hitbox names an override sound and the view has an SFX origin.
        if (hasView && view.SFXOrigin != null && !string.IsNullOrEmpty(e.hitbox != null ? e.hitbox.impactSoundOverride : null))
            FMODUnity.RuntimeManager.PlayOneShot(e.hitbox.impactSoundOverride, view.SFXOrigin.position);
    }

    public override bool TakeDamage(HitEvent e)
    {
        // The base class decides whether the hit counts; only then are the impact sound and death
        // handled.
        bool valid = base.TakeDamage(e);
        if (valid)
        {
            TryPlayImpactSound(e);
            if (dead)
                Die(e);
        }
        return valid;
    }

    /// <summary>
    /// Records the entity and lets it attach itself to the given grab transform.
    /// </summary>
    public virtual void GrabEntity(Entity e, Transform grabTransform, Transform grabCameraTransform = null)
    {
        grabbedEntity = e;
        e.GetGrabbed(grabTransform, grabCameraTransform);
    }

    //The named cause (e.g. "danger") keeps the character from being hurt until it goes away
    public void SetInfallible(string cause)
    {
        MakeInvincible(float.PositiveInfinity);
    }

    /// <summary>
    /// With nothing grabbed this only clears the field.
    /// </summary>
    public void StopGrab()
    {
        if (grabbedEntity != null)
            grabbedEntity.GetReleased();
        grabbedEntity = null;
    }

    //Ends a grab move: the victim is let go (or kept when release is false) and thrown along the local direction
    public void StopGrab(bool release, Vector3 releaseDirection, float releaseForce, HitEvent.AFFLICTIONTYPE afflictionType)
    {
        // With release false, or nothing grabbed, the grab is kept and nothing is thrown.
        Entity released = grabbedEntity;
        if (!release || released == null)
            return;

        StopGrab();
        HitEvent e = new HitEvent(this, released, null);
        // The local direction is turned into world space and normalized, so for example (0,0,1)
        // with force 10 throws 10 units along the character's forward, and a zero direction gives
        // no knockback.
        e.knockback = transform.TransformDirection(releaseDirection).normalized * releaseForce;
        e.afflictionType = afflictionType;
        released.GetKnocked(e);
        // NONE skips the affliction, so only the knockback applies.
        if (afflictionType != HitEvent.AFFLICTIONTYPE.NONE)
            released.TakeAffliction(e);
    }

    #endregion
}
