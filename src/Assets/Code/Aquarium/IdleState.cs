using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class IdleState : EnemyState
{
    public enum State
    {
        Patrol,
        Search,
        Aggro,
    }

    public enum PATROLTYPE
    {
        None,
        Nodes,
        PingPong,
        Wander,
        FollowLeader
    }

    [BoxGroup("Behavior")]
    public bool requireLineOfSight;

    [BoxGroup("Behavior")]
    public float delayBeforeAggro;

    [BoxGroup("Behavior")]
    public float delayBeforeTransition;

    [BoxGroup("Behavior")]
    public bool aggroOnExit;

    [BoxGroup("Behavior")]
    public bool aimDuringAggro;

    [BoxGroup("Behavior")]
    public bool preventAutomaticAggro;

    // The state run once the enemy has noticed its target, and the animation its idle starts with
    [BoxGroup("Aggro")]
    public AIState aggroState;
    [HideInInspector]
    public string aggroAnimation;

    // Where the enemy looks next, in its own space; the agent's acceleration when it is not hurrying
    public Vector3 lookForward;
    [HideInInspector]
    public float baseAcceleration;

    [BoxGroup("Patrol")]
    public PATROLTYPE patrolType;

    [BoxGroup("Patrol"), ShowIf("hasNodePatrol")]
    public List<Transform> patrolRouteNodes;

    [BoxGroup("Patrol"), ShowIf("hasNodePatrol")]
    public int startAtNode;

    [BoxGroup("Patrol"), ShowIf("hasPatrol")]
    public Vector3 patrolLookRotationOffset;

    [BoxGroup("Patrol"), ShowIf("hasPatrol")]
    public bool reverseLookOnReturn;

    public Vector3 returnToPatrolForward;
    public Vector3 _returnToPatrolPoint;
    public Vector3 returnToPatrolPoint
    {
        get
        {
            return _returnToPatrolPoint;
        }
        set
        {
            _returnToPatrolPoint = value;
        }
    }

    [BoxGroup("Patrol"), ShowIf("hasNodePatrol")]
    public float patrolAimMultiplier;

    [BoxGroup("Patrol"), ShowIf("hasWanderPatrol")]
    public float wanderRadius;

    [BoxGroup("Patrol"), ShowIf("hasWanderPatrol")]
    public float timeBetweenWanderNodes;

    [BoxGroup("Aggro")]
    public float searchAimMultiplier;

    [SerializeField, ReadOnly]
    public State _currentState;
    
    public State currentState
    {
        get
        {
            return _currentState;
        }
        set
        {
            _currentState = value;
        }
    }

    public float lastHeardEnemy;

    public bool repelFromOtherEnemies;
    [ShowIf("repelFromOtherEnemies")]
    public Vector2 repelRadiusMinMax;
    [ShowIf("repelFromOtherEnemies")]
    public Vector2 repelForceMinMax;

    public Vector3 lastHeardEnemyPosition;
    [SerializeField]
    public float suspicion;

    [BoxGroup("Animation")]
    public string setAnimationTriggerOnEntry;

    [BoxGroup("Debug")]
    public bool debugPatrol;

    public override void OnEnable()
    {
        base.OnEnable();
        enemy.Subscribe<HitEvent>(TestEnemyHit);
        enemy.OnCollidedWithPlayer += TestCollidedWithPlayer;
        enemy.Subscribe<AudioAggroEvent>(TestAudioEventTriggered);

        enemy.onBreakStart += OnBreak;

        if(repelFromOtherEnemies && !repellingIdleStates.Contains(this))
        {
            repellingIdleStates.Add(this);
        }

    }

    public override void OnDisable()
    {
        base.OnDisable();
        enemy.Unsubscribe<HitEvent>(TestEnemyHit);
        enemy.OnCollidedWithPlayer -= TestCollidedWithPlayer;
        enemy.Unsubscribe<AudioAggroEvent>(TestAudioEventTriggered);
        enemy.onBreakStart -= OnBreak;
        
        if(repelFromOtherEnemies && repellingIdleStates.Contains(this))
        {
            repellingIdleStates.Remove(this);
        }
    }

    public void TestEnemyHit(HitEvent hitEvent)
    {
        if (!this.enabled)
        {
            return;
        }

        enemy.newTarget = null;
        Aggro();
        lastHeardEnemyPosition = hitEvent.source.transform.position;
        lookForward = enemy.transform.InverseTransformDirection((hitEvent.source.transform.position - enemy.transform.position).normalized);
        SpawnQuestionMarks();
    }
    public void TestCollidedWithPlayer()
    {
        if (!this.enabled)
        {
            return;
        }

        enemy.newTarget = Player.instance;
        GameManager.instance.onPlayerDie.AddListener(OnTargetDeath);
        Aggro();
    }
    public virtual void TestAudioEventTriggered(AudioAggroEvent audioEvent)
    {
        if (!this.enabled)
        {
            return;
        }
        if (!WithinAudioRadius(audioEvent))
        {
            return;
        }

        if (debugPatrol)
        {
            Debug.Log(enemy.name + " Heard Audio Event " + audioEvent.name);
        }
        enemy.newTarget = null;
        Aggro();
        lookForward = enemy.transform.InverseTransformDirection((audioEvent.position - enemy.transform.position).normalized);
        lastHeardEnemyPosition = (audioEvent.position);
        SpawnQuestionMarks();
    }

    public bool WithinAudioRadius(AudioAggroEvent audioEvent)
    {
        return (audioEvent.position - enemy.transform.position).magnitude <= audioEvent.radius * 1.1f;

    }

    // The target died: the enemy forgets it and goes back to its patrol
    public void OnTargetDeath()
    {
        GameManager.instance.onPlayerDie.RemoveListener(OnTargetDeath);
        enemy.newTarget = null;
        currentState = State.Patrol;
    }

    public void Awake()
    {
        aggroAnimation = setAnimationTriggerOnEntry;
        baseAcceleration = enemy.agent ? enemy.agent.acceleration : 0f;
        InitPatrolRoute();
        lastHeardEnemy = -999.0f;
    }
    public void InitPatrolRoute()
    {
        if (patrolRouteNodes.Count > 0)
        {
            enemy.transform.position = patrolRouteNodes[0].position;
        }
    }
    public override string ToString()
    {
        return "Idle(" + currentState.ToString() + ")";
    }

    public void SpawnQuestionMarks()
    {
        ParticleSystem ps = enemy.questionMarkFX.GetComponent<ParticleSystem>().Spawn(enemy.headAttachPoint);
        var main = ps.main;
        main.simulationSpace = ParticleSystemSimulationSpace.World;
    }
    public override void EnterState()
    {
        base.EnterState();

        if(setAnimationTriggerOnEntry != "")
        {
            enemy.animator.SetTrigger(setAnimationTriggerOnEntry);
        }

        if (enemy.isAlly)
        {
            return;
        }
        if (patrolRouteNodes.Count > 0)
        {
            _returnToPatrolPoint = patrolRouteNodes[startAtNode].position;
        }
        else
        {
            _returnToPatrolPoint = enemy.spawnPos;
        }
        ResetPatrolCycle();
        currentState = State.Patrol;
    }
    
    public override IEnumerator UpdateStateRoutine()
    {
        while (true)
        {
            TestAllRepels();
            yield return null;
            UpdatePatrolRotationOffset();
            switch (currentState)
            {
                case State.Patrol:
                    UpdatePatrol();
                    break;
                case State.Search:
                    UpdateSearch();
                    break;
                case State.Aggro:
                    enemy.aiDestination = null;

                    if(enemy.isAlly)
                    {
                        yield break;
                    }

                    if (!skipAggroAnimation)
                    {
                        enemy.neutralForward = enemy.forward;
                        yield return StartAggroRoutine();
                    }
                    yield return aggroState.UpdateStateRoutine();

                    currentState = State.Patrol;
                    break;
            }
        }        
    }

    public bool TestTargetVisible()
    {
        if (enemy.aggroTarget)
        {
            if (Vector3.Angle(enemy.neutralForward, enemy.aggroTarget.transform.position - enemy.transform.position) > enemy.visualAggroAngle / 2)
            {
                return false;
            }
            if (requireLineOfSight)
            {
                return enemy.hasLineOfSight;
            }
            return true;
        }
        else
        {
            return false;
        }
    }
    public IEnumerator StartAggroRoutine()
    {
        float aggroStart = Time.time;
        enemy.aimSpeedMultiplier = 1f;
        enemy._forward = enemy.transform.TransformDirection(lookForward);

        if (suspicion > 0.3f)
        {
            enemy.aiDestination = lastHeardEnemyPosition;
        }
        else
        {
            enemy.aiDestination = null;
        }


        enemy.animator.SetTrigger("startLongAggro");
        yield return null;


        if(suspicion > 0.3f)
        {
            yield return new WaitUntil(()=>(lastHeardEnemyPosition - enemy.transform.position).magnitude < enemy.agent.stoppingDistance);
            enemy.animator.SetTrigger("startAggro");
            yield return null;
            enemy.aiDestination = null;
        }
        
        
        yield return null;
        yield return new WaitUntil(() => enemy.lastAnimationTriggerTime > aggroStart);
    }

    public void UpdatePatrolRotationOffset()
    {
        if (hasPatrol)
        {
            if (enemy._forward == Vector3.zero)
            {
                enemy._forward = Vector3.forward;
                enemy.viewForward = Vector3.forward;
            }

            enemy.visuals.localRotation = Quaternion.Euler(patrolLookRotationOffset.x, patrolLookRotationOffset.y, patrolLookRotationOffset.z);
        }
    }

    public void UpdatePatrol()
    {
        float velocity = enemy.agent.velocity.magnitude;

        if (velocity < 0.1f)
        {
            enemy.agent.acceleration = baseAcceleration;
            enemy.agent.speed = enemy.stats.movement.patrolMoveSpeed;
        }

        suspicion -= Time.deltaTime;
        if (suspicion > 0.0f)
        {
#if DEBUG_ENEMIES
            if(debugPatrol)
            {
                Debug.DrawLine(enemy.transform.position, lastHeardEnemyPosition, Color.blue);
                Debug.Log(enemy.name + " Patrol " + Mathf.Round(suspicion * 10) / 10.0f);
            }
#endif
            enemy.agent.acceleration = baseAcceleration * 2;
            enemy.agent.speed = enemy.stats.movement.defaultMoveSpeed;

            if (Vector3.Distance(lastHeardEnemyPosition, enemy.transform.position) > enemy.agent.stoppingDistance)
                enemy.aiDestination = lastHeardEnemyPosition;
            else
                suspicion = 0.0f;
        }

        if (hasPatrol)
        {
            if (followLeader)
            {
                if (enemy.aiDestination == null)
                {
                    Vector3 targetPosition = enemy.spawner.transform.position - (followLeaderDistance * enemy.neutralForward.normalized);
                    UnityEngine.AI.NavMeshHit hit;
                    if (UnityEngine.AI.NavMesh.SamplePosition(targetPosition, out hit, Mathf.Infinity, UnityEngine.AI.NavMesh.AllAreas))
                    {
                        enemy.aiDestination = hit.position;
                    }
                    else
                    {
                        enemy.aiDestination = enemy.transform.position;
                    }
                }
                else
                {
                    if(Vector3.Distance(enemy.transform.position, enemy.aiDestination.Value) <= enemy.agent.stoppingDistance * 2)
                    {
                        enemy.aiDestination = null;
                    }
                }
                return;
            }

            if (hasNodePatrol)
            {
                enemy.aimSpeedMultiplier = patrolAimMultiplier;

                return;
            }
            else if (hasWanderPatrol)
            {
                // no aiDestination, time to generate one
                if (enemy.aiDestination == null && suspicion <= 0.0f)
                {
                    enemy.aiDestination = GenerateWanderSpot();
                    wanderTick = timeBetweenWanderNodes;
                }
                else // we're at our point, time to wait for a little while
                {
                    if (Vector3.Distance(enemy.transform.position, enemy.aiDestination.Value) <= enemy.agent.stoppingDistance)
                    {
                        if(timeBetweenWanderNodes == -1)
                        {
                            enemy.aiDestination = null;
                            return;
                        }


                        wanderTick -= Time.deltaTime;
                        if (wanderTick <= 0)
                        {
                            enemy.aiDestination = null;
                        }
                    }
                }
            }
        }

        // test for transition to aggro
        if (!preventAutomaticAggro && TestTargetVisible())
        {
            currentState = State.Aggro;
            return;
        }

        // test for transition to search
        if (enemy.withinAggroRadius && suspicion > 0.0f)
        {
#if DEBUG_ENEMIES
            if (debugPatrol)
            {
                Debug.Log("heardPlayer");
            }
#endif
            lastHeardEnemyPosition = Player.instance.transform.position;
            currentState = State.Search;
            return;
        }

        if (enemy.heardEnemy > 0.0f && lastHeardEnemy != enemy.heardEnemy)
        {
#if DEBUG_ENEMIES
            if (debugPatrol)
            {
                Debug.Log("heardEnemy");
            }
#endif
            lastHeardEnemy = enemy.heardEnemy;
            lastHeardEnemyPosition = enemy.enemyWhoHeard.transform.position;
            lookForward = enemy.transform.InverseTransformDirection((enemy.enemyWhoHeard.transform.position - enemy.transform.position).normalized);
            currentState = State.Search;
            return;
        }
    }

    public Vector3 GenerateWanderSpot()
    {
        Vector3 point;
        Vector3 anglePoint = Vector3.zero;

        wanderCastHit = new RaycastHit();
        wanderCastHit.distance = 5.0f; // 5.0f is a good min depth.

        while (wanderCastHit.distance <= 5.0f)
        {
            float angle = Random.value * Mathf.PI * 2;
            Vector3 baseVector = enemy.spawnPos;
            anglePoint = Vector3.zero;

            anglePoint.x = Mathf.Sin(angle);
            anglePoint.z = Mathf.Cos(angle);

            point = baseVector + (anglePoint * (0.5f + Random.value * wanderRadius));

            Ray ray = new Ray(point, Vector3.down);
#if DEBUG_ENEMIES
            Debug.DrawRay(ray.origin, ray.direction * 5, Color.red, 0.3f);
#endif
            bool hit = Physics.Raycast(ray, out wanderCastHit);

            lookForward = (anglePoint + new Vector3(0, -1, 0)).normalized;
            if (hit)
                return wanderCastHit.point;
        }
        lookForward = anglePoint.normalized;

        return wanderCastHit.point;
    }

    public RaycastHit wanderCastHit;
    public float wanderTick;
    public void UpdateSearch()
    {

        float minStopDuration = 0.5f;
        bool requireStop = true;
        if (suspicion <= 0.0f)
        {
            if (enemy.aiDestination.HasValue == false)
            {
                Vector3 neutralForward = enemy.neutralForward;
                neutralForward.y = 0.0f;
                var dirRot = Quaternion.LookRotation(neutralForward);

                enemy.aiDestination = enemy.transform.position + dirRot * lookForward * enemy.aggroRadius;
            }
            else
            {
                enemy.aimSpeedMultiplier = searchAimMultiplier;

                float distance = Vector3.Distance(enemy.transform.position, enemy.aiDestination.Value);
                if (distance <= minStopDuration)
                {
                    if (requireStop)
                    {
                        minStopDuration -= Time.deltaTime;
                    }

                    skippedIdle = false;
                    currentState = State.Patrol;
                    return;
                }
                LookAtAiDestination();
            }
        }
        else
        {
            enemy.aimSpeedMultiplier = searchAimMultiplier;

            if (TestTargetVisible())
            {
                currentState = State.Aggro;
                return;
            }

            suspicion -= Time.deltaTime;

            if (Vector3.Distance(lastHeardEnemyPosition, enemy.transform.position) > enemy.agent.stoppingDistance)
                enemy.aiDestination = lastHeardEnemyPosition;
            else
                suspicion = 0.0f;
#if DEBUG_ENEMIES
            if (debugPatrol)
            {
                Debug.DrawLine(enemy.transform.position, lastHeardEnemyPosition, Color.blue);
                Debug.Log(enemy.name + " Search " + Mathf.Round(suspicion * 10) / 10.0f);
            }
#endif
        }
    }
    [BoxGroup("Aggro")]
    public bool skipAggroAnimation;

    public void LookAtAiDestination()
    {
        if (enemy.aiDestination.HasValue)
            enemy._forward = (enemy.aiDestination.Value - enemy.transform.position).normalized;
    }

    // The nodes left to walk before the route starts over: a ping-pong route walks back the way it came
    public void ResetPatrolCycle()
    {
        nextPatrolCycle = new List<Transform>(patrolRouteNodes);
        if (hasPingPongPatrol)
            for (int i = patrolRouteNodes.Count - 2; i > 0; i--)
                nextPatrolCycle.Add(patrolRouteNodes[i]);
    }

    public List<Transform> nextPatrolCycle;
    public bool skippedIdle;

    public void AdvancePatrolNode()
    {
        if(nextPatrolCycle.Count <= 0)
        {
            ResetPatrolCycle();
        }

        Transform nextPatrolNode = nextPatrolCycle[0];
        nextPatrolCycle.RemoveAt(0);

        if(skippedIdle == false && nextPatrolNode.TryGetComponent<AIState>(out var skipped))
        {
            skippedIdle = true;
            if(nextPatrolCycle.Count <= 0)
            {
                ResetPatrolCycle();
            }
            nextPatrolNode = nextPatrolCycle[0];
            nextPatrolCycle.RemoveAt(0);
        }

        enemy.aiDestination = nextPatrolNode.position;
        lookForward = nextPatrolNode.rotation * Vector3.forward;
    }

    public bool hasPatrol
    {
        get
        {
            return patrolType != PATROLTYPE.None;
        }
    }
    public bool hasPingPongPatrol
    {
        get
        {
            return hasPatrol && patrolType == PATROLTYPE.PingPong && patrolRouteNodes.Count > 1;
        }
    }

    public bool hasNodePatrol
    {
        get
        {
            return hasPatrol && patrolType == PATROLTYPE.Nodes;
        }
    }

    public bool hasWanderPatrol
    {
        get
        {
            return hasPatrol && patrolType == PATROLTYPE.Wander;
        }
    }

    [ShowIf("followLeader")]
    public float followLeaderDistance;

    public bool followLeader
    {
        get
        {
            return patrolType == PATROLTYPE.FollowLeader;
        }
    }
    public bool pingPongReturnJourney;

    public void Aggro()
    {
        currentState = State.Aggro;
    }

    public override void OnBreak()
    {
        if (!enabled)
        {
            return;
        }
        base.OnBreak();
        enemy.animator.SetTrigger("startLongAggro");
        FMODUnity.RuntimeManager.PlayOneShotAttached("event:/enemy/generic/break_off_attack", enemy.gameObject);
    }

    public static List<IdleState> repellingIdleStates = new List<IdleState>();
    public static void TestAllRepels()
    {
        // We test all in one place instead of each instance to ensure
        // we are always evaluating repelling for each behavior in the same order
        // otherwise, depending on evaluation order, you can end up with a state where enemies behave differently over multiple frames
        foreach(var state in repellingIdleStates)
        {
            state.TryRepelEnemies();
        }
    }
    public void TryRepelEnemies()
    {
        if(!enabled || !repelFromOtherEnemies)
        {
            return;
        }

        var fallback = Quaternion.Euler(0f, 30f, 0f) * enemy.transform.forward * enemy.collider.bounds.size.x * 1.1f;
        // conflict resolution, start with objects in the distance
        for(int i = 0; i < repellingIdleStates.Count; i++)
        {
            var behavior = repellingIdleStates[i];
            var behaviorPosition = behavior.enemy.spawnPos;
            for (int j = i + 1; j < repellingIdleStates.Count; j++)
            {
                var other = repellingIdleStates[j];
                var otherPosition = other.enemy.spawnPos;

                float distance = (behaviorPosition - otherPosition).magnitude;

                if(distance < behavior.repelRadiusMinMax.y)
                {
                    var force = Mathf.Lerp(behavior.repelForceMinMax.y, behavior.repelForceMinMax.x, (distance - behavior.repelRadiusMinMax.x)/(behavior.repelRadiusMinMax.y - behavior.repelRadiusMinMax.x));
                    var delta = (behaviorPosition - otherPosition).normalized * force;
                    delta.x = Mathf.Min(Mathf.Abs(delta.x), force) * Mathf.Sign(delta.x);
                    delta.z = Mathf.Min(Mathf.Abs(delta.z), force) * Mathf.Sign(delta.z);
                    if(delta == Vector3.zero)
                    {
                        delta = fallback;
                        otherPosition -= delta;
                    }
                    if(distance < behavior.repelRadiusMinMax.x)
                    {
                        var midpoint = (behavior.enemy.spawnPos + other.enemy.spawnPos)/2;
                        behavior.enemy.spawnPos = midpoint + fallback * 1.1f;
                        other.enemy.spawnPos = midpoint - fallback * 1.1f;
                    }
                    else
                    {
                        behavior.enemy.spawnPos = behavior.enemy.spawnPos + delta;
                        other.enemy.spawnPos = other.enemy.spawnPos - delta;
                    }
#if DEBUG_ENEMIES
                    Debug.DrawLine(behaviorPosition, otherPosition, Color.red, 0.3f);
                    Debug.Log("repel " + Time.time);
#endif
                }
            }
        }
    }
}
