/*
 * Gives game actors a shared base: a registry of live entities, a map from colliders to the
 * entities that own them, lazily cached components, and a queued hit pipeline. Hits are queued by
 * RegisterHitEvent during the frame. The nested EntityUpdater is created on the first Awake and
 * calls UpdateAllEntities in Update and UpdateAllEntitiesLate in LateUpdate. The late pass runs
 * each entity's late update, then drains its queue through ProcessHitEvent, TakeDamage and the
 * cached knockback coroutine. Subclasses change behaviour by overriding virtual properties and
 * hooks, which in the base return false, null, Player or do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using RenmeVia;
using UnityEngine;

/// <summary>
/// With no overrides the base reports team Player, canBeDamaged and canBeGrabbed false, no spear
/// type and no stun, yet TakeDamage still lowers its health.
/// </summary>
public class Entity : MonoBehaviour
{
    /// <summary>
    /// IsHostile only compares these values for inequality, so any two different teams count as
    /// hostile, Neutral against Player included.
    /// </summary>
    public enum TEAM
    { Player, Enemy, Neutral, SHELL, BOTH, VOID }

    public enum GameProgressTags { Electrocuted_ShellingPointE, Electrocuted_ShellingPointY, Electrocuted_ShellingPointA, Talked_Roammare, Talked_Orange, Talked_Green, Talked_Sandwich, ToldPlayerAboutShelling }

    /// <summary>
    /// Read by the static update passes. OnEnable and EnterActivePlane add an entity only if it is
    /// not already listed, so it appears at most once. Disable, destroy and ExitActivePlane remove
    /// it.
    /// </summary>
    public static List<Entity> ALL_ENTITIES = new List<Entity>();

    //Entities spawned dynamically need a reference to their spawner
    //This is optional; used in cutscenes/behaviour etc
    public Entity spawner;

    //Name of the last projectile this entity fired
    public string bulletID;

    //whether or not the entity should be culled
    public bool culled = true;

    //registered colliders so we don't add the same ones twice
    public HashSet<Collider> registeredColliders;


    /// <summary>
    /// Each key holds a list because several entities can claim one collider: a parent entity and a
    /// child entity both find the child's collider through GetComponentsInChildren.
    /// RemoveCollidersFromDictionary empties an entity out of the lists but leaves the keys in
    /// place, so a lookup can succeed and still return an empty list.
    /// </summary>
    public static Dictionary<Collider, List<Entity>> CollidersToEntities = new Dictionary<Collider, List<Entity>>();

    /// <summary>
    /// Every hit registered since the last late pass, waiting for ProcessHitEvents, which clears
    /// it.
    /// </summary>
    List<HitEvent> hitEventCache = new List<HitEvent>();
    /// <summary>
    /// Holds only registered hits with positive damage. ProcessHitPause reads it before
    /// ProcessHitEvents clears both lists, which is why UpdateEntityLate must run first.
    /// </summary>
    List<HitEvent> damageCache = new List<HitEvent>();

    //MOVEMENT
    public Vector3 previousPosition;

    //A virtual bool so child classes can define how they need to be updated
    public virtual bool NeedsUpdate
    {
        // Returning false drops the entity from all three static passes, the status effect step
        // included.
        get { return true; }
    }

    /// <summary>
    /// The same set as registeredColliders under a second name, so AssignColliders and
    /// AddCollidersToDictionary write to one collection.
    /// </summary>
    public HashSet<Collider> collidersAddedToDictionary
    {
        get { return registeredColliders; }
        set { registeredColliders = value; }
    }

    public Vector3 velocity
    {
        // Without a Rigidbody, reads give zero and writes are dropped.
        get { return rb != null ? rb.velocity : Vector3.zero; }
        set
        {
            if(rb != null)
                rb.velocity = value;
        }
    }

    //CACHING
    bool obtainedSelfTransform;
    /// <summary>
    /// Filled on the first read of cachedSelfTransform; its setter can point it at another
    /// transform.
    /// </summary>
    Transform _cachedSelfTransform;

    //NOTE: EntityView should not access Entity.view or any methods referencing it from Awake() or Start() since the View may not have been subscribed to this instance yet
    bool _hasView;
    /// <summary>
    /// Lets the _view getter skip repeated failed lookups. hasView ignores this flag and keeps
    /// looking while no view has been found.
    /// </summary>
    bool _hasTriedViewGet;
    EntityView cachedView;

    [BoxGroup("Stats")]
    [ShowIf("showEntityHealth")]
    public float startingHealth;

    /// <summary>
    /// Each SetKinematic call appends an entry, and UpdateKinematicCache keeps the body kinematic
    /// for as long as the list has any entries.
    /// </summary>
    public List<float> kinematicCache = new List<float>();
    /// <summary>
    /// Seconds of invincibility left; any value above zero counts as invincible.
    /// </summary>
    public float invincibleTime = 0.0f;
    public MovingPlatform currentPlatform; // The moving platform it stands on

    #region Components
    [HideInInspector]
    public EnemyHealthBar ehb;

    //Entity health
    public float _health;

    //components
    public Rigidbody cachedRigidbody;
    public bool triedFetchingRigidbody;
    /// <summary>
    /// An empty array counts as unset, so an entity whose colliders are all intangible rescans its
    /// children on every read.
    /// </summary>
    public Collider[] physicalColliderCache;
    #endregion

    #region Spear
    //whether or not the player can spear this
    public static List<Entity> ALL_SPEAR_TARGETABLES = new List<Entity>();

    public EntityStatusEffects statusFXComponent;
    public bool statusFXFetchAttempted;

    //Where your spear should try to grab onto the entity
    [BoxGroup("References")]
    [SerializeField]
    public Transform spearPoint;

    //Where projectiles should initially spawn when this entity is shooting them
    [BoxGroup("References")]
    [SerializeField]
    public Transform dispatchPoint;
    #endregion


    //Velocity to use during a knockback effect
    public Vector3 knockbackThisFrame;
    /// <summary>
    /// Set during a hit pause. It stops the ResetCollisionIgnoreRoutine timer and suppresses the
    /// parry effect.
    /// </summary>
    public bool paused;

    //whether or not this entity is currently having its spear pulled out
    public bool spearYanked;

    /// <summary>
    /// Pause length requested from TimeController when this entity is the source of a cached
    /// knockback hit.
    /// </summary>
    public float hitStop;
    public float timeOfLastPersistentHit;
    public float damageTakenThisTimeout;
    public HashSet<StaticHitbox> hitboxes = new HashSet<StaticHitbox>();
    public static Dictionary<Entity, bool> isParriedEvent = new Dictionary<Entity, bool>();

    public static Vector3 PLAYER_POSITION
    {
        get
        {
            // Falls back to the world origin with no player, so culling distances are then
            // measured from the origin.
            return Player.instance != null ? Player.instance.transform.position : Vector3.zero;
        }
    }

    public Rigidbody body { get { return rb; } }
    public float currentHealth { get { return health; } }
    public StatBlock stats = new StatBlock();
    public Action<Vector3> onRelease;
    public Action<object> onBroadcast;

    //Sends an event to whatever listens on this entity
    public void Broadcast(object message)
    {
        // Reaches every wrapper added by Subscribe. Each wrapper tests the message with `is T`, so
        // a message reaches only the listeners whose type it matches, base types and interfaces
        // included.
        onBroadcast?.Invoke(message);
    }

    /// <summary>
    /// Maps the caller's delegate to the wrapper added to onBroadcast, so Unsubscribe can remove
    /// that exact wrapper. Delegates with the same target and method compare equal, so passing the
    /// same method again finds the same key.
    /// </summary>
    readonly Dictionary<Delegate, Action<object>> subscriptions = new Dictionary<Delegate, Action<object>>();

    //Listens for the broadcasts of one type on this entity
    public void Subscribe<T>(Action<T> listener)
    {
        // Subscribing the same listener twice still gives one delivery per message.
        if (subscriptions.ContainsKey(listener)) return;
        Action<object> a = m =>
        {
            if (m is T t) listener(t);
        };
        subscriptions[listener] = a;
        onBroadcast += a;
    }

    public void Unsubscribe<T>(Action<T> listener)
    {
        // Unsubscribing an unknown listener does nothing.
        if (subscriptions.Remove(listener, out Action<object> a))
            onBroadcast -= a;
    }

    /// <summary>
    /// The base ignores every parameter except time.
    /// </summary>
    public virtual void EnterHitPause(float time, bool freezeAnimator = true, bool freezePhysics = false, bool visualOnly = false, bool delayable = true)
    {
        StartCoroutine(HitPauseRoutine(time));
    }

    /// <summary>
    /// Counts real time, so time-scale changes don't stretch the pause. Overlapping calls each run
    /// their own routine, and the first to finish clears paused: calls of 0.2 and 0.5 leave the
    /// entity unpaused after 0.2 s.
    /// </summary>
    IEnumerator HitPauseRoutine(float time)
    {
        paused = true;
        yield return new WaitForSecondsRealtime(time);
        paused = false;
    }

    #region Hit Reactions and Effects
    /// <summary>
    /// Guard for ProcessCachedKnockbackSingle: while true, further starts return at once.
    /// </summary>
    public bool processedKnockbackEvent = false;
    /// <summary>
    /// Backing field of cachedKnockbackEvent. While it is null, the knockback routine ends
    /// immediately.
    /// </summary>
    public HitEvent _cbe;
    public Coroutine activeKnockbackCo;
    /// <summary>
    /// ResetCollisionIgnores enumerates and clears this without a null check, so it must be
    /// assigned first.
    /// </summary>
    public HashSet<Collider> ignoredColliders;
    /// <summary>
    /// Layer that SetPhysicalCollidersActive(true) restores. EnableEntityColliders uses
    /// entityColliderLayer instead.
    /// </summary>
    public int baseCollisionLayer;
    /// <summary>
    /// MakeIntangible and UpdateIntangibility use this without a null check, so it must be assigned
    /// before they run.
    /// </summary>
    public List<float> intangibleCounters;
    #endregion

    #region Static Entity Access
    /// <summary>
    /// Returns true whenever the collider was ever registered, even if every entity has since been
    /// removed from its list.
    /// </summary>
    public static bool TryGetEntityFromCollider(Collider c, out List<Entity> entity)
    {
        return (CollidersToEntities.TryGetValue(c, out entity));
    }

    /// <summary>
    /// Keeps the collider map from holding a destroyed entity.
    /// </summary>
    public virtual void OnDestroy()
    {
        ALL_ENTITIES.Remove(this);
        RemoveCollidersFromDictionary();
    }

    /// <summary>
    /// Calls TryGetComponent&lt;T&gt; on each mapped entity's GameObject, so it can find a T that
    /// sits next to a differently typed mapped entity. Returns false when nothing matches or the
    /// collider is unmapped, and the out list is never null.
    /// </summary>
    public static bool TryGetTypedEntityFromCollider<T>(Collider c, out List<T> entities) where T : Entity
    {
        entities = new List<T>();

        List<Entity> allEntities;
        TryGetEntityFromCollider(c, out allEntities);

        if(allEntities != null)
            foreach(Entity e in allEntities)
            {
                T t = null;
                if(e.TryGetComponent<T>(out t))
                    entities.Add(t);
            }

        return entities.Count > 0;
    }
    /// <summary>
    /// Checks membership only; an unregistered collider gives false.
    /// </summary>
    public static bool DoesColliderMapToEntity(Collider coll, Entity toMapTo)
    {
        if (Entity.CollidersToEntities.TryGetValue(coll, out var entities))
        {
            return entities.Contains(toMapTo);
        }
        return false;
    }
    [ContextMenu("Debug All Colliders")]
    void DEBUG_ALL_COLLIDERS()
    {
        foreach (KeyValuePair<Collider, List<Entity>> kvp in CollidersToEntities)
        {
            Debug.Log(kvp.Key.transform.name);
        }
    }

    #endregion
    #region Update and RefreshEntityChildren()
    /// <summary>
    /// Can be called again safely: the guards stop duplicate list entries, and rerunning picks up
    /// new child colliders. Unlike physicalColliders, it registers colliders on the intangible
    /// layer too.
    /// </summary>
    public virtual void AddCollidersToDictionary()
    {
        if(collidersAddedToDictionary == null)
            collidersAddedToDictionary = new HashSet<Collider>();

        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            if (!CollidersToEntities.ContainsKey(c))
                CollidersToEntities.Add(c, new List<Entity>());

            if (!CollidersToEntities[c].Contains(this))
                CollidersToEntities[c].Add(this);

            collidersAddedToDictionary.Add(c);
        }
    }

    /// <summary>
    /// Walks the remembered set, not the current children, and leaves that set and the dictionary
    /// keys as they are.
    /// </summary>
    public void RemoveCollidersFromDictionary()
    {
        if(collidersAddedToDictionary != null)
            foreach (Collider c in collidersAddedToDictionary)
            {
                if(CollidersToEntities.TryGetValue(c, out var entities))
                    if(entities.Contains(this))
                        entities.Remove(this);
            }
    }

    //Assign all registered colliders
    [Button("Assign Colliders")]
    [ContextMenu("Assign Colliders")]
    public void AssignColliders()
    {
        // Replaces the set that RemoveCollidersFromDictionary later walks, without changing the
        // dictionary.
        registeredColliders = new HashSet<Collider>(GetComponentsInChildren<Collider>());
    }
    #endregion

    public virtual bool interactable
    {
        get
        {
            return true;
        }
    }

    //Raised when interactable flips; checked in UpdateEntityLate
    public Action interactableChange;
    /// <summary>
    /// Starts false, so if interactable is true the first UpdateEntityLate that has a listener
    /// fires interactableChange once.
    /// </summary>
    bool lastInteractable;
    public static bool applicationQuitting;
    public bool activatableUIIconHidden;

    public void HideActivatableUIIcon() { activatableUIIconHidden = true; }
    public void ShowActivatableUIIcon() { activatableUIIconHidden = false; }

    /// <summary>
    /// Runs once, before Entity is first used, so the quit flag is wired up no matter which entity
    /// loads first.
    /// </summary>
    static Entity()
    {
        Application.quitting += () => applicationQuitting = true;
    }

    #region callbacks
    public virtual void OnEnable()
    {
        if (!ALL_ENTITIES.Contains(this))
            ALL_ENTITIES.Add(this);
    }

    public virtual void OnDisable()
    {
        ALL_ENTITIES.Remove(this);
    }

    // Joins/leaves the set of entities the game updates
    public void EnterActivePlane() { if (!ALL_ENTITIES.Contains(this)) ALL_ENTITIES.Add(this); }

    public void ExitActivePlane()
    {
        ALL_ENTITIES.Remove(this);
    }
    #endregion

    #region spatial
    /// <summary>
    /// GetSpearPoint's fallback, GetCenter and SpearAngleValid's facing all read through this, so
    /// assigning it redirects them to another transform.
    /// </summary>
    public Transform cachedSelfTransform
    {
        get
        {
            if(!obtainedSelfTransform)
            {
                _cachedSelfTransform = transform;
                obtainedSelfTransform = true;
            }
            return _cachedSelfTransform;
        }
        set
        {
            _cachedSelfTransform = value;
            obtainedSelfTransform = true;
        }
    }

    public virtual bool bouncePlayer { get { return false; } }

    public virtual Entity sourceEntity { get { return null; } }
    #endregion

    #region View
    /// <summary>
    /// Assigning a view marks it found, which skips the component lookup.
    /// </summary>
    public EntityView _view 
    { 
        get
        { 
            if(!_hasView && !_hasTriedViewGet)
                TryViewGet(); 
            return cachedView; 
        } 
        set { cachedView = value; _hasView = true;} 
    }

    public void TryViewGet()
    {
        // Records success in _hasView and marks that a lookup was made, even when it fails.
        _hasView = TryGetComponent<EntityView>(out cachedView);
        _hasTriedViewGet = true;
    }

    //for public use
    public EntityView view
    {
        get
        {
            return _view;
        }
    }

    //On screen: one of its view's renderers is seen by a camera
    public bool isVisible { get { return hasView && view.isVisible; } }

    /// <summary>
    /// Retries the lookup on each read until a view is found, so a view added later is still picked
    /// up.
    /// </summary>
    public bool hasView
    {
        get 
        {
            if(!_hasView)
                TryViewGet();
            return _hasView; 
        }
    }

    /// <summary>
    /// True when the view's hitbox root is a separate transform from the view itself.
    /// </summary>
    public virtual bool alwaysShowSpearTarget { get { return hasView && view.targetableHitboxRoot != view.transform; } }
    public virtual bool isUmamiGhost { get { return false; } }
    #endregion

    public bool invulnerable { get { return isInvincible; } }

    public bool isInvincible
    {
        get 
        {
            return invincibleTime > 0.0f;
        }
    }

    #region kinematic utils
    /// <summary>
    /// Each call only adds an entry; StopKinematic clears them all at once.
    /// </summary>
    public void SetKinematic(float length)
    {
        kinematicCache.Add(length);

        UpdateKinematicCache();
    }

    public void StopKinematic()
    {
        kinematicCache.Clear();

        UpdateKinematicCache();
    }

    /// <summary>
    /// Does nothing without a Rigidbody.
    /// </summary>
    public void UpdateKinematicCache()
    {
        if(_rb != null)
            _rb.isKinematic = (kinematicCache.Count > 0);
    }
    #endregion

    #region InvincibilityUtils
    /// <summary>
    /// Only extends: with 1.0 s left, MakeInvincible(0.3) keeps 1.0.
    /// </summary>
    public void MakeInvincible(float length)
    {
        invincibleTime = Mathf.Max(length, invincibleTime);
    }

    public void CancelInvincibility()
    {
        invincibleTime = 0.0f;
    }

    //Invincibility step
    public void UpdateInvincibleTime()
    {
        // Can overshoot below zero, e.g. 0.01 left and a 0.016 frame leaves -0.006, which still
        // reads as not invincible.
        if(isInvincible)
            invincibleTime -= Time.deltaTime;
    }
    #endregion

    #region Spear Utils
    public virtual bool showEntityHealth { get { return false; } }
    #endregion

    public virtual float health
    {
        get { return _health; }
        set { SetHealth(value); }
    }

    /// <summary>
    /// Plain float division, so a startingHealth of 0 gives infinity, or NaN when health is also 0.
    /// </summary>
    public float healthRatio
    {
        get { return health / startingHealth; }
    }

    /// <summary>
    /// Looks up the Rigidbody once and caches even a failed lookup. Setting triedFetchingRigidbody
    /// back to false forces a new lookup.
    /// </summary>
    public Rigidbody _rb 
    {
        get
        {
            if(!_triedFetchingRigidbody)
            {
                TryGetComponent<Rigidbody>(out cachedRigidbody);
                _triedFetchingRigidbody = true;
            }
            return cachedRigidbody;
        }
        set { cachedRigidbody = value; } 
    }

    public Rigidbody rb
    {
        get
        {
            return _rb;
        }
    }

    public bool _triedFetchingRigidbody
    {
        get { return triedFetchingRigidbody; }
        set { triedFetchingRigidbody = value; }
    }

    /// <summary>
    /// Scans twice so the array is sized exactly. The layer test only runs when the cache is built,
    /// so colliders later moved to the intangible layer by DisableEntityColliders stay cached and
    /// can be restored. Colliders that were intangible at build time are left out.
    /// </summary>
    public Collider[] _physicalColliders
    {
        get
        {
            if (physicalColliderCache == null || physicalColliderCache.Length == 0)
            {
                Collider[] array = base.GetComponentsInChildren<Collider>();
                int num = 0;

                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i].gameObject.layer != entityIntangibleColliderLayer)
                    {
                        num++;
                    }
                }

                physicalColliderCache = new Collider[num];
                int num2 = 0;

                for (int j = 0; j < array.Length; j++)
                {
                    if (array[j].gameObject.layer != entityIntangibleColliderLayer)
                    {
                        physicalColliderCache[num2] = array[j];
                        num2++;
                    }
                }
            }
            return physicalColliderCache;
        }
        set
        {
            physicalColliderCache = value;
        }
    }

    //You can override this (like with Player) to look only for certain colliders like for specific knockback effects
    public virtual Collider[] physicalColliders
    {
        get
        {
            return _physicalColliders;
        }
    }

    /// <summary>
    /// An override that skips base.Awake leaves the entity out of the collider map and may leave no
    /// EntityUpdater to drive updates.
    /// </summary>
    public virtual void Awake()
    {
        AddCollidersToDictionary();
        EntityUpdater.Ensure();
    }

    public virtual void Start()
    {
        
    }

    public virtual bool canBeDamaged
    {
        get
        {
            return false;
        }
    }

    public virtual bool canBeGrabbed
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// A null other is never hostile.
    /// </summary>
    public bool IsHostile(Entity other)
    {
        return other != null && other.team != team;
    }

    #region Health

    public virtual TEAM team
    {
        get
        {
            return TEAM.Player;
        }
    }

    //May be overridden
    public virtual void InitializeHealth()
    {
        // Writes the field directly, so SetHealth and OnSetHealth do not run.
        _health = startingHealth;
    }

    [field: HideInInspector]
    public virtual bool dead
    {
        get
        {
            // Reads through the virtual health getter, so an override of health also changes this.
            return health <= 0;
        }
    }
    #endregion

    public EntityStatusEffects _statusFX 
    {
        get
        {
            return statusFXComponent;
        }
        set
        {
            statusFXComponent = value;
        }
    }

    #region Debug and Utils
    /// <summary>
    /// Looks up the component at most once, and a missing component is remembered as null. A
    /// component assigned through _statusFX skips the lookup.
    /// </summary>
    public EntityStatusEffects statusEffects
    {
        get
        {
            if(!triedGetStatusFX && _statusFX == null)
            {
                triedGetStatusFX = true;
                _statusFX = GetComponent<EntityStatusEffects>();
            }

            return _statusFX;
        }
    }
    #endregion

    public bool triedGetStatusFX
    {
        get { return statusFXFetchAttempted; }
        set { statusFXFetchAttempted = value; }
    }

    /// <summary>
    /// Falls back to cachedSelfTransform's position when no spear point is set.
    /// </summary>
    public virtual Vector3 GetSpearPoint()
    {
        if (spearPoint == null)
        {
            return cachedSelfTransform.position;
        }
        return spearPoint.position;
    }

    /// <summary>
    /// SpearAngleValid reads x as the cone for a thrower behind the entity and y as the cone for
    /// one in front.
    /// </summary>
    public virtual Vector2 maxSpearAngle { get { return new Vector2(60.0f, 120.0f); } }

    [ContextMenu("Die")]
    public void Die()
    {
        Die(null);
    }

    //Its time is up: it dies where it stands
    public void Timeout()
    {
        Die();
    }

    /// <summary>
    /// Goes through the health setter, so SetHealth and OnSetHealth run with 0.
    /// </summary>
    public virtual void Die(HitEvent killEvent)
    {
        health = 0;

        if(gettingSpearYanked)
            StopCoroutine(GetSpearYankedRoutine(null));
    }

    /// <summary>
    /// Stores previousPosition at the end of the frame's logic, so the next frame can compare
    /// against it. The interactable change is only tracked while a listener exists; if one is
    /// attached later, a stale lastInteractable can fire it at once.
    /// </summary>
    public virtual void UpdateEntityLate()
    {
        ProcessHitPause();
        previousPosition = transform.position;

        if (interactableChange != null && interactable != lastInteractable)
        {
            lastInteractable = !lastInteractable;
            interactableChange();
        }
    }

    public virtual void UpdateEntity()
    {
        
    }

    public virtual void UpdateCutscene()
    {

    }

    #region PreHit
    /// <summary>
    /// Requests only the first positive pause among this frame's damaging hits, in registration
    /// order: pauses of 0, 0.1 and 0.3 give 0.1.
    /// </summary>
    public void ProcessHitPause()
    {
        foreach(HitEvent e in damageCache)
        {
            if(e.pauseTime > 0.0f)
            {
                TimeController.RequestFrameOfPause(e.pauseTime);
                break;
            }
        }
    }
    #endregion

    public virtual void GetParried(HitEvent e)
    {
        
    }

    //overriden by child classes
    public virtual void AnimationTrigger(int index)
    {
        
    }

    /// <summary>
    /// Affliction types other than SPARK and STICK set only afflictionDamage. The base handler
    /// receiving the event does nothing.
    /// </summary>
    public virtual void TakeAffliction(HitEvent.AFFLICTIONTYPE afflictiontype, float amount)
    {
        HitEvent e = new HitEvent(null, this, null);
        e.afflictionDamage = amount;
        switch(afflictiontype)
        {
            case HitEvent.AFFLICTIONTYPE.SPARK:
                e.sparkAmount = amount;
                break;
            case HitEvent.AFFLICTIONTYPE.STICK:
                e.stickAmount = amount;
                break;
        }

        TakeAffliction(e);
    }

    public virtual void TakeAffliction(HitEvent e)
    {
    }

    /// <summary>
    /// The hit is not applied until the late pass. On a culled entity more than 40 units from the
    /// player, hits stay queued until it passes that check again.
    /// </summary>
    public virtual void RegisterHitEvent(HitEvent e)
    {
        if(e.damage > 0.0f)
            damageCache.Add(e);

        hitEventCache.Add(e);
    }

    /// <summary>
    /// Checks the break condition before each frame, then runs runWhile once per frame. A
    /// timeToWait of 0 ends at once without calling runWhile.
    /// </summary>
    public IEnumerator WaitFor(float timeToWait, Action runWhile = null, Func<bool> breakCondition = null)
    {
        float waitTimer = 0.0f;
        while(waitTimer < timeToWait && (breakCondition == null || !breakCondition()))
        {
            waitTimer += Time.deltaTime;
            if(runWhile != null)
                runWhile();

            yield return null;
        }
    }

    /// <summary>
    /// Rounds to two decimals, e.g. damage 3.14159 and guard 0 give "Damage: 3.14, Guard: 0".
    /// </summary>
    public static string DamageReadout(HitEvent e)
    {
        string output = "Damage: " + System.Math.Round(e.damage,2) + ", Guard: " + System.Math.Round(e.guardAmount,2);

        return output;
    }

    /// <summary>
    /// Same as WaitFor, but it advances by the fixed step and resumes after each physics update.
    /// </summary>
    public IEnumerator WaitForFixed(float timeToWait, Action runWhile = null, Func<bool> breakCondition = null)
    {
        float waitTimer = 0.0f;
        while(waitTimer < timeToWait && (breakCondition == null || !breakCondition()))
        {
            waitTimer += Time.fixedDeltaTime;
            if(runWhile != null)
                runWhile();

            yield return new WaitForFixedUpdate();
        }
    }

    #region Event Utils

    /// <summary>
    /// Flattened to this entity's height, so the result is horizontal and not normalized.
    /// </summary>
    public Vector3 VectorToEntity(Entity e)
    {
        Vector3 targetPoint = e.transform.position;
        targetPoint.y = transform.position.y;
        return targetPoint - transform.position;
    }
    #endregion

    #region Hit reactions
    public virtual void PreProcessHitEvents()
    {
        
    }
    /// <summary>
    /// Called by UpdateAllEntitiesLate after UpdateEntityLate. A rejected hit heavier than
    /// hitWeightClear plays the parry effect, and a lighter one goes to OnAvoidedDamage.
    /// </summary>
    public void ProcessHitEvents()
    {
        // A handler that calls RegisterHitEvent on this same entity during the loop changes the
        // list being enumerated, and List<T> throws InvalidOperationException for that.
        foreach (HitEvent e in hitEventCache)
        {

            bool validDamage = ProcessHitEvent(e);


            if (validDamage && e.source != null && e.source.isPlayer && isEnemy)
            {
                Player.GOT_EM_MOMENT_STATIC = true;
            }

            OnSuccessfulHit(e);

            if(!validDamage)
            {
                if (e.hitWeight > HitEvent.hitWeightClear)
                {
                    if(!paused && hasView)
                        view.OnParryPlayerEffect();
                }
                else
                    OnAvoidedDamage(e);
            }
        }

        hitEventCache.Clear();
        damageCache.Clear();
    }

    //generic
    public virtual bool HitValid(HitEvent e)
    {
        // Rejects only a positive-damage hit while invincible without ignoreInvincibilityFrames; a
        // zero-damage hit passes even during invincibility.
        return !(!e.ignoreInvincibilityFrames && e.damage > 0.0f && isInvincible);
    }

    //callbacks for child classes
    public virtual void OnSuccessfulHit(HitEvent e)
    {

    }

    //Callbacks for each Entity Type
    public virtual bool ProcessHitEvent(HitEvent e)
    {
        // Broadcasts before TakeDamage, so listeners see the hit before health changes. Affliction
        // strength is afflictionDamage times afflictionMulti, or times 1 when the multiplier is 0
        // or less: 10 with multiplier 1.5 gives 15, and with 0 gives 10.
        bool validDamage = false;

        if (HitValid(e))
        {
            Broadcast(e);
            validDamage = TakeDamage(e);
            if (e.hurtbox != null) e.hurtbox.hitEvents.Add(e);
            if (validDamage && isPlayer) GlobalEvents.OnPlayerHit?.Invoke();

            OnSuccessfulHit(e);

            StartCoroutine(ProcessCachedKnockbackSingle());

            if (e.afflictionDamage > 0.0f && !isPlayer && statusEffects != null)
                statusEffects.AddEffect(e.afflictionType, e.afflictionDamage * (e.afflictionMulti > 0.0f ? e.afflictionMulti : 1.0f));

            if (e.hitbox != null)
            {
                // Comparing view with null triggers the lazy view lookup.
                if (view != null)
                    view.Flash(Color.white, 0.15f);
            
                StartCoroutine(ProcessCachedKnockbackSingle());

                if (e.source != null && e.source.isPlayer)
                    Player.GOT_EM_MOMENT_STATIC = true;
            }
        }
        else
        {
            // A rejected hit reaches OnAvoidedDamage here only if it is flagged as an
            // invincibility event.
            if (e.invincibilityEvent)
                OnAvoidedDamage(e);
        }

        return validDamage;
        
    }
    #endregion

    public virtual void GetGrabbed(Transform grabTransform, Transform grabCameraTransform = null)
    {

    }

    public virtual void GetReleased()
    {

    }

    /// <summary>
    /// NoLongerSpears fires only on a change from true to false. Writing spearYanked directly skips
    /// the event.
    /// </summary>
    [field: HideInInspector]
    public bool gettingSpearYanked
    {
        get { return spearYanked; }
        set
        {
            if (spearYanked && !value) NoLongerSpears?.Invoke();
            spearYanked = value;
        }
    }

    //Raised when a spear yank on this entity ends
    public Action NoLongerSpears;

    //Stealth: the view stays hidden while a StealthEffect is on this entity
    public void SetVisible(bool visible) { if (hasView) view.SetVisible(visible); }

    public void SetInvisible()
    {
        SetVisible(false);
    }

    public void StartInvisibiltyCo()
    {
        StartCoroutine(InvisibilityRoutine());
    }

    /// <summary>
    /// Hides the view, then shows it again once no StealthEffect remains or there is no status
    /// component.
    /// </summary>
    IEnumerator InvisibilityRoutine()
    {
        if (hasView) view.SetVisible(false);
        yield return new WaitWhile(() => statusEffects != null && statusEffects.HasEffectOfType(typeof(StealthEffect)));
        if (hasView) view.SetVisible(true);
    }

    public virtual IEnumerator GetSpearYankedRoutine(Player yanker)
    {
        yield return null;
    }


    /// <summary>
    /// Refuses every hit while invincible, whatever its flags. Otherwise it subtracts through the
    /// health setter, applies the scaled knockback immediately, and returns true even for zero
    /// damage.
    /// </summary>
    public virtual bool TakeDamage(HitEvent e)
    {
        if (isInvincible)
            return false;

        health -= e.damage;

        ApplyKnockback(e.knockback * e.knockbackScale);

        return true;
    }

    /// <summary>
    /// Runs the whole ProcessHitEvent path at once rather than queueing the hit.
    /// </summary>
    public virtual void TakeDamage(float damage)
    {
        if (isInvincible)
            return;

        HitEvent e = new HitEvent(null, this, null);
        e.damage = damage;

        ProcessHitEvent(e);
    }

    /// <summary>
    /// The base has no upper bound at startingHealth and ignores force.
    /// </summary>
    public virtual void Heal(float healAmount, bool force = false)
    {
        health += healAmount;
    }

    /// <summary>
    /// OnSetHealth runs even when the value is unchanged.
    /// </summary>
    public virtual void SetHealth(float healthValue)
    {
        if(_health != healthValue)
            _health = healthValue;

        OnSetHealth(healthValue);
    }

    public virtual void OnSetHealth(float health)
    {
        
    }

    #region Knockback
    /// <summary>
    /// Uses e.knockback without knockbackScale, unlike TakeDamage.
    /// </summary>
    public virtual void GetKnocked(HitEvent e, bool cancelExistingVelocity = true)
    {
        GetKnocked(e.knockback, cancelExistingVelocity);
    }

    /// <summary>
    /// Zeroing velocity first makes the knockback the entity's whole horizontal motion instead of
    /// adding to its current speed.
    /// </summary>
    public void GetKnocked(Vector3 vec, bool cancelExistingVelocity = true)
    {
        if (cancelExistingVelocity && _rb != null)
            _rb.velocity = Vector3.zero;

        ApplyKnockback(vec);
    }

    public HitEvent cachedKnockbackEvent
    {
        get 
        {
            return _cbe;
        }
        set
        {
            _cbe = value;
        }
    }

    //NOTE: Ensure that this is only called once per hit
    public IEnumerator ProcessCachedKnockbackSingle()
    {
        // Only one routine can run at a time, and the flag clears when the routine finishes.
        if(!processedKnockbackEvent)
        {
            processedKnockbackEvent = true;
            yield return ProcessCachedKnockbackRoutine();

            //reset flag
            processedKnockbackEvent = false;
        }
    }

    /// <summary>
    /// Each physics step it pushes the entity away from the source with knockback times scale,
    /// divided by a quarter of knockbackLength. Knockback 10, scale 1 and length 0.5 give 10 /
    /// 0.125 = 80 per step, repeated for about 25 steps at a 0.02 s fixed step.
    /// </summary>
    public IEnumerator ProcessCachedKnockbackRoutine()
    {
        if (cachedKnockbackEvent != null)
        {
            HitEvent e = cachedKnockbackEvent;

            if (e.source != null && (e.hitbox == null || !e.hitbox.skipHitPause))
                TimeController.RequestPause(e.source.hitStop);

            if (e.knockback.magnitude > 0.0f)
            {
                float timer = 0.0f;
                float lengthRatio = 0.25f;

                Vector3 knockbackPerFrame = (e.knockback * e.knockbackScale / (e.knockbackLength * lengthRatio));

                while (true)
                {
                    // Waits first, so the first push lands on the next physics step. The loop also
                    // ends early once the entity is dead.
                    yield return new WaitForFixedUpdate();

                    if(dead)
                        break;

                    TakeSelfKnockback(e.source, knockbackPerFrame.magnitude, true);

                    timer += Time.fixedDeltaTime;

                    if (timer >= e.knockbackLength)
                    {
                        break;
                    }
                }
            }
        }
    }

    // A push from outside sets the velocity: speed along direction plus upSpeed up, at most maxSpeed
    public void TakeExternalVelocityAdjust(Vector3 direction, float speed, float maxSpeed, float upSpeed, bool shouldCameraShake = true)
    {
        // ClampMagnitude keeps the direction and caps the length. Direction (1,0,0), speed 10,
        // upSpeed 5 and max 8 give (10,5,0), length 11.18, scaled to about (7.16,3.58,0).
        // CameraController.instance must exist when shake is on.
        velocity = Vector3.ClampMagnitude(direction * speed + transform.up * upSpeed, maxSpeed);
        if (shouldCameraShake)
            CameraController.instance.ScreenShake(0.5f);
    }

    /// <summary>
    /// The vertical part is applied only to a dynamic body with gravity. It uses |y| as a
    /// VelocityChange explosion from one unit below, and skips a negative y when the entity is
    /// dead. The horizontal part is added straight to velocity. knockbackThisFrame is stored even
    /// without a Rigidbody, and attackers read it in TakeSelfKnockback.
    /// </summary>
    public virtual void ApplyKnockback(Vector3 knockback)
    {
        if (_rb != null)
        {
            if (!_rb.isKinematic && _rb.useGravity && !Mathf.Approximately(knockback.y, 0.0f))
            {
                if (knockback.y >= 0.0f || !dead)
                {
                    _rb.AddExplosionForce(Mathf.Abs(knockback.y), transform.position + Vector3.down, 3.0f, 0.0f, ForceMode.VelocityChange);
                }
            }
            _rb.velocity += new Vector3(knockback.x, 0.0f, knockback.z);
        }

        knockbackThisFrame = knockback;
    }

    /// <summary>
    /// Pushes away from the other entity in the horizontal plane, normalized to knockbackAmount, so
    /// sharing its x and z gives no push. A dead entity is pushed only while its body is dynamic
    /// with gravity and the other's last knockback pointed down. The base ignores cancelLunge.
    /// </summary>
    public virtual void TakeSelfKnockback(Entity otherEntity, float knockbackAmount, bool cancelLunge = false)
    {
        if (otherEntity == null)
            return;

        Vector3 vectorToEntity = VectorToEntity(otherEntity);
        vectorToEntity.y = 0.0f;


        Vector3 knockback = -vectorToEntity * knockbackAmount;
        if (otherEntity != null)
        {
            bool canVerticalKnockback = _rb != null && !_rb.isKinematic && otherEntity.knockbackThisFrame.y < 0.0f && _rb.useGravity;

            if (knockback.magnitude > 0.0f && (!dead || canVerticalKnockback))
            {
                knockback = knockback.normalized * knockbackAmount;

                ApplyKnockback(knockback);
            }
        }
    }
    #endregion

    /// <summary>
    /// With the override, it uses GetCenter, which subclasses can move off the transform's origin.
    /// </summary>
    public virtual Vector3 GetFocusPos(bool useOverride = false)
    {
        if(useOverride)
            return GetCenter();
        else
            return transform.position;
    }

    #region Abstract
    public virtual Vector3 GetCenter()
    {
        return cachedSelfTransform.position;
    }

    // Gunk tints the entity's view with its colour for a moment
    public void SetSludgeColor(Color color)
    {
        if (hasView)
            view.Flash(color, 0.5f);
    }

    // Held back by a drag (an urchin's gravity well...): loses part of its speed this physics step
    public virtual void TakeSlow()
    {
        // Each call keeps 90%, so three calls take speed 10 to 7.29.
        velocity *= 0.9f;
    }

    public virtual void GetStunned(HitEvent e)
    {
        GetStunned();
    }

    public virtual void GetInterrupted(HitEvent e)
    {

    }

    public virtual void GetStunned()
    {

    }

    public virtual void GetInterrupted()
    {

    }

    public virtual void GetDowned()
    {

    }
    [ContextMenu("GetStunned")]
    public void GetStunnedDebug()
    {
        GetStunned(null);
    }

    public virtual bool stunned
    {
        get { return false; }
    }
    #endregion

    #region Collision
    /// <summary>
    /// StartCoroutine runs the routine synchronously up to its first yield. With time 0 the restore
    /// therefore runs before the ignores below are set, and they stay until ResetCollisionIgnore.
    /// </summary>
    public void IgnoreCollisions(Entity other, float time = 0.0f)
    {
        if (other != null)
        {
            StartCoroutine(ResetCollisionIgnoreRoutine(physicalColliders.setify(), other.physicalColliders.setify(), time));

            foreach (Collider c in physicalColliders)
                foreach (Collider o in other.physicalColliders)
                {
                    Physics.IgnoreCollision(c, o);
                }
        }
        else
            Debug.Log("Cannot ignore collision; other Entity is null");
    }

    public IEnumerator ResetCollisionIgnoreRoutine(HashSet<Collider> myColliders, HashSet<Collider> theirColliders, float time)
    {
        float timer = 0.0f;
        // The timer does not advance while paused, so a hit pause lengthens the ignore window.
        while(timer < time)
        {
            if(!paused)
                timer += Time.deltaTime;

            yield return null;
        }

        foreach(Collider c in myColliders)
            foreach(Collider o in theirColliders)
            {
                if(o != null)
                    Physics.IgnoreCollision(c, o, false);
            }
    }

    /// <summary>
    /// Restores pairs with the listed colliders, then every pair with each listed collider's
    /// Entity, and finally empties the list.
    /// </summary>
    public void ResetCollisionIgnores()
    {
        foreach(Collider c in physicalColliders)
            foreach(Collider o in ignoredColliders)
            {
                Physics.IgnoreCollision(c, o, false);
            }

        foreach(Collider o in ignoredColliders.setify())
        {
            if(o != null)
                ResetCollisionIgnore(o.GetComponent<Entity>());
        }
        ignoredColliders.Clear();
    }

    /// <summary>
    /// A null entity does nothing; destroyed colliders on the other side are skipped.
    /// </summary>
    public void ResetCollisionIgnore(Entity other)
    {
        if(other != null)
            foreach(Collider c in physicalColliders)
                foreach(Collider o in other.physicalColliders)
                {
                    if(o != null)
                        Physics.IgnoreCollision(c, o, false);
                }
    }
    #endregion

    #region Utils

    #region Hit Detection and Spear
    //determines whether or not the spear can hit this entity
    public bool SpearAngleValid(Vector3 throwerPosition)
    {
        // Works in the xz plane, with the vector running from thrower to entity. The first test
        // passes when that vector is within x of the entity's facing; the second when the reverse
        // vector is within y. Since the reversed angle is 180 minus the first, the defaults 60 and
        // 120 accept every direction except exactly 60°.
        Vector2 xzHitVector = new Vector2(transform.position.x - throwerPosition.x, transform.position.z - throwerPosition.z);

        return (Vector2.Angle(xzHitVector.normalized, cachedSelfTransform.forward.xz()) < maxSpearAngle.x) || (Vector2.Angle(-xzHitVector.normalized, cachedSelfTransform.forward.xz()) < maxSpearAngle.y);
    }

    /// <summary>
    /// Builds one HitEvent per collider, with horizontal knockback from this entity toward the
    /// collider's owner. Only colliders in the collider map reach anyone, so an entity with three
    /// overlapping colliders gets three events, and the caster hits itself if its own colliders
    /// match the mask.
    /// </summary>
    public void HitInRadius(Vector3 origin, float radius, float damage, float knockback, HITWEIGHT hitWeight, LayerMask mask)
    {
        Collider[] hits = Physics.OverlapSphere(origin, radius, mask);

        if(hits.Length > 0)
        {
            foreach(Collider c in hits)
            {
                HitEvent hitEvent = new HitEvent();

                hitEvent.source = this;
                hitEvent.hitWeight = hitWeight;
                hitEvent.damage = damage;
                Entity target = c.FindInParents<Entity>();
                hitEvent.knockback = Vector3.Scale((target != null ? target.transform.position : c.transform.position) - transform.position, new Vector3(1.0f, 0.0f, 1.0f)).normalized * knockback;

                if(TryGetEntityFromCollider(c, out var entity))
                    foreach(Entity e in entity)
                    {
                        if(e != null)
                            e.RegisterHitEvent(hitEvent);
                    }
            }
        }
    }
    #endregion


    #region Spear Properties
    public virtual bool currentlySpearable { get { return false; } }
    public virtual bool forceOutOfSpearRange { get { return false; } }
    /// <summary>
    /// Hidden while spearable right now; otherwise it needs a view and either a separate hitbox
    /// root or the Free type.
    /// </summary>
    public bool isSpearTargetable
    {
        get { return (!currentlySpearable && hasView && (alwaysShowSpearTarget || (spearableType == SpearTech.SPEARHITTYPE.Free))); }
    }

    public virtual SpearTech.SPEARHITTYPE spearableType { get { return SpearTech.SPEARHITTYPE.None; } }

    /// <summary>
    /// Returns the first physical collider, or any child collider, intangible ones included, when
    /// none is physical.
    /// </summary>
    public Collider collider
    {
        get
        {
            return physicalColliders.Length > 0 ? physicalColliders[0] : GetComponentInChildren<Collider>();
        }
    }

    public string label { get { return name; } }
    public virtual bool HasLineOfSight { get { return !forceOutOfSpearRange; } }

    public bool IsOfEntityGroup(EntityGroup group)
    {
        // Only the Targetable group can match; both None and NONE exclude the entity.
        return group == EntityGroup.Targetable && spearableType != SpearTech.SPEARHITTYPE.None && spearableType != SpearTech.SPEARHITTYPE.NONE && !forceOutOfSpearRange;
    }
    #endregion

    #region Collider Utils
    /// <summary>
    /// Active restores baseCollisionLayer, while EnableEntityColliders uses entityColliderLayer;
    /// the two can differ.
    /// </summary>
    public virtual void SetPhysicalCollidersActive(bool active)
    {
        foreach(Collider c in physicalColliders)
        {
            c.gameObject.layer = active ? baseCollisionLayer : entityIntangibleColliderLayer;
        }
    }

    public virtual int entityColliderLayer
    {
        get
        {
            // Looked up by name on every read; LayerMask.NameToLayer returns -1 for an unknown
            // name.
            return LayerMask.NameToLayer("EntityPhysicalCollider");
        }
    }

    public virtual int entityIntangibleColliderLayer
    {
        get
        {
            return LayerMask.NameToLayer("IntangibleCollider");
        }
    }

    public void DisableEntityColliders()
    {
        foreach(Collider c in physicalColliders)
        {
            c.gameObject.layer = entityIntangibleColliderLayer;
        }
    }

    public void EnableEntityColliders()
    {
        foreach(Collider c in physicalColliders)
        {
            c.gameObject.layer = entityColliderLayer;
        }
    }

    #region Tangibility
    /// <summary>
    /// A time of 0 or less is ignored.
    /// </summary>
    public void MakeIntangible(float time)
    {
        if(time > 0.0f)
        {
            intangibleCounters.Add(time);
            UpdateIntangibility();
        }
    }

    /// <summary>
    /// Colliders are made intangible first and become tangible again only when no counter is
    /// positive.
    /// </summary>
    public void UpdateIntangibility()
    {
        DisableEntityColliders();

        foreach(float f in intangibleCounters)
        {
            if(f > 0.0f)
                return;
        }
        EnableEntityColliders();
    }
    #endregion
    #endregion

    public virtual void OnAvoidedDamage(HitEvent e)
    {

    }
    #endregion

    #region EntityBehaviors Update
    public virtual void UpdateStatusEffects()
    {
    }
    /// <summary>
    /// Iterates a snapshot so entities can be added or removed during updates. An entity updates
    /// when it is unculled or within 40 units of the player, needs updates, and is active in the
    /// hierarchy.
    /// </summary>
    public static void UpdateAllEntities()
    {
        foreach(Entity e in ALL_ENTITIES.ToArray())
        {
            if((!e.culled || Vector3.Distance(e.transform.position, PLAYER_POSITION) < 40.0f) && e.NeedsUpdate && e.gameObject.activeInHierarchy)
                e.UpdateEntity();
        }
    }

    public static void UpdateAllCutscene()
    {
        foreach(Entity e in ALL_ENTITIES.ToArray())
        {
            if((!e.culled || Vector3.Distance(e.transform.position, PLAYER_POSITION) < 40.0f) && e.NeedsUpdate && e.gameObject.activeInHierarchy)
            {
                e.UpdateCutscene();
            }
        }
    }
    /// <summary>
    /// For each entity: the late update, including hit pause, then the queued hits, then
    /// PreProcessHitEvents, so that hook runs before the next frame's hits. Status effects skip the
    /// distance check and run for culled entities too.
    /// </summary>
    public static void UpdateAllEntitiesLate()
    {
        foreach (Entity e in ALL_ENTITIES.ToArray())
        {
            if ((!e.culled || Vector3.Distance(e.transform.position, PLAYER_POSITION) < 40.0f) && e.NeedsUpdate && e.gameObject.activeInHierarchy)
            {
                e.UpdateEntityLate();

                e.ProcessHitEvents();
            }

            if ((!e.culled || Vector3.Distance(e.transform.position, PLAYER_POSITION) < 40.0f) && e.NeedsUpdate && e.gameObject.activeInHierarchy)
            {
                e.PreProcessHitEvents();
            }

            if(e.NeedsUpdate && e.gameObject.activeInHierarchy)
            {
                e.UpdateStatusEffects();
            }
        }
    }
    #endregion

    #region Type checks
    public virtual bool isPlayer
    {
        get
        {
            return false;
        }
    }

    public virtual bool isEnemy
    {
        get
        {
            return false;
        }
    }

    public virtual bool isRangedAttackEntity
    {
        get
        {
            return false;
        }
    }

    public virtual bool TryGetBouncedByBumper(Bumper bumper)
    {
        return false;
    }

    #endregion

    #region debug
    public static void PEWLOG(string s)
    {
        UnityEngine.Debug.Log("PEW: " + s);
    }
    #endregion

    //Drives the entity and hitbox updates from the engine loop
    public class EntityUpdater : MonoBehaviour
    {
        /// <summary>
        /// A single updater per run, kept across scene loads. Ensure is called from every Awake,
        /// and only the first call creates it.
        /// </summary>
        static EntityUpdater instance;

        public static void Ensure()
        {
            if (instance == null)
            {
                instance = new GameObject("EntityUpdater").AddComponent<EntityUpdater>();
                DontDestroyOnLoad(instance.gameObject);
            }
        }

        void Update()
        {
            UpdateAllEntities();
        }

        /// <summary>
        /// Static hitboxes update after every entity has processed this frame's hits.
        /// </summary>
        void LateUpdate()
        {
            UpdateAllEntitiesLate();
            StaticHitbox.UpdateAllStaticHitboxes();
        }
    }
}
