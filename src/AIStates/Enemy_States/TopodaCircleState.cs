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
    [ShowIf("hasPatrol"), BoxGroup("Patrol")]
    public Vector3 patrolLookRotationOffset;
    [ShowIf("hasPingPongPatrol"), BoxGroup("Patrol")]
    public bool reverseLookOnReturn;
    [ShowIf("hasPatrol"), BoxGroup("Patrol")]
    public float patrolAimMultiplier;
    [ShowIf("hasPatrol"), BoxGroup("Patrol")]
    public float patrolSpeedMultiplier;

    public Vector2 sneakTimeMinMax;
    public bool sandstormCircling;

    public bool pingPongReturnJourney;

    public Topoda topoda;

    public List<Transform> currentPatrolCycle;
    public List<Transform> nextPatrolCycle;

    #region Functions

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitPatrolRoute()
    {
        nextPatrolCycle = new List<Transform>(currentPatrolCycle);
        switch (patrolType)
        {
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
        ai.cc.autoRotate = false;
        anim.PlayAnimationByName("Walk", crossFadeTime: 0.25f);
        if (sandstormCircling)
        {
            float distanceFromTopoda = 0f;
            float distanceFromPath = Vector3.Distance(Util.GetFloor(ai.transform), GetCurrentTargetPosition());
            while (distanceFromPath > 1f)
            {
                if (patrolLookRotationOffset == Vector3.zero)
                {
                    ai.animancerLook.SetAimTarget(ai.nextTarget.transform.position + ai.nextTarget.transform.forward * 1f);
                }
                else
                {
                    ai.animancerLook.SetAimTarget(GetCurrentTargetPosition() + GetCurrentTargetForward() * 1f);
                }

                yield return null;

                distanceFromPath = Vector3.Distance(Util.GetFloor(ai.transform), GetCurrentTargetPosition());
            }
            distanceFromTopoda = Vector3.Distance(Util.GetFloor(ai.transform), ai.player.transform.position);
            float sneakTime = Random.Range(sneakTimeMinMax.x, sneakTimeMinMax.y) * Time.fixedDeltaTime;
            bool goingRandomDir = Random.value <= 0.5f;
            bool flipFlop = false;

            DevConsole.Log("[TopodaStates:TopodaCircleState:UpdateStateRoutine] sandstorm sneak time! " + sneakTime + GetCurrentTargetForward());
            while (sneakTime > 0f)
            {
                Vector3 diffVector = Util.GetFloorAt(ai.nextTarget.transform.position).position - Util.GetFloorAt(ai.transform.position).position;
                distanceFromTopoda = Vector3.Distance(Util.GetFloor(ai.transform), Util.GetFloor(ai.player.transform));
                Vector3 goalVector = (diffVector.normalized * distanceFromTopoda)/2f;
                Vector3 sideVector = Vector3.Cross(Vector3.up, goalVector).normalized;

                Topoda.TailState tailState = topoda.TestNeedSand();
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
                        anim.AnimateStrafe(sideVector);
                        Debug.DrawRay(transform.position, sideVector * 2f, Color.yellow);
                    }
                    else
                    {
                        anim.AnimateStrafe(-sideVector);
                        Debug.DrawRay(transform.position, -sideVector * 2f, Color.red);
                    }
                }

                sneakTime -= Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            float elapsedTime = 0f;
            float losStopThreshold = 3f;
            bool goingRandomDir = Random.value <= 0.5f;

            while (true)
            {
                Debug.DrawRay(gameObject.transform.position, gameObject.transform.position - ai.nextTarget.transform.position, Color.cyan, 1f);
                Debug.DrawRay(gameObject.transform.position, GetPatrolVector().normalized, Color.red, 1f);

                bool lowIntensity = Random.value < 0.5f;
                if (lowIntensity)
                {
                    if (Random.Range(0f, 100f) < 0.05f)
                    {
                        topoda.kickSand.Attack(ai.body.forward);
                        DevConsole.Log("taunting...");
                    }
                    ai.cc.autoRotate = false;

                    if(distanceToPlayer >= losStopThreshold || elapsedTime < 1f)
                    {
                        if (patrolLookRotationOffset == Vector3.zero)
                        {
                            ai.animancerLook.SetAimTarget(ai.nextTarget.transform.position + ai.nextTarget.transform.forward * 1f);
                        }
                        else
                        {
                            ai.animancerLook.SetAimTarget(GetCurrentTargetPosition() + GetCurrentTargetForward() * 1f);
                        }
                    }

                    if (!ai.animancer.cc.virtualMovement)
                    {
                        ai.animancer.cc.velocity = (GetPatrolGoal() * ai.speed * patrolSpeedMultiplier);
                    }
                    else
                    {
                        ai.cc.destination = GetPatrolGoal() * 2f;
                    }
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
                        anim.AnimateStrafe((sideVector * 0.5f));
                    }
                    else
                    {
                        anim.AnimateStrafe(-sideVector * 0.5f);
                    }

                    elapsedTime += Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                    continue;
                }
                else
                {
                    if (Random.Range(0f, 100f) <= 0.05f)
                    {
                        topoda.kickSand.Attack(ai.body.forward);
                        DevConsole.Log("taunting...");
                    }
                    if (distanceToPlayer >= losStopThreshold || elapsedTime < 1f)
                    {
                        if (patrolLookRotationOffset == Vector3.zero)
                        {
                            ai.animancerLook.SetAimTarget(ai.nextTarget.transform.position + ai.nextTarget.transform.forward * 1f);
                        }
                        else
                        {
                            ai.animancerLook.SetAimTarget(GetCurrentTargetPosition() + GetCurrentTargetForward() * 1f);
                        }
                    }

                    ai.cc.autoRotate = true;

                    if (!ai.animancer.cc.virtualMovement)
                    {
                        ai.animancer.cc.velocity = (GetPatrolGoal() * ai.speed * patrolSpeedMultiplier);
                    }
                    else
                    {
                        ai.cc.destination = GetPatrolGoal() * 2f;
                    }

                    
                    anim.AimLocomotion(0f);
                    anim.ActLocomotion(1f);

                    bool conditionAhead = ConditionSphereTrue(new Vector3(0f, 0f, 1.1f), 1f);
                    bool conditionBehind = ConditionSphereTrue(new Vector3(0f, 0f, -0.5f), 0.5f);

                    if (conditionAhead || conditionBehind)
                    {
                        goingRandomDir = !goingRandomDir;
                    }

                    elapsedTime += Time.fixedDeltaTime;
                    yield return new WaitForFixedUpdate();
                }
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
                currentNode = (currentNode + 1) % currentPatrolCycle.Count;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBreak()
    {
        ai.cc.autoRotate = true;
    }
    #endregion
}
