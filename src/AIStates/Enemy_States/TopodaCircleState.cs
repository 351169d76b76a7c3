/*
 * Drives the Topoda's circling around its target along a list of patrol transforms. EnterState
 * resets the route with InitPatrolRoute and steps to a first node, and UpdateStateRoutine then
 * runs one of two modes. With sandstormCircling, the Topoda walks to the current node until within
 * one unit, then strafes around the target for a random number of fixed steps, advancing the node
 * whenever the tail reports TailState.None. Otherwise it loops without exit, each fixed step
 * randomly picking a strafing or a running pattern. Node order comes from AdvancePatrolNode, which
 * GetPatrolGoal also calls once a node is within one unit; currentNode and pingPongReturnJourney
 * are shared throughout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Dreamteck.Splines;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using NaughtyAttributes;

public class TopodaCircleState : EnemyState
{
    // variables

    [BoxGroup("Patrol")]
    public PATROLTYPE patrolType;
    /// <summary>
    /// NaughtyAttributes ShowIf reads hasPatrol and hasPingPongPatrol, so these fields appear in
    /// the inspector only for matching patrol types.
    /// </summary>
    [ShowIf("hasPatrol"), BoxGroup("Patrol")]
    public Vector3 patrolLookRotationOffset;
    [ShowIf("hasPingPongPatrol"), BoxGroup("Patrol")]
    public bool reverseLookOnReturn;
    [ShowIf("hasPatrol"), BoxGroup("Patrol")]
    public float patrolAimMultiplier;
    [ShowIf("hasPatrol"), BoxGroup("Patrol")]
    public float patrolSpeedMultiplier;

    /// <summary>
    /// Sneak length range in fixed steps; EnterState overwrites it with (50, 100) on every entry.
    /// </summary>
    public Vector2 sneakTimeMinMax;
    public bool sandstormCircling;

    /// <summary>
    /// True while a PING_PONG route walks back toward node 0. It also flips GetCurrentTargetForward
    /// when reverseLookOnReturn is set.
    /// </summary>
    public bool pingPongReturnJourney;

    public Topoda topoda;

    public List<Transform> currentPatrolCycle;
    public List<Transform> nextPatrolCycle;
    public int currentNode;

    #region Functions

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitPatrolRoute()
    {
        // nextPatrolCycle gets its own list holding the same transforms, so adding to or removing
        // from one list leaves the other as it was.
        nextPatrolCycle = new List<Transform>(currentPatrolCycle);
        switch (patrolType)
        {
            // INVALID and ROAM keep currentNode as it was; the other types restart at node 0.
            case PATROLTYPE.INVALID:
                break;
            case PATROLTYPE.ROAM:
                break;
            case PATROLTYPE.CYCLE:
                currentNode = 0;
                break;
            case PATROLTYPE.PING_PONG:
                currentNode = 0;
                pingPongReturnJourney = false;
                break;
            case PATROLTYPE.RIGHT_TO_LEFT:
                currentNode = 0;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void EnterState()
    {
        InitPatrolRoute();
        topoda.alwaysKickSand = false;
        sneakTimeMinMax = new Vector2(50f, 100);
        // pingPongReturnJourney is only cleared for PING_PONG, so this branch runs for other types
        // with the flag left set. There the decrement cancels the (index + 1) % count advance,
        // e.g. 0 → -1 → 0. Otherwise one advance runs, e.g. CYCLE 0 → 1.
        if (pingPongReturnJourney)
        {
            currentNode--;
            AdvancePatrolNode();
        }
        else
        {
            AdvancePatrolNode();
        }
        base.EnterState();
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerator UpdateStateRoutine()
    {
        // Facing is set by hand through enemy._forward, so the agent must not rotate the body.
        enemy.agent.updateRotation = false;
        enemy.animator.CrossFade("Walk", 0.25f);
        if (sandstormCircling)
        {
            float distanceFromTopoda = 0f;
            // Approach phase repeats each frame until the floor point under the Topoda is within
            // one unit of the current node.
            float distanceFromPath = Vector3.Distance(Util.GetFloor(enemy.transform), GetCurrentTargetPosition());
            while (distanceFromPath > 1f)
            {
                // With no look offset, it faces a point one unit in front of the target; with an
                // offset, a point one unit along the node's offset forward.
                if (patrolLookRotationOffset == Vector3.zero)
                {
                    enemy._forward = enemy.aggroTarget.transform.position + enemy.aggroTarget.transform.forward * 1f - enemy.transform.position;
                }
                else
                {
                    enemy._forward = GetCurrentTargetPosition() + GetCurrentTargetForward() * 1f - enemy.transform.position;
                }

                // With the NavMesh agent disabled, it moves by rigidbody velocity, flattened and
                // scaled by patrolSpeedMultiplier; otherwise the agent paths to the node.
                if (!enemy.agent.enabled)
                {
                    enemy.rb.velocity = Vector3.ProjectOnPlane(GetPatrolVector(), Vector3.up).normalized * enemy.agent.speed * patrolSpeedMultiplier;
                }
                else
                {
                    enemy.agent.destination = GetCurrentTargetPosition();
                }

                yield return null;

                distanceFromPath = Vector3.Distance(Util.GetFloor(enemy.transform), GetCurrentTargetPosition());
            }
            distanceFromTopoda = Vector3.Distance(Util.GetFloor(enemy.transform), Player.instance.transform.position);
            // Random step count converted to seconds, e.g. 50 to 100 steps at 0.02 s gives 1 to 2
            // s.
            float sneakTime = Random.Range(sneakTimeMinMax.x, sneakTimeMinMax.y) * Time.fixedDeltaTime;
            bool goingRandomDir = Random.value <= 0.5f;
            bool flipFlop = false;

            Debug.Log("[TopodaStates:TopodaCircleState:UpdateStateRoutine] sandstorm sneak time! " + sneakTime + GetCurrentTargetForward());
            while (sneakTime > 0f)
            {
                Vector3 diffVector = Util.GetFloor(enemy.aggroTarget.transform) - Util.GetFloor(enemy.transform);
                distanceFromTopoda = Vector3.Distance(Util.GetFloor(enemy.transform), Util.GetFloor(Player.instance.transform));
                Vector3 goalVector = (diffVector.normalized * distanceFromTopoda)/2f;
                // Horizontal perpendicular to the line toward the target, giving the two strafe
                // sides.
                Vector3 sideVector = Vector3.Cross(Vector3.up, goalVector).normalized;

                Topoda.TailState tailState = topoda.TestNeedSand();
                // flipFlop is false when each pass begins. In effect, a TailState.None step
                // advances the patrol node and rerolls the side, and any other tail state strafes
                // on the current side.
                if (flipFlop)
                {
                    if (tailState != Topoda.TailState.None)
                    {
                        flipFlop = false;
                    }
                }
                else
                {
                    if (tailState == Topoda.TailState.None)
                    {
                        flipFlop = true;
                        goingRandomDir = false;
                    }
                }
                
                if (flipFlop)
                {
                    AdvancePatrolNode();
                    flipFlop = false;
                    goingRandomDir = Random.value <= 0.5f;
                }
                else
                {
                    if (goingRandomDir)
                    {
                        AnimateStrafe(sideVector);
                        Debug.DrawRay(transform.position, sideVector * 2f, Color.yellow);
                    }
                    else
                    {
                        AnimateStrafe(-sideVector);
                        Debug.DrawRay(transform.position, -sideVector * 2f, Color.red);
                    }
                }

                // Counts down once per fixed step, matching the WaitForFixedUpdate below.
                sneakTime -= Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            float elapsedTime = 0f;
            float losStopThreshold = 3f;
            bool goingRandomDir = Random.value <= 0.5f;

            // This loop has no exit of its own; the routine ends only when the coroutine is
            // stopped from outside.
            while (true)
            {
                Debug.DrawRay(gameObject.transform.position, gameObject.transform.position - enemy.aggroTarget.transform.position, Color.cyan, 1f);
                Debug.DrawRay(gameObject.transform.position, GetPatrolVector().normalized, Color.red, 1f);

                // Each fixed step picks a mode with even odds. Low intensity strafes beside the
                // patrol goal; high intensity runs the patrol with agent rotation on.
                bool lowIntensity = Random.value < 0.5f;
                if (lowIntensity)
                {
                    // Taunt chance is 0.05 out of 100, i.e. 1 in 2000 per step.
                    if (Random.Range(0f, 100f) < 0.05f)
                    {
                        topoda.kickSand.Attack(enemy.forward);
                        Debug.Log("taunting...");
                    }
                    enemy.agent.updateRotation = false;

                    // Manual facing applies while at least losStopThreshold (3) away or during the
                    // first second; closer in, the last facing is kept.
                    if(enemy.DistanceFromTarget >= losStopThreshold || elapsedTime < 1f)
                    {
                        if (patrolLookRotationOffset == Vector3.zero)
                        {
                            enemy._forward = enemy.aggroTarget.transform.position + enemy.aggroTarget.transform.forward * 1f - enemy.transform.position;
                        }
                        else
                        {
                            enemy._forward = GetCurrentTargetPosition() + GetCurrentTargetForward() * 1f - enemy.transform.position;
                        }
                    }

                    if (!enemy.agent.enabled)
                    {
                        enemy.rb.velocity = (GetPatrolGoal() * enemy.agent.speed * patrolSpeedMultiplier);
                    }
                    else
                    {
                        // The agent is sent two units along the flat patrol goal, not to the node
                        // itself.
                        enemy.agent.destination = enemy.transform.position + GetPatrolGoal() * 2f;
                    }
                    // Terrain probes sit 1.1 units ahead (radius 1) and 0.5 units behind (radius
                    // 0.5); any hit flips the strafe side.
                    bool conditionAhead = ConditionSphereTrue(new Vector3(0f, 0f, 1.1f), 1f);
                    bool conditionBehind = ConditionSphereTrue(new Vector3(0f, 0f, -0.5f), 0.5f);

                    if (conditionAhead || conditionBehind)
                    {
                        goingRandomDir = !goingRandomDir;
                    }

                    Vector3 goalVector = GetPatrolGoal();
                    Vector3 sideVector = Vector3.Cross(Vector3.up, goalVector).normalized;

                    if (goingRandomDir)
                    {
                        // Strafing at half length also sets runParameter to 0.5.
                        AnimateStrafe((sideVector * 0.5f));
                    }
                    else
                    {
                        AnimateStrafe(-sideVector * 0.5f);
                    }

                    elapsedTime += Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                    // continue skips the extra wait at the bottom, so a low-intensity step takes
                    // one fixed update.
                    continue;
                }
                else
                {
                    if (Random.Range(0f, 100f) <= 0.05f)
                    {
                        topoda.kickSand.Attack(enemy.forward);
                        Debug.Log("taunting...");
                    }
                    if (enemy.DistanceFromTarget >= losStopThreshold || elapsedTime < 1f)
                    {
                        if (patrolLookRotationOffset == Vector3.zero)
                        {
                            enemy._forward = enemy.aggroTarget.transform.position + enemy.aggroTarget.transform.forward * 1f - enemy.transform.position;
                        }
                        else
                        {
                            enemy._forward = GetCurrentTargetPosition() + GetCurrentTargetForward() * 1f - enemy.transform.position;
                        }
                    }

                    // High intensity hands rotation back to the agent, stops forced aiming and
                    // drives the run animation at full value.
                    enemy.agent.updateRotation = true;

                    if (!enemy.agent.enabled)
                    {
                        enemy.rb.velocity = (GetPatrolGoal() * enemy.agent.speed * patrolSpeedMultiplier);
                    }
                    else
                    {
                        enemy.agent.destination = enemy.transform.position + GetPatrolGoal() * 2f;
                    }

                    
                    enemy.forceAimAtTarget = false;
                    topoda.runParameter = 1f;

                    bool conditionAhead = ConditionSphereTrue(new Vector3(0f, 0f, 1.1f), 1f);
                    bool conditionBehind = ConditionSphereTrue(new Vector3(0f, 0f, -0.5f), 0.5f);

                    // The flip only matters for later low-intensity steps; this branch does not
                    // strafe.
                    if (conditionAhead || conditionBehind)
                    {
                        goingRandomDir = !goingRandomDir;
                    }

                    elapsedTime += Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                }
                // High-intensity steps also wait here, so they last two fixed updates while
                // elapsedTime grows by one step.
                yield return new WaitForFixedUpdate();
            }
        }
        yield return new WaitForFixedUpdate();
    }

    public bool hasPingPongPatrol
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return patrolType == PATROLTYPE.PING_PONG;
        }
    }

    public bool hasPatrol
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return patrolType != PATROLTYPE.INVALID;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AdvancePatrolNode()
    {
        // A null or empty route leaves currentNode unchanged.
        if (currentPatrolCycle == null || currentPatrolCycle.Count == 0)
            return;

        switch (patrolType)
        {
            case PATROLTYPE.ROAM:
                currentNode = Random.Range(0, currentPatrolCycle.Count);
                break;
            case PATROLTYPE.PING_PONG:
                if (pingPongReturnJourney)
                    currentNode--;
                else
                    currentNode++;
                // Past the end, the index jumps to the second-to-last node and turns back; below
                // zero, it goes to node 1. E.g. with 4 nodes: 0,1,2,3,2,1,0,1. With a single node,
                // both cases clamp to 0.
                if (currentNode >= currentPatrolCycle.Count)
                {
                    currentNode = Mathf.Max(0, currentPatrolCycle.Count - 2);
                    pingPongReturnJourney = true;
                }
                else if (currentNode < 0)
                {
                    currentNode = Mathf.Min(1, currentPatrolCycle.Count - 1);
                    pingPongReturnJourney = false;
                }
                break;
            default:
                // CYCLE, RIGHT_TO_LEFT and INVALID wrap around, e.g. with 3 nodes, 2 → 0.
                currentNode = (currentNode + 1) % currentPatrolCycle.Count;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBreak()
    {
        // Restores the agent rotation that UpdateStateRoutine turned off.
        enemy.agent.updateRotation = true;
    }

    public Vector3 GetCurrentTargetPosition()
    {
        // currentNode must be a valid index; an empty list throws here.
        return currentPatrolCycle[currentNode].position;
    }

    public Vector3 GetCurrentTargetForward()
    {
        // The node's forward is rotated by the Euler offset in degrees and reversed on the return
        // leg when reverseLookOnReturn is set.
        Vector3 forward = Quaternion.Euler(patrolLookRotationOffset) * currentPatrolCycle[currentNode].forward;
        return reverseLookOnReturn && pingPongReturnJourney ? -forward : forward;
    }

    public Vector3 GetPatrolVector()
    {
        // Measured from the floor point below the Topoda, not from its transform position.
        return GetCurrentTargetPosition() - Util.GetFloor(enemy.transform);
    }

    // The flat direction to the current node; a node reached hands over to the next one
    public Vector3 GetPatrolGoal()
    {
        // E.g. 0.8 units from the node, it advances first, so the returned direction already
        // points at the next node.
        if (GetPatrolVector().magnitude < 1f)
            AdvancePatrolNode();
        return Vector3.ProjectOnPlane(GetPatrolVector(), Vector3.up).normalized;
    }

    public bool ConditionSphereTrue(Vector3 localOffset, float radius)
    {
        // Overlap test against the terrain layer mask at an offset in the Topoda's local space,
        // ignoring triggers.
        return Physics.CheckSphere(enemy.transform.TransformPoint(localOffset), radius, GameManager.GetTerrainDetectionLayermask(), QueryTriggerInteraction.Ignore);
    }

    public void AnimateStrafe(Vector3 direction)
    {
        enemy.agent.Move(direction * enemy.agent.speed * Time.fixedDeltaTime);
        // runParameter follows the move vector's length, so half-length strafes animate at 0.5.
        topoda.runParameter = direction.magnitude;
    }
    #endregion
}
