/*
 * Runs one state of an enemy's AI as a component: OnEnable starts MainStateRoutine, which
 * repeatedly waits out a mini-stun and then runs UpdateStateRoutine, whose base version exits
 * straight away. ExitState breaks preState, lets PickNextState fill _next from transitionType, the
 * validity checks and the weighted possibleNextStates, and hands the result to
 * enemy.TransitionStates. The AIStateValidityCheck components in _ers have two roles: a passing
 * check nominates its own state as a candidate, and StateIsValid requires every one of them to
 * pass. Smart weights raise entries that were passed over and put picked ones on a repetition
 * cooldown. A static helper places pooled AIStateHelper objects to push chasing enemies apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

[ExecuteAlways]
public class AIState : MonoBehaviour
{
    /// <summary>
    /// RandomOnEntry and RandomOnExit are handled alike here, through randomTransition. Custom
    /// makes PickNextState return at once, so _next changes only through OverrideNextState or an
    /// override.
    /// </summary>
    public enum TRANSITIONTYPE
    {
        Direct,
        RandomOnEntry,
        RandomOnExit,
        Custom = 99
    }

    public delegate void StateEnteredDel();
    /// <summary>
    /// Raised by TriggerStateEntered after timesEntered has been incremented; CooldownRequirement
    /// uses it to restart its countdown.
    /// </summary>
    public event StateEnteredDel OnStateEntered;
    public int timesEntered { get; set; }
    
    public bool triedGetCharacter;
    
    /// <summary>
    /// Cached Character; the character getter fills it from the same GameObject only when neither
    /// it nor _e is assigned.
    /// </summary>
    public Character _c;

    [field: HideInInspector]
    public virtual Character character
    {
        // Prefers _c, else reads _e.character; the component lookup runs only when both are unset,
        // so with _e assigned _c stays empty. The setter ignores assignments.
        get
        {
            if (!_e && !_c)
                _c = gameObject.GetComponent<Character>();
            return _c ? _c : _e.character;
        }
        set { }
    }
    
    public Enemy _e;
    /// <summary>
    /// Falls back to character.enemy when _e is unassigned, so that case needs a Character
    /// reachable through the getter above.
    /// </summary>
    public Enemy enemy => _e == null ? character.enemy : _e;
    
    // used to help determine whether to use enemy.idleState (e.g. so enemies know whether to flash lights or w/e on an attack)
    public virtual bool pickNextStateBeforehand => false;

    [BoxGroup("Exit")]
    [SerializeField]
    public TRANSITIONTYPE transitionType;

    [ShowIf("directTransition")]
    [BoxGroup("Exit")]
    public AIState nextState;
    

    [ShowIf("randomTransition")]
    [BoxGroup("Exit")]
    public WeightedStateTransition[] possibleNextStates;
    /// <summary>
    /// With a random transition, turning this on routes PickNextState through the validity-check
    /// branch with its fallback instead of the plain weighted branch.
    /// </summary>
    [ShowIf("randomTransition")]
    [BoxGroup("Exit")]
    public bool smartWeights;
    /// <summary>
    /// Read by ResetSmartWeight on transitions whose target is this state, giving the
    /// repetitionCooldown they start with after a reset.
    /// </summary>
    [ShowIf("randomTransition")]
    [BoxGroup("Exit")]
    public int preventRepetitions;
    /// <summary>
    /// Added by AdjustSmartWeights to each non-chosen entry whose repetition cooldown has run out.
    /// </summary>
    [ShowIf("smartWeights")]
    [BoxGroup("Exit")]
    public int weightAdjustOnPass;
    
    [HideInInspector]
    public bool doNotTransition = false;
    
    [BoxGroup("Debug")]
    [SerializeField]
    [ReadOnly]
    public AIState _next;
    
    /// <summary>
    /// Declares a field that hides the inherited object name; ToString returns this field, not the
    /// GameObject's name.
    /// </summary>
    public string name;

    public bool directTransition => transitionType == TRANSITIONTYPE.Direct;
    public bool randomTransition => transitionType == TRANSITIONTYPE.RandomOnEntry || transitionType == TRANSITIONTYPE.RandomOnExit;

    /// <summary>
    /// Broken at the start of ExitState, before the next state is picked.
    /// </summary>
    public AIState preState;

    /// <summary>
    /// Kept so the routine can be stopped and removed from character.activeProcesses when the
    /// component is enabled again.
    /// </summary>
    public System.Collections.IEnumerator updateRoutine;

    public bool IsActiveState()
    {
        return character.activeAIState == this;
    }

    [BoxGroup("Debug")]
    public bool debugNextState;
    
    [BoxGroup("Debug")]
    public bool breakOnEntry;

    public override string ToString()
    {
        return name;
    }

    public bool playedState => timesEntered > 0;

    public virtual bool chaseInvalidated => false;

    /// <summary>
    /// Start time that timeInState measures from, in scaled seconds.
    /// </summary>
    [HideInInspector]
    public float timeEnteredState;
    /// <summary>
    /// Because of ExecuteAlways this also runs in edit mode. The old routine is stopped and dropped
    /// from activeProcesses (a null entry on the first enable), repetition cooldowns are cleared,
    /// and a fresh MainStateRoutine is registered before it starts.
    /// </summary>
    public virtual void OnEnable()
    {
        if (updateRoutine != null)
            StopCoroutine(updateRoutine);

        character.activeProcesses.Remove(updateRoutine);
        ResetRepetitionCooldowns();
        
        updateRoutine = MainStateRoutine();
        character.activeProcesses.Add(updateRoutine);
        StartCoroutine(updateRoutine);
    }

    /// <summary>
    /// onBreak listeners and OnBreak overrides run before the routine stops; the routine's
    /// activeProcesses entry is replaced on the next OnEnable.
    /// </summary>
    public virtual void OnDisable()
    {
        OnBreak();

        if (updateRoutine != null)
            StopCoroutine(updateRoutine);
    }

    /// <summary>
    /// Subclasses extend this and call the base to keep the debug hooks and the entered event.
    /// </summary>
    public virtual void EnterState()
    {
        TryDebugState();
        TriggerStateEntered();
    }

    public float timeInState
    {
        get { return Time.time - timeEnteredState; }
    }

    /// <summary>
    /// Each yield of StartCoroutine waits for the inner routine to finish, so one pass handles the
    /// mini-stun, stops for good if the character is dead, then runs the state body. With the base
    /// UpdateStateRoutine each pass exits the state and waits one frame.
    /// </summary>
    public IEnumerator MainStateRoutine()
    {
        while(true)
        {
            yield return StartCoroutine(ProcessMiniStunRoutine());
            if (character.dead)
                yield break;
            yield return StartCoroutine(UpdateStateRoutine());
        }
    }

    /// <summary>
    /// transform.hasChanged acts as the mini-stun signal; this routine does not clear it, while
    /// TryDebugState does. While progression is blocked it waits in fixed steps, then marks the
    /// animator recovered, clears the manual stun time and restarts the nav agent.
    /// </summary>
    public virtual IEnumerator ProcessMiniStunRoutine()
    {
        if (transform.hasChanged)
        {
            while (AIProgressionBlocked)
            {
                yield return new FixedWaitForSeconds(Time.fixedDeltaTime);
            }

            enemy.animator.SetFloat("Recovered", 1f);

            enemy.manualMiniStunTime = 0f;
            enemy.agent.isStopped = false;
        }
    }

    /// <summary>
    /// True while the character blocks progression or its timeSlow is exactly zero.
    /// </summary>
    public bool AIProgressionBlocked
    {
        get { return character.aiProgressionBlocked || character.timeSlow == 0; }
    }

    /// <summary>
    /// Default body exits at once; overrides supply the behaviour and decide when ExitState runs.
    /// </summary>
    public virtual IEnumerator UpdateStateRoutine()
    {
        ExitState();
        yield return null;
    }

    /// <summary>
    /// Order matters: preState stops first, then _next is chosen, and doNotTransition can still
    /// cancel the switch.
    /// </summary>
    public void ExitState()
    {
        if (preState != null)
            preState.Break();

        PickNextState();

        if (doNotTransition)
        {
            doNotTransition = false;
            return;
        }
        
        Transition();
    }

    /// <summary>
    /// PauseAI, GoToIdle and OnDialogueStarted each stop the routine and run OnBreak without
    /// changing state; OnLoadStarted stops it without OnBreak, so break listeners and subclass
    /// cleanup are skipped there.
    /// </summary>
    public void PauseAI()
    {
        if (updateRoutine != null)
            StopCoroutine(updateRoutine);

        OnBreak();
    }

    public void GoToIdle()
    {
        if (updateRoutine != null)
            StopCoroutine(updateRoutine);
        OnBreak();
    }

    public void OnDialogueStarted()
    {
        if (updateRoutine != null)
            StopCoroutine(updateRoutine);
        OnBreak();
    }

    public void OnLoadStarted()
    {
        if (updateRoutine != null)
            StopCoroutine(updateRoutine);
    }

    /// <summary>
    /// debugNextState is one-shot and clears transform.hasChanged, which ProcessMiniStunRoutine
    /// reads; breakOnEntry pauses the editor on every entry.
    /// </summary>
    public virtual void TryDebugState()
    {
        if (debugNextState)
        {
            debugNextState = false;
            transform.hasChanged = false;
        }
        if (breakOnEntry)
            UnityEngine.Debug.Break();
    }

    /// <summary>
    /// A null _next leaves the enemy in this state; otherwise enemy.TransitionStates receives this
    /// as the state being left.
    /// </summary>
    public void Transition()
    {
        if (_next == null)
            return;

        enemy.TransitionStates(this, _next);
    }

    // gets all possible states from all validityChecks, and everything in possibleNextStates, and picks a weighted choice between them. If there are no valid states, then it defaults to nextState instead.
    // note that if nextState is null - in the case of random transition states - the state machine will simply exit ExitState without taking a transition
    // in the case of a direct transition state however, null will put the state machine in idle
    public virtual void PickNextState(bool fallBackToDefault = true)
    {
        // Custom states keep whatever _next already holds.
        if (transitionType == TRANSITIONTYPE.Custom)
            return;

        // Covers Direct states and smart-weighted random states; random states without
        // smartWeights take the else branch.
        if (directTransition || (randomTransition && smartWeights))
        {
            // With no checks and no earlier choice, _next stays null here, even for a Direct state
            // that has nextState set.
            if (validityChecks.Length == 0 && _next == null)
                return;

            // Every passing check nominates its own state with weight 1, so candidates are equally
            // likely: two passing checks out of three give each half the chance. erc.state is the
            // AIState on the check's own GameObject.
            List<WeightedStateTransition> possibleStates = new List<WeightedStateTransition> { Capacity = 100 };

            foreach (AIStateValidityCheck erc in validityChecks)
            {
                if (erc.state != null && erc.MeetsRequirement())
                    possibleStates.Add(new WeightedStateTransition { state = erc.state, weight = 1 });
            }

            if (possibleStates.Count > 0)
            {
                AIState ps = possibleStates.ToArray().WeightedRandom().state;
                if (ps != null)
                {
                    _next = ps;
                    return;
                }
            }


            // A Direct state with no passing check takes nextState, null included.
            if (directTransition)
            {
                _next = nextState;
                return;
            }

            // With fallback, an earlier choice is kept unless it is null or this state; then
            // nextState is tried; if that is also null, every entry's smart weight is reset and a
            // weighted pick is made among entries that do not lead back here. Without fallback,
            // only a null _next is replaced, by a uniformly random entry that ignores weights and
            // needs a non-empty array.
            if (fallBackToDefault)
            {
                if (_next == null || _next == this)
                    _next = nextState;
                if (_next == null)
                {
                    WeightedStateTransition[] p = possibleNextStates;
                    if (p == null)
                        p = new WeightedStateTransition[0];
                    else
                    {
                        foreach (WeightedStateTransition t in p)
                        {
                            t.ResetSmartWeight();
                        }

                        p = p.Where(t => t.state != this).ToArray();
                    }
                    WeightedStateTransition w = p.WeightedRandom();
                    if (w != null)
                        _next = w.state;
                }
            }
            else if (_next == null)
                _next = possibleNextStates[UnityEngine.Random.Range(0, possibleNextStates.Length)].state;
        }
        
        else
        {
            // An empty array leaves _next unchanged.
            if (possibleNextStates.Length > 0)
            {
                // make sure smart weights are initialized
                foreach (WeightedStateTransition wst in possibleNextStates)
                {
                    // The snapshot is taken once per entry, so originalWeight is the weight at the
                    // first pick.
                    if (!wst.smartWeightInitialized)
                        wst.InitSmartWeight();
                }

                WeightedStateTransition ws = null;

                try
                {
                    // The first try skips entries still on a repetition cooldown; any exception
                    // here just leads to the second try.
                    ws = possibleNextStates.Where(s => !s.recentlyRepeated).ToArray().WeightedRandom();
                    UnityEngine.Debug.Log($"Attempting to pick from {possibleNextStates.Where(s => !s.recentlyRepeated).ToArray().Length} states");
                }
                catch
                {
                    ws = null;
                }

                if (ws == null)
                {
                    try
                    {
                        // The second try ignores cooldowns.
                        ws = possibleNextStates.WeightedRandom();
                        UnityEngine.Debug.Log($"Attempting to pick from {possibleNextStates.Length} states");
                    }
                    catch
                    {
                        // A null or empty array raises an exception asking for entries; if every
                        // weight is zero the first entry is taken; otherwise ws stays null.
                        if (possibleNextStates == null || possibleNextStates.Length == 0)
                            throw new Exception($"Please enter possible next target states in the {possibleNextStates.ToArrayString()} array.");
                        if (possibleNextStates.All(p => p.weight == 0))
                        {
                            ws = possibleNextStates[0];
                        }
                    }
                }

                _next = ws.state;

                // A null target skips the smart-weight update.
                if (_next == null)
                    return;

                if (smartWeights)
                    AdjustSmartWeights(ws);
            }

        }
    }

    /// <summary>
    /// Snapshots each entry's current weight as its original, only when smartWeights is on.
    /// </summary>
    public void InitSmartWeights()
    {
        if (smartWeights)
        {
            foreach (WeightedStateTransition wst in possibleNextStates)
            {
                wst.InitSmartWeight();
            }
        }
    }

    public void ResetRepetitionCooldowns()
    {
        foreach (WeightedStateTransition wst in possibleNextStates)
        {
            wst.repetitionCooldown = 0;
        }
    }

    /// <summary>
    /// Matching is by reference. Example with weights 1,1,1, weightAdjustOnPass 2 and
    /// preventRepetitions 1 on each target: picking A resets A to 1 with cooldown 1 and raises B
    /// and C to 3; picking B next counts A's cooldown down to 0 without a raise, resets B and
    /// raises C to 5.
    /// </summary>
    public void AdjustSmartWeights(WeightedStateTransition chosenTransition)
    {
        foreach (WeightedStateTransition wst in possibleNextStates)
        {
            if (wst == chosenTransition)
                wst.ResetSmartWeight();
            else if (wst.repetitionCooldown > 0)
                wst.repetitionCooldown--;
            else
                wst.weight += weightAdjustOnPass;
        }
    }
    
    /// <summary>
    /// The ExitState of the following state calls this through preState.
    /// </summary>
    public void Break()
    {
        if (updateRoutine != null)
            StopCoroutine(updateRoutine);
        OnBreak();
    }
    
    public event StateEnteredDel onBreak;

    /// <summary>
    /// Overrides must call the base so onBreak listeners still run; ChaseState adds stopping its
    /// sound.
    /// </summary>
    public virtual void OnBreak()
    {
        onBreak?.Invoke();
    }

    /// <summary>
    /// Scans every ChaseState in the scene. Each one that belongs to another enemy, has a non-zero
    /// DFlatten position and is close enough to the given enemy gets a repel helper, taken from the
    /// end of AIStateHelper.helpers or instantiated from the prefab, parented beside it and aimed
    /// at the given enemy.
    /// </summary>
    public static void TryRepelEnemies(Enemy enemy, Vector2 repelRadiusMinMax, Vector2 repelForceMinMax)
    {
        ChaseState[] chaseStates = FindObjectsOfType<ChaseState>();
        UnityEngine.Debug.Log($"Trying to repel from {chaseStates.Length} enemies, lets check their states. Contains itself? {chaseStates.Contains(enemy.chaseState)} {chaseStates.ToArrayString("", " -- ", "\n")}");
        foreach (ChaseState cs in chaseStates)
        {
            UnityEngine.Debug.Log(cs.enemy + " might be repelling? " + $"[chaseState {(cs == null ? "Null" : cs.ToString())} --- cs == enemy {(cs == enemy)} --- cs position {cs.transform.position} --- cs position flattened {cs.transform.position.DFlatten()}] {(cs && cs != enemy && cs.transform.position.DFlatten() != Vector2.zero ? "TRUE" : "FALSE")}");

            if (cs && cs.enemy != enemy && cs.transform.position.DFlatten() != Vector2.zero)
            {
                Vector2 enemyPos = enemy.transform.position.DFlatten();
                Vector2 thisStatePos = cs.transform.position.DFlatten();
                Vector2 offset = enemyPos - thisStatePos;
                Vector2 offsetNorm = offset.normalized;
                UnityEngine.Debug.Log($"{cs.enemy} might be repelling {enemy}, distance of {offset.magnitude} vs needing distance {Vector2.Lerp(repelRadiusMinMax, repelRadiusMinMax * cs.enemy.aggroMultiplier, cs.character.tension)}");
                // The radius comes from the other ChaseState's own repelRadiusMinMax, lerped by
                // its character's tension with the upper end scaled by aggroMultiplier: radius
                // (2,4), multiplier 1.5 and tension 0.5 give Lerp(2,6,0.5) = 4.
                if (offset.magnitude < Mathf.Lerp(cs.repelRadiusMinMax.x, cs.repelRadiusMinMax.y * cs.enemy.aggroMultiplier, cs.character.tension))
                {
                    UnityEngine.Debug.Log($"{cs.enemy} marked for repelling {enemy}");
                    
                    AIStateHelper repelHelper;
                    // Unity's object truth test treats a destroyed helper as false, so a destroyed
                    // pool entry leads to a new instance and stays in the list.
                    if (AIStateHelper.helpers.Count > 0 && AIStateHelper.helpers[AIStateHelper.helpers.Count - 1])
                    {
                        repelHelper = AIStateHelper.helpers[AIStateHelper.helpers.Count - 1];
                        AIStateHelper.helpers.RemoveAt(AIStateHelper.helpers.Count - 1);
                    }
                    else
                    {
                        repelHelper = Instantiate(AIStateHelper.aiStateHelperPrefab);
                    }
                    repelHelper.curveMode = AIStateHelper.CURVEMODE.Exponential;
                    repelHelper.transform.SetParent(cs.transform.parent);
                    repelHelper.transform.position = cs.transform.position;
                    repelHelper.transform.rotation = Quaternion.identity;
                    repelHelper.e = enemy;
                    repelHelper.updateCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
                    repelHelper.updateCurve.AddKey(0.1f, 1f);
                    repelHelper.updateCurveMultiplier = 1;
                    repelHelper.lookFree = false;

                    // The force is lerped by distance over a radius that leaves out
                    // aggroMultiplier, and Mathf.Lerp clamps the ratio to 0..1. Radius (2,4) at
                    // tension 0.5 gives 3; distance 1.5 gives ratio 0.5, and force range (1,3)
                    // gives t = 2, so nearer enemies get values closer to x.
                    float t = Mathf.Lerp(repelForceMinMax.x, repelForceMinMax.y, offset.magnitude / Mathf.Lerp(cs.repelRadiusMinMax.x, cs.repelRadiusMinMax.y, cs.character.tension));
                    repelHelper.enemy.manualMiniStunBufferTime = 3f;
                    Vector3 offsetVector = (-offsetNorm.DUnflatten() * t);
                    // This local position, relative to the other state's parent, replaces the
                    // world position set above: the offset direction reversed, times t.
                    repelHelper.transform.localPosition = offsetVector;
                }
            }
        }
    }

    /// <summary>
    /// Entry is refused while the character has anything on its interactStack.
    /// </summary>
    public virtual bool CanEnterState()
    {
        return character.interactStack.Count == 0;
    }

    /// <summary>
    /// Unlike PickNextState, where a passing check nominates a state, here every check that has a
    /// state must pass; no checks means valid.
    /// </summary>
    public virtual bool StateIsValid()
    {
        if (validityChecks == null || validityChecks.Length == 0)
            return true;
        foreach (AIStateValidityCheck erc in validityChecks)
        {
            if (erc.state != null && !erc.MeetsRequirement())
                return false;
        }

        return true;
    }

    public AIStateValidityCheck[] _ers;

    public AIStateValidityCheck[] validityChecks
    {
        get { return _ers; }
    }

    /// <summary>
    /// Calls runWhile every frame until the time has elapsed and once more afterwards, so a time of
    /// zero or less still calls it once; timing uses scaled Time.time.
    /// </summary>
    public IEnumerator WaitFor(float time, Action runWhile)
    {
        float t = Time.time + time;

        while (Time.time < t)
        {
            if (runWhile != null)
                runWhile();
            yield return null;
        }

        if (runWhile != null)
            runWhile();
    }

    /// <summary>
    /// ExitState still runs PickNextState afterwards, so the override survives only where that
    /// method keeps an existing _next: Custom states, smart-weighted random states that fall back
    /// with no passing check when the override is not this state, and plain random states with an
    /// empty array.
    /// </summary>
    public void OverrideNextState(AIState newNext)
    {
        _next = newNext == null ? null : newNext;
    }
    
    /// <summary>
    /// Counting first means handlers see this entry included.
    /// </summary>
    public void TriggerStateEntered()
    {
        timesEntered++;
        
        if (OnStateEntered != null)
            OnStateEntered();
    }
}
