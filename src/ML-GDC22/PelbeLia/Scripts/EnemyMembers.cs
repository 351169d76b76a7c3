using System;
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

    public AggroState aggroState => aggro ? AggroState.Aggroed : AggroState.Passive;
    public event Action<Enemy> aggroStateChanged;
    public event Action<Entity> entityDestroyed;
    public UnityEvent<AIState> onAIStateEntered = new UnityEvent<AIState>();

    public bool alwaysAggro => stats.alwaysAggro;
    public bool constantAggroRadius => stats.constantAggroRadius;
    public virtual float visualAggroAngle => stats.visualAggroAngle;
    public bool nonFriction => stats.nonFriction;
    public bool canPathfindThroughGunk => stats.pathfindThroughGunk;
    public bool overridePoise => stats.overridePoise;
    public bool overrideKnockbackMultiplier => stats.overrideKnockbackMultiplier;
    public bool overridePoiseBreakTime => stats.overridePoiseBreakTime;
    public int startingPoiseOverride => stats.startingPoiseOverride;
    public float knockbackMultiplier => stats.GetKnockbackMultiplier();
    public float poiseBreakTimeOverride => stats.poiseBreakTimeOverride;
    public bool immuneToPoiseBreak => stats.immuneToPoiseBreak;
    public FishingStats fishingStats => stats.fishingStats;
    public bool lookAtPlayerWhenFished => stats.lookAtPlayerWhenFished;
    public Vector2 clipDrops => stats.clipDrops;
    public bool actualRagdollDeath => stats.actualRagdollDeath;
    public bool kinematicDeath => stats.kinematicDeath;
    public bool gravityOnDeath => stats.gravityOnDeath;
    public bool blockAutoTargeting => stats.blockAutoTargeting;
    public bool ignoreLineOfSight => stats.ignoreFocusLOS;

    public bool canSpawnDrops = true;
    // set on enemies spawned into an arena: they die with its floor
    public bool killWithFloorArena;

    [HideInInspector]
    public float aggroMultiplier = 1;
    [HideInInspector]
    public float manualMiniStunTime;
    [HideInInspector]
    public float manualMiniStunBufferTime;
    [HideInInspector]
    public float stopAimingAt;
    [HideInInspector]
    public float lastTransitionTime;

    public ChaseState _chaseState;
    public ChaseState chaseState => _chaseState ? _chaseState : _chaseState = GetComponentInChildren<ChaseState>(true);

    public float DistanceFromTarget => Vector3.Distance(transform.position, aggroTarget.transform.position);

    public List<AIState> states => new List<AIState>(aiStates);

    public float angle => transform.eulerAngles.y;

    public bool IsAlive
    {
        get { return !dead; }
        set
        {
            if (value && dead)
                InitializeHealth();
            else if (!value && !dead)
                Die();
        }
    }

    public void TransitionStates(AIState from, AIState to)
    {
        lastTransitionTime = Time.time;
        if (from != null && from != to)
            from.enabled = false;
        _currentAIState = to;
        to.timeEnteredState = Time.time;
        to.enabled = true;
        to.EnterState();
        onAIStateEntered.Invoke(to);
    }

    public void SetState(string stateName)
    {
        AIState next = GetComponentsInChildren<AIState>(true).FirstOrDefault(s => s.name == stateName);
        if (next != null)
            TransitionStates(_currentAIState, next);
    }

    public virtual void BreakAI()
    {
        if (_currentAIState != null)
            _currentAIState.Break();
    }

    public void RemoveAggro()
    {
        aggro = false;
    }

    // spawns one umami geode at the offset, its up along the given direction
    public void SpawnUmamiCrystal(Vector3 offset, Vector3 up, bool playSFX)
    {
        GameObject go = Instantiate(stats.umamiGhost.geodeToUse, transform.position + offset, Quaternion.FromToRotation(Vector3.up, up), GameManager.instance.transform);
        StartCoroutine(MoveUmamiGeode(go));
        UmamiGeode geode = go.GetComponent<UmamiGeode>();
        geode.dropVolume = playSFX ? stats.umamiGhost.dropFMODVolume : 0;
        geode.dropPitch = stats.umamiGhost.dropFMODPitch;
    }

    public void GotStunned(float time)
    {
        manualMiniStunTime = Mathf.Max(manualMiniStunTime, time);
        animator.SetFloat("Recovered", 0f);
        agent.isStopped = true;
        transform.hasChanged = true;
    }

    public void RepositionSpawn(Vector3 position, Quaternion rotation)
    {
        transform.SetPositionAndRotation(position, rotation);
        spawnPos = position;
    }

    public void SetEnemyData(EncounterData.Spawn data)
    {
        if (data.startingState != null)
            p_startingState = data.startingState;
        if (data.dropsOnDeath != null && data.dropsOnDeath.Length > 0)
            dropOnDeath = data.dropsOnDeath;
        if (data.hideOnStart)
            gameObject.SetActive(false);
    }

    public Transform GetClosestCrabTransform(Vector3 position, float radius, bool includeAllies)
    {
        Enemy closest = activeEnemies.Where(e => e != this && !e.dead && (includeAllies || !e.isAlly) && Vector3.Distance(e.transform.position, position) <= radius)
            .OrderBy(e => Vector3.Distance(e.transform.position, position)).FirstOrDefault();
        return closest ? closest.transform : null;
    }
}
