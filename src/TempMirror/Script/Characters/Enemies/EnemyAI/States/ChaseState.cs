/*
 * Chases the enemy's aggro target as an AI state. UpdateStateRoutine turns toward the target for
 * delayBeforeStart, tries to repel nearby chasers, starts a timeout that calls StopChasing after
 * maxChaseTime, waits until every validity check passes, then checks strafing each fixed step
 * until the enemy is dead or no longer aggro. CheckStrafeState and TryStartStrafe share the
 * strafing, strafeRight and strafeTick fields. UpdateLookVector, UpdateOffset and ProcessChasing
 * share offset and the periodic fields to aim the character at a point swinging around the target.
 * repellingChaseStates is a static list shared by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class ChaseState : EnemyState
{
    /// <summary>
    /// Filled by TryRepelEnemies when repelFromOtherEnemies is set and by TestAllRepels; each state
    /// removes itself in OnDisable.
    /// </summary>
    public static List<ChaseState> repellingChaseStates = new List<ChaseState>
    {
        Capacity = 100
    };

    [BoxGroup("Idle States")]
    public AIState idleState;

    [BoxGroup("Idle States")]
    public AIState timeoutState;

    // how far outside radius the chaser will go before giving up and returning to idle
    [BoxGroup("Idle States")]
    public float extraReturnToIdleDistance;
    
     [BoxGroup("Chase Behavior")]
     public Character.PATHFINDINGMODE pathfindingMode = Character.PATHFINDINGMODE.Direct;

    [BoxGroup("Chase Behavior")]
    [ShowFixedFrames]
    public float delayBeforeStart;

    /// <summary>
    /// x and y are the ends of the range that maxChaseTime lerps between.
    /// </summary>
    [BoxGroup("Chase Behavior")]
    public Vector2 minChaseTime;
    
        /// <summary>
        /// Any positive value replaces the computed chase time.
        /// </summary>
        [BoxGroup("Chase Behavior")]
    public float chaseTimeoutOverride = 0;

    [BoxGroup("Chase Behavior")]
    public bool strafeIfLosBlocked;
    [BoxGroup("Chase Behavior")]
    [ShowIf("strafeIfLosBlocked")] 
    public float strafeEntryTime;
    
    [BoxGroup("Chase Behavior")]
    [ShowIf("strafeIfLosBlocked")]
    public float strafeExitTime;
    
    [BoxGroup("Chase Behavior")]
    [ShowIf("strafeIfLosBlocked")]
    public float strafeRaycastDistance;

    // let enemies go faster or slower than player walk speed (1 = same, 2 = twice, 0.5 = half)
    [BoxGroup("Chase Behavior")] 
    public float speedMultiplier = 1;

    // let enemies look at center, 0.75 look 75% between center and targeting, 1.25 looks 25% past target
    [BoxGroup("Chase Behavior")] 
    public float aimMultiplier = 1;
    
    [BoxGroup("Chase Behavior")]
    [ShowIf("strafeIfLosBlocked")] 
    public float maxStrafeDistance;

    public Vector3 chaseTargetOffset = Vector3.zero;
    [BoxGroup("Chase Behavior")]
    public float chaseAngleOffset = 0;

    [BoxGroup("Animation")]
    public string entryAnimationTrigger;

    [BoxGroup("Animation")]
    public string exitAnimationTrigger;
    
    [BoxGroup("SFX")]
    public string chaseLoopEvent;

    [BoxGroup("etc")]
    public bool repelFromOtherEnemies;

    [BoxGroup("etc")]
    [ShowIf("repelFromOtherEnemies")]
    public Vector2 repelRadiusMinMax;
    [BoxGroup("etc")]
    [ShowIf("repelFromOtherEnemies")]
    public Vector2 repelForceMinMax;
    
    public bool strafing;
    public bool strafeRight;
    public float strafeTick;
    /// <summary>
    /// Degrees, compared against DAngleBetween in TryStartStrafe.
    /// </summary>
    public float maxAngleDifference = 45;
    public LayerMask losMask, detectionMask;
    public FMODUnity.StudioEventEmitter chaseSFXEmitter;

    // The look point swings around the target: by periodicOffsetValue degrees, or units sideways when only looking towards the center
    public bool onlyLookTowardsCenter;
    /// <summary>
    /// Chooses the sign of periodicOffsetValue and is flipped on each period in UpdateLookVector.
    /// </summary>
    public bool periodicOffsetFlip;
    public float periodicOffsetTime, periodicOffsetValue;
    /// <summary>
    /// The look vector, written by UpdateOffset and read by ProcessChasing.
    /// </summary>
    public Vector2 offset;

    /// <summary>
    /// Recomputed on each read from the DFlatten positions of this transform and the aggro target.
    /// </summary>
    public float distance
    {
        get
        {
            return Vector2.Distance(transform.position.DFlatten(), enemy.aggroTargetPosition.DFlatten());
        }
    }

    public bool neutralized { get { return enemy.dead || !enemy.aggro; } }

    public override string ToString()
    {
        return $"{name} ==> Distance: {distance}";
    }
    
    /// <summary>
    /// Example: minChaseTime (2,6) gives 6 seconds at chaseAngleOffset 0, 4 at 90 and 2 at 180;
    /// Mathf.Lerp clamps, so offsets beyond 180 also give 2.
    /// </summary>
    public float maxChaseTime => chaseTimeoutOverride > 0 ? chaseTimeoutOverride : Mathf.Lerp(minChaseTime.x, minChaseTime.y, 1 - Mathf.Abs(chaseAngleOffset) / 180);

    // helper function to test all repels
    public static void TestAllRepels()
    {
        // Enables repelling on every ChaseState found and refills the static list with them.
        ChaseState[] presentStates = FindObjectsOfType<ChaseState>();
        UnityEngine.Debug.Log($"Found {presentStates.Length} chase states");
        repellingChaseStates.Clear();
        repellingChaseStates.AddRange(presentStates);

        foreach (ChaseState rs in FindObjectsOfType<ChaseState>())
        {
            rs.repelFromOtherEnemies = true;
        }
    }

    public override void EnterState()
    {
        base.EnterState();
    }

    /// <summary>
    /// Registers this state only when repelFromOtherEnemies is set, but runs the static repel in
    /// either case.
    /// </summary>
    public void TryRepelEnemies()
    {
        if (repelFromOtherEnemies && !repellingChaseStates.Contains(this))
        {
            repellingChaseStates.Add(this);
        }
    
        TryRepelEnemies(enemy, repelRadiusMinMax, repelForceMinMax);
    }
        
    /// <summary>
    /// Reads maxChaseTime once at the start and runs as its own coroutine, alongside the strafe
    /// loop.
    /// </summary>
    public IEnumerator ChaseTimeoutRoutine()
    {
        float t = Time.time + maxChaseTime; 
        while (Time.time < t)
        {
            yield return null;
        }
        StopChasing();
    }

    public override IEnumerator UpdateStateRoutine()
    {
        // During the delay the transform keeps facing the target each frame through WaitFor.
        yield return StartCoroutine(WaitFor(delayBeforeStart, () => transform.LookAt(enemy.aggroTargetPosition.DFlatten().DUnflatten())));

        TryRepelEnemies();

        StartCoroutine(ChaseTimeoutRoutine()); 
        
        // Stays here while any validity check fails, so the strafe loop starts only when the state
        // is valid.
        while (!StateIsValid())
        {
            yield return new FixedWaitForSeconds(Time.fixedDeltaTime);
        }

        // When the loop ends, control returns to MainStateRoutine, which runs this routine again:
        // another delay, repel attempt and timeout.
        while (!neutralized)
        {
            CheckStrafeState();
            // WaitFor with no action waits frames until a fixed step's worth of time has passed.
            yield return StartCoroutine(WaitFor(Time.fixedDeltaTime, null));
        }
    }

    public void ProcessChasing()
    {
        character.transform.LookAt(transform.position + offset.DFlattenIntoV3());
    }

    /// <summary>
    /// When the period expires, the sign flips and a new value and period are drawn: a few units
    /// sideways with a longer period in center mode, up to 20 degrees with a shorter period
    /// otherwise.
    /// </summary>
    public void UpdateLookVector()
    {
        periodicOffsetTime -= Time.deltaTime;
        if (periodicOffsetTime <= 0)
        {
            periodicOffsetFlip = !periodicOffsetFlip;
            if (onlyLookTowardsCenter)
            {
                periodicOffsetValue = UnityEngine.Random.Range(-2f, 2f);
                periodicOffsetTime = UnityEngine.Random.Range(0.5f, 1.5f);
            }
            else
            {
                periodicOffsetValue = UnityEngine.Random.Range(-20f, 20f);
                periodicOffsetTime = UnityEngine.Random.Range(0.25f, 0.75f);
            }
        }

        UpdateOffset();
    }

    /// <summary>
    /// Compares the 3D distance from spawnPos with aggroRadius plus the extra; aggroRadius 10 and
    /// extra 5 put the threshold at 15.
    /// </summary>
    public bool outsideOfIdleRadius
    {
        get
        {
            return Vector3.Distance(transform.position, enemy.spawnPos) >
                                               enemy.aggroRadius + extraReturnToIdleDistance;
        }
    }

    /// <summary>
    /// base.OnDisable runs OnBreak, which already stops the emitter here; the removal keeps
    /// disabled states out of the static list.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        repellingChaseStates.Remove(this);
        if (chaseSFXEmitter != null)
            chaseSFXEmitter.Stop();
    }

    public override void OnBreak()
    {
        base.OnBreak();
        if (chaseSFXEmitter != null)
            chaseSFXEmitter.Stop();
    }

    public void UpdateOffset()
    {
        // toTarget is scaled by aimMultiplier before the swing is applied.
        Vector2 toTarget = (enemy.aggroTargetPosition.DFlatten() - transform.position.DFlatten()) * aimMultiplier;
        float value = periodicOffsetFlip ? periodicOffsetValue : -periodicOffsetValue;
        // In center mode the perpendicular of toTarget (a quarter turn counterclockwise) times
        // value is added: toTarget (4,0) with value 2 gives (4,2). Otherwise toTarget is rotated
        // about Z by chaseAngleOffset plus value degrees.
        offset = onlyLookTowardsCenter ? toTarget + new Vector2(-toTarget.y, toTarget.x).normalized * value : (Vector2)(Quaternion.Euler(0, 0, chaseAngleOffset + value) * toTarget);
    }

    // Gives up the chase for the timeout state (or idle)
    public void StopChasing()
    {
        // PickNextState inside ExitState may still replace this choice, depending on
        // transitionType.
        OverrideNextState(timeoutState != null ? timeoutState : idleState);
        ExitState();
    }

    // The offset a ray gets along dir before it hits something (the whole distance when nothing is hit)
    public static Vector2 SmartRaycast(Vector3 origin, Vector3 dir, float dist, LayerMask mask)
    {
        RaycastHit2D hit = Physics2D.Raycast(origin, dir, dist, mask);
        // The direction is cut to 2D before normalizing, which drops z.
        return ((Vector2)dir).normalized * (hit.collider != null ? hit.distance : dist);
    }

    public void MaintainLoops()
    {
    }

    /// <summary>
    /// Does nothing unless strafeIfLosBlocked is set. While not strafing it tries to start on every
    /// call; while strafing it re-checks only once strafeTick has passed, keeps going only if all
    /// five tests hold, and otherwise stops.
    /// </summary>
    public void CheckStrafeState()
    {
        if (!strafeIfLosBlocked)
            return;
        
        if (strafing)
        {
            if (Time.fixedTime >= strafeTick)
            {
                Vector3 dir = strafeRight ? transform.right : -transform.right;
                Vector2 srp = SmartRaycast((transform.position).Y(1), dir, strafeRaycastDistance, losMask);
                bool enemyDetectsPlayer = Physics2D.Raycast((transform.position).Y(1), dir, strafeRaycastDistance, detectionMask);
                bool enemyHitsWall = Physics2D.Raycast((transform.position).Y(1), dir, strafeRaycastDistance, losMask); 
                // Casts from the target toward this enemy over the current distance, against
                // losMask.
                bool playerHitsEnemy = Physics2D.Raycast(enemy.aggroTargetPosition.DFlatten().DAddY(1), (transform.position.DFlatten() - enemy.aggroTargetPosition.DFlatten()).DAddY(1).normalized, distance, losMask);
                bool playerSeesStrafePoint;
                bool distanceCheck;

                Vector2 endPos = transform.position.DFlatten() + srp;
                Vector2 lastStrafePosition = endPos;
                playerSeesStrafePoint =
                    Physics2D.Raycast(enemy.aggroTargetPosition.DFlatten(), endPos - enemy.aggroTargetPosition.DFlatten(), Vector2.Distance(endPos, enemy.aggroTargetPosition.DFlatten()), losMask); 
                // The strafe end point must be nearer the target than the current position, yet at
                // least maxStrafeDistance plus strafeRaycastDistance from it; with 3 and 2 that is
                // 5 units.
                distanceCheck = Vector2.Distance(enemy.aggroTargetPosition.DFlatten(), transform.position.DFlatten()) >
                        Vector2.Distance(enemy.aggroTargetPosition.DFlatten(), lastStrafePosition)
                        && Vector2.Distance(enemy.aggroTargetPosition.DFlatten(), lastStrafePosition) >= maxStrafeDistance + strafeRaycastDistance;

                if (enemyDetectsPlayer && !enemyHitsWall && !playerSeesStrafePoint && playerHitsEnemy && distanceCheck)
                {
                    // Continuing re-runs TryStartStrafe, which may switch sides and sets a new
                    // tick.
                    TryStartStrafe();
                }
                else
                {
                    strafing = false;
                    
                }
            }
        }
        else
        {
            TryStartStrafe();
        }
    }

    /// <summary>
    /// Casts to both sides; rhit starts true when the right cast is shorter, then the angle tests
    /// override it, the left test last. A side is taken only when its end point is not farther from
    /// the target than the other's; otherwise strafing keeps its old values. The tick is re-armed
    /// on every call with a random time between strafeEntryTime and strafeExitTime.
    /// </summary>
    public void TryStartStrafe()
    {
        Vector2 drp = SmartRaycast((transform.position).Y(1), transform.right, strafeRaycastDistance, losMask); // Right raycast 
        Vector2 dlp = SmartRaycast((transform.position).Y(1), -transform.right, strafeRaycastDistance, losMask); // Left raycast
        
        Vector2 dRightEndpoint = transform.position.DFlatten() + drp.normalized.DMultiX(transform.right).DMultiY(transform.right);
        Vector2 dLeftEndpoint = transform.position.DFlatten() + dlp.normalized.DMultiX(transform.right).DMultiY(transform.right);

        bool rhit = drp.magnitude < dlp.magnitude;

        if (transform.position.DFlatten().DAngleBetween(dRightEndpoint) < maxAngleDifference)
        {
            rhit = true;
        }

        if (transform.position.DFlatten().DAngleBetween(dLeftEndpoint) < maxAngleDifference)
        {
            rhit = false;
        }
        
        bool shortDistanceRight = 
             Vector2.Distance(enemy.aggroTargetPosition.DFlatten(), dRightEndpoint) > Vector2.Distance(enemy.aggroTargetPosition.DFlatten(), dLeftEndpoint); 
        
        bool shortDistanceLeft = Vector2.Distance(enemy.aggroTargetPosition.DFlatten(), dRightEndpoint) < Vector2.Distance(enemy.aggroTargetPosition.DFlatten(), dLeftEndpoint);

        if (rhit && !shortDistanceRight)
        {
            strafing = true;
            strafeRight = true;
        }
        else if (!rhit && !shortDistanceLeft)
        {
            strafing = true;
            strafeRight = false;
        }
        
        strafeTick = Time.fixedTime + UnityEngine.Random.Range(strafeEntryTime, strafeExitTime);
    }
}
