/*
 * Adds to Enemy its AI state switching, the values it reads from its stats, and the coroutines for
 * stuns, poise, deaths and drops. TransitionStates is the one place that changes _currentAIState,
 * and SetState finds a child state by name and goes through it. Many properties read stats or
 * aggro each time they are read and store nothing of their own. The coroutines wait with
 * WaitForSeconds, which uses scaled time, and they only run when the caller starts them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public partial class Enemy
{
    public enum AggroState
    {
        Passive,
        Aggroed
    }

    /// <summary>
    /// The state is worked out from the aggro flag and not stored.
    /// </summary>
    public AggroState aggroState { get { return aggro ? AggroState.Aggroed : AggroState.Passive; } }
    [Serializable] public class DeathSettings { public bool resetsCheckpointOnDeath, resetsLocationOnDeath, noDelay; }
    public DeathSettings deathSettings = new DeathSettings();
    public event Action<Enemy> aggroStateChanged;
    public event Action<Entity> entityDestroyed;
    public UnityEvent<AIState> onAIStateEntered = new UnityEvent<AIState>();
    public UnityEvent<HitEvent> onHitboxSuccess = new UnityEvent<HitEvent>(), onKillEntity = new UnityEvent<HitEvent>();
    public UnityEvent onGrabSuccess = new UnityEvent();
    public Action<HitEvent> onDamaged;

    /// <summary>
    /// onDamaged fires only for a hit that the base accepted.
    /// </summary>
    public override bool TakeDamage(HitEvent e)
    {
        if (!base.TakeDamage(e))
            return false;
        onDamaged?.Invoke(e);
        return true;
    }

    AnimationEvents _animationEvents;
    /// <summary>
    /// The AnimationEvents object is made on first use and reused after that.
    /// </summary>
    public AnimationEvents animationEvents { get { return _animationEvents ??= new AnimationEvents(this); } }
    public bool grabSuccess { get { return grabbedEntity != null; } }

    public override void GrabEntity(Entity e, Transform grabTransform, Transform grabCameraTransform = null)
    {
        base.GrabEntity(e, grabTransform, grabCameraTransform);
        // onGrabSuccess fires after the base grab, whatever its outcome.
        onGrabSuccess.Invoke();
    }

    public Action<Entity> onFocusEvent, onLoseFocusEvent;
    public CameraController cameraController;
    // The points an EnemyScaler moves with the enemy's size
    public Transform damageThresholdTransform, weakspotTransform, aggroEyeTransform, attackTransform;
    public EnemyScaler enemyScaler;
    /// <summary>
    /// This is null while the enemy isn't aggroed, even if aggroTarget is still set.
    /// </summary>
    public Character target { get { return aggro ? aggroTarget : null; } }
    public EnemyTarget currentTarget { get { return EnemyTarget.Of(this); } }
    // Flinching from a hit; a tough enemy's flinch can be cut short, a throwable one can be speared mid-flinch
    public bool isFlinching, tough, isThrowable;
    public Coroutine flinchCoroutine;
    public bool idle { get { return !aggro; } }

    /// <summary>
    /// This and the properties below read stats on every access, so a change to stats shows at
    /// once.
    /// </summary>
    public bool alwaysAggro { get { return stats.alwaysAggro; } }
    public bool constantAggroRadius { get { return stats.constantAggroRadius; } }
    public virtual float visualAggroAngle { get { return stats.visualAggroAngle; } }
    public bool nonFriction { get { return stats.nonFriction; } }
    public bool canPathfindThroughGunk { get { return stats.pathfindThroughGunk; } }
    public bool overridePoise { get { return stats.overridePoise; } }
    public bool overrideKnockbackMultiplier { get { return stats.overrideKnockbackMultiplier; } }
    public bool overridePoiseBreakTime { get { return stats.overridePoiseBreakTime; } }
    public int startingPoiseOverride { get { return stats.startingPoiseOverride; } }
    public float knockbackMultiplier { get { return stats.GetKnockbackMultiplier(); } }
    public float poiseBreakTimeOverride { get { return stats.poiseBreakTimeOverride; } }
    public bool immuneToPoiseBreak { get { return stats.immuneToPoiseBreak; } }
    public FishingStats fishingStats { get { return stats.fishingStats; } }
    public bool lookAtPlayerWhenFished { get { return stats.lookAtPlayerWhenFished; } }
    public Vector2 clipDrops { get { return stats.clipDrops; } }
    public bool actualRagdollDeath { get { return stats.actualRagdollDeath; } }
    public bool kinematicDeath { get { return stats.kinematicDeath; } }
    public bool gravityOnDeath { get { return stats.gravityOnDeath; } }
    public bool blockAutoTargeting { get { return stats.blockAutoTargeting; } }
    public bool ignoreLineOfSight { get { return stats.ignoreFocusLOS; } }

    public bool canSpawnDrops = true;
    // Set on enemies spawned into an arena: they die with its floor
    public bool killWithFloorArena;

    [HideInInspector]
    public float aggroMultiplier = 1;
    // A test gym's enemy, once made ready to join the fight club
    public bool spawned;
    public Sprite enemyIcon;

    /// <summary>
    /// Marks the enemy as spawned and scales its aggro by the given multiplier.
    /// </summary>
    public void Setup(float aggroMultiplier)
    {
        this.aggroMultiplier = aggroMultiplier;
        spawned = true;
    }

    [HideInInspector]
    public float manualMiniStunTime;
    [HideInInspector]
    public float manualMiniStunBufferTime;
    [HideInInspector]
    public float stopAimingAt;
    [HideInInspector]
    public float lastTransitionTime;

    public ChaseState _chaseState;

    public ChaseState chaseState
    {
        get
        {
            // Inactive children are searched too. When nothing is found, the result is null and
            // the next read searches again.
            return _chaseState ? _chaseState : _chaseState = GetComponentInChildren<ChaseState>(true);
        }
    }

    public float DistanceFromTarget
    {
        get
        {
            // This needs aggroTarget to be set.
            return Vector3.Distance(transform.position, aggroTarget.transform.position);
        }
    }

    /// <summary>
    /// Each read returns a new copy of the list, so changes to it don't reach aiStates.
    /// </summary>
    public List<AIState> states { get { return new List<AIState>(aiStates); } }

    /// <summary>
    /// The yaw in degrees, from 0 to 360.
    /// </summary>
    public float angle { get { return transform.eulerAngles.y; } }

    public bool IsAlive
    {
        get { return !dead; }
        // True revives only a dead enemy and false kills only a living one; setting the current
        // state does nothing.
        set
        {
            if (value && dead)
                InitializeHealth();
            else if (!value && !dead)
                Die();
        }
    }

    /// <summary>
    /// The old state is turned off before the new one starts. The entry time is set before
    /// EnterState runs, and the events fire last. from may be null for the first state.
    /// </summary>
    public void TransitionStates(AIState from, AIState to)
    {
        lastTransitionTime = Time.time;
        // When a state moves to itself it stays enabled and EnterState runs again.
        if (from != null && from != to)
            from.enabled = false;
        _currentAIState = to;
        to.timeEnteredState = Time.time;
        to.enabled = true;
        to.EnterState();
        onAIStateEntered.Invoke(to);
        OnStateChange?.Invoke(from, to);
    }

    public event Action<AIState, AIState> OnStateChange;
    // The effect left behind when the enemy is put away
    public GameObject deactivateFX;

    public void DeactivateWithFX()
    {
        // The effect is placed at the enemy's pose and isn't parented, so it stays after the enemy
        // is turned off.
        if (deactivateFX != null) Instantiate(deactivateFX, transform.position, transform.rotation);
        gameObject.SetActive(false);
    }

    public float distance2DToTarget { get
    {
        // Height is dropped: a target 3 to the side, 4 ahead and 10 up is 5 away.
        Vector3 d = aggroTargetPosition - transform.position;
        d.y = 0f;
        return d.magnitude;
    } }

    public void SetState(string stateName)
    {
        // This matches the GameObject name and includes inactive states. An unknown name changes
        // nothing, and if names repeat the first match is used.
        AIState next = GetComponentsInChildren<AIState>(true).FirstOrDefault(s => s.name == stateName);
        if (next != null)
            TransitionStates(_currentAIState, next);
    }

    public virtual void BreakAI()
    {
        // onBreakStart fires before the current state's Break.
        onBreakStart?.Invoke();
        if (_currentAIState != null)
            _currentAIState.Break();
    }

    public void RemoveAggro()
    {
        aggro = false;
    }

    // Spawns one umami geode at the offset, its up along the given direction
    public void SpawnUmamiCrystal(Vector3 offset, Vector3 up, bool playSFX)
    {
        // The geode is parented under GameManager and not under the enemy, so removing the enemy
        // leaves it in place. FromToRotation turns the geode's up towards the given direction.
        GameObject go = Instantiate(stats.umamiGhost.geodeToUse, transform.position + offset, Quaternion.FromToRotation(Vector3.up, up), GameManager.instance.transform);
        StartCoroutine(MoveUmamiGeode(go));
        UmamiGeode geode = go.GetComponent<UmamiGeode>();
        // A volume of 0 keeps the drop silent when playSFX is false.
        geode.dropVolume = playSFX ? stats.umamiGhost.dropFMODVolume : 0;
        geode.dropPitch = stats.umamiGhost.dropFMODPitch;
    }

    public void GotStunned(float time)
    {
        // The larger value is kept: a stun of 2 followed by one of 1 stays at 2.
        manualMiniStunTime = Mathf.Max(manualMiniStunTime, time);
        animator.SetFloat("Recovered", 0f);
        agent.isStopped = true;
        transform.hasChanged = true;
    }

    public void RepositionSpawn(Vector3 position, Quaternion rotation)
    {
        // The new pose also becomes the spawn point and idle facing, so Respawn and neutralForward
        // use it.
        transform.SetPositionAndRotation(position, rotation);
        spawnPos = position;
        targetState.idleRotation.YaxisOrientation = rotation.eulerAngles.y;
    }

    // The fight starts over: the enemy calms down, heals and stands at its spawn again
    public void Respawn()
    {
        aggro = false;
        InitializeHealth();
        if (agent && agent.enabled)
        {
            // Warp moves an enabled agent on the navmesh. The transform is then set as well for
            // when no agent is running.
            agent.Warp(spawnPos);
        }
        transform.position = spawnPos;
    }

    [Serializable]
    public struct IdleRotation
    {
        public float YaxisOrientation;
    }

    [Serializable]
    public class IdleTarget
    {
        public IdleRotation idleRotation;
    }

    // Where the enemy turns back to when it can't aim at its target
    public IdleTarget targetState = new IdleTarget();
    public Ragdoll ragDoll;
    public GameObject exclamationMarkFX;
    public GameObject questionMarkFX;
    public Transform headAttachPoint;
    public bool leashed;
    public bool permadeath, killsWithPermaDeathAlive;
    public int _aggroCheckFrame = -1;
    /// <summary>
    /// This is true only in the frame AggroCheckRoutine last ran; -1 means it has never run.
    /// </summary>
    public bool cachedAggroTargetPositionThisFrame { get { return _aggroCheckFrame == Time.frameCount; } }

    // An enemy led farther than its aggro radius from its spawn goes back
    public bool Leashed()
    {
        // The result is also stored in leashed. With an aggroRadius of 10, a spawn 12 away gives
        // true.
        return leashed = Vector3.Distance(transform.position, spawnPos) > aggroRadius;
    }

    public Vector3 FetchOwnerFocus(Enemy e)
    {
        // This reads the focus of the given enemy's newTarget, not this enemy's.
        return e.newTarget.GetFocusPos();
    }

    public void AggroCheckRoutine()
    {
        _aggroCheckFrame = Time.frameCount;
        UpdateView();
    }

    // A hard landing costs poise
    public void TestStun(float fallHeight)
    {
        // The fall height itself is passed as the poise damage; zero or negative heights do
        // nothing.
        if (fallHeight > 0)
            TryTakePoiseDamage(fallHeight);
    }

    public void PlayAggroSound()
    {
        if (!suppressAggroShout)
            Play(stats.sounds.sfxAggro);
    }

    public void SpawnExclamationMark()
    {
        // The mark goes on the head point, or on the enemy if there is none, and is destroyed
        // after 2 seconds.
        if (exclamationMarkFX)
            Destroy(Instantiate(exclamationMarkFX, headAttachPoint ? headAttachPoint : transform), 2f);
    }

    public void PlayAnimationClip(AnimationClip clip, bool crossFade)
    {
        // The animator state is found by the clip's name, so the controller needs a state with
        // that name.
        if (!clip)
            return;
        if (crossFade)
            animator.CrossFade(clip.name, 0.1f);
        else
            animator.Play(clip.name);
    }

    public void CreateItemDrop(Item item, Transform at, bool launch)
    {
        if (!item)
            return;
        // The item is unparented so it isn't moved or hidden along with the enemy.
        item.transform.SetParent(null);
        item.transform.SetPositionAndRotation(at.position, at.rotation);
        item.gameObject.SetActive(true);
        if (launch && item.rb)
            item.rb.velocity = Vector3.up * 5f;
    }

    public IEnumerator KillAfter(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(go);
    }

    public IEnumerator PoiseBreakCoolDown(float time)
    {
        yield return new WaitForSeconds(time);
        // Poise is restored to full, and the state goes back to Normal only if it is still Poise.
        canTakePoiseDamage = true;
        currentPoise = maxPoise;
        knockbackDirection = Vector3.zero;
        if (state == CHARACTERSTATE.Poise)
            state = CHARACTERSTATE.Normal;
    }

    public IEnumerator FriendlyAlly(float time)
    {
        isAlly = true;
        yield return new WaitForSeconds(time);
        isAlly = false;
    }

    public IEnumerator FreezeCoR(float freezeMulti, float hitPause, float slowdownAmount)
    {
        if (hitPause > 0)
            EnterHitPause(hitPause);
        // The animator is reset to speed 1 afterwards, not to the speed it had before.
        timeSlow = slowdownAmount;
        if (animator)
            animator.speed = slowdownAmount;
        yield return new WaitForSeconds(freezeMulti);
        timeSlow = 1f;
        if (animator)
            animator.speed = 1f;
    }

    public IEnumerator AirborneParryRoutine(HitEvent e)
    {
        // The agent is turned off so the Rigidbody can carry the knockback plus 8 upward.
        if (agent)
            agent.enabled = false;
        if (rb)
            rb.velocity = e.knockback + Vector3.up * 8f;
        // This short wait lets the enemy leave the ground; without it the grounded check could
        // pass at once.
        yield return new WaitForSeconds(0.2f);
        yield return new WaitUntil(() => onGround || dead);
        isAirborneEnemyControlled = false;
        // The stun is applied even if the enemy died while airborne.
        GetStunned(e);
    }

    public IEnumerator RagdollOrSkyOrDust(HitEvent killEvent)
    {
        // A ragdoll is used when it is enabled and has bodies. Otherwise one Rigidbody is launched
        // unless kinematicDeath is set. DieVisuallyRoutine runs in every case.
        if (actualRagdollDeath && ragdolls != null && ragdolls.Length > 0)
        {
            if (animator)
                animator.enabled = false;
            foreach (Rigidbody r in ragdolls)
            {
                r.isKinematic = false;
                // VelocityChange adds the knockback to each body directly, whatever its mass.
                r.AddForce(killEvent.knockback, ForceMode.VelocityChange);
            }
        }
        else if (rb && !kinematicDeath)
        {
            rb.isKinematic = false;
            rb.useGravity = gravityOnDeath;
            rb.velocity = killEvent.knockback + Vector3.up * 10f;
        }
        yield return DieVisuallyRoutine();
    }

    public IEnumerator ShowHideKillCR(bool show)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            r.enabled = show;
        SetPhysicalCollidersActive(show);
        yield return null;
    }

    // Drops that despawn once the player walks away from them
    public IEnumerator NearbyPlayerDespawnerRoutine(DropData drop)
    {
        // A failed roll or a negative index spawns nothing.
        var roll = drop.Roll();
        if (!roll.success || roll.itemSelected < 0)
            yield break;
        GameObject go = Instantiate(drop.DropSelection(roll.itemSelected), transform.position + Vector3.up, Quaternion.identity);
        // The wait ends when the drop is gone, the player is gone, or the player is farther than
        // aggroRadius from the drop.
        yield return new WaitUntil(() => !go || !Player.instance || Vector3.Distance(Player.instance.transform.position, go.transform.position) > aggroRadius);
        if (go)
            Destroy(go);
    }

    public IEnumerator AcquireItemAfterDrop(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Null entries are skipped.
        foreach (Item item in acquireOnDeath)
            if (item)
                item.ObtainItem();
    }

    public IEnumerator MoveUmamiGeode(GameObject geode)
    {
        Vector3 start = geode.transform.position;
        // The end point is 2 units from the start along a random direction, made to unit length
        // first.
        Vector3 end = start + UnityEngine.Random.onUnitSphere.XZ().normalized * 2f;
        // Stepping by twice deltaTime makes the hop last half a second, peaking 1.5 up at t = 0.5.
        // It stops early if the geode is destroyed, and the geode is not snapped to the exact end.
        for (float t = 0; t < 1f && geode; t += Time.deltaTime * 2f)
        {
            geode.transform.position = Vector3.Lerp(start, end, t) + Vector3.up * Mathf.Sin(t * Mathf.PI) * 1.5f;
            yield return null;
        }
    }

    public void SetEnemyData(EncounterData.Spawn data)
    {
        // Only the values that are set replace the enemy's own; hideOnStart deactivates it.
        if (data.startingState != null)
            p_startingState = data.startingState;
        if (data.dropsOnDeath != null && data.dropsOnDeath.Length > 0)
            dropOnDeath = data.dropsOnDeath;
        if (data.hideOnStart)
            gameObject.SetActive(false);
    }

    public Transform GetClosestCrabTransform(Vector3 position, float radius, bool includeAllies)
    {
        // This skips itself, dead enemies, enemies beyond radius, and allies unless includeAllies
        // is set. It returns the nearest match, or null when none is left.
        Enemy closest = activeEnemies.Where(e => e != this && !e.dead && (includeAllies || !e.isAlly) && Vector3.Distance(e.transform.position, position) <= radius)
            .OrderBy(e => Vector3.Distance(e.transform.position, position)).FirstOrDefault();
        return closest ? closest.transform : null;
    }

    // The way the enemy faces at rest
    public Vector3 neutralForward
    {
        get
        {
            // Only the yaw is used, so the result always lies flat.
            return Quaternion.Euler(0f, targetState.idleRotation.YaxisOrientation, 0f) * Vector3.forward;
        }
        set
        {
            // Only the heading is kept: a vector pointing up and forward stores just its yaw.
            targetState.idleRotation.YaxisOrientation = Quaternion.LookRotation(value).eulerAngles.y;
        }
    }

    // Where the idle enemy walks to (its spawn point when null)
    public Vector3? aiDestination;

    // When the enemy last heard a fellow enemy's alert, and who raised it
    public float heardEnemy;
    public Enemy enemyWhoHeard;

    // Whether the enemy may be culled (subclasses narrow it)
    public virtual bool canBeCulled { get { return !neverCull; } }

    public event Action onBreakStart;

    public bool hasLineOfSight
    {
        get
        {
            // This is false with no target. Otherwise it is true when nothing on the vision-block
            // layers lies between the two focus points; triggers are ignored.
            return aggroTarget && !Physics.Linecast(GetFocusPos(), aggroTarget.GetFocusPos(), GameManager.instance.lmask_EnemyVisionBlock, QueryTriggerInteraction.Ignore);
        }
    }

    // When the animation last raised an event (an attack's hit frame...)
    public float lastAnimationTriggerTime;

    public override void AnimationTrigger(int index)
    {
        base.AnimationTrigger(index);
        // The time is recorded after the base handling.
        lastAnimationTriggerTime = Time.time;
    }

    // How much of a threat the enemy is in a fight
    public int GetAttackValue()
    {
        // This reads combatMusicWeight from the stats.
        return stats.combatMusicWeight;
    }

    // A hold on the enemy (a bobbit trap...) ends in a finishing blow from its owner
    public void ExecuteAttempt(Entity source, Vector3 from)
    {
        // This only acts on a living enemy; from becomes the contact point of the killing hit.
        if (!dead)
            Die(new HitEvent(source, this, null) { contactPoint = from });
    }
}
