/*
 * Base component for behaviours attached to an AI state. If no state is assigned, it takes the
 * AIState on the same object and subscribes OnStateEntered to that state's entry event while
 * enabled, removing it on disable. Subclasses override OnStateEntered or poll in Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIStateHelper : MonoBehaviour
{
    public enum CURVEMODE
    {
        Linear,
        Exponential
    }

    // Pooled helpers, reused by AIState.TryRepelEnemies
    public static List<AIStateHelper> helpers = new List<AIStateHelper>();
    public static AIStateHelper _aiStateHelperPrefab;

    public static AIStateHelper aiStateHelperPrefab
    {
        get
        {
            // Creates a new GameObject holding a helper on first access, or again if the cached
            // one was destroyed.
            return _aiStateHelperPrefab ? _aiStateHelperPrefab : _aiStateHelperPrefab = new GameObject("AIStateHelper").AddComponent<AIStateHelper>();
        }
    }

    public Character character;
    public AIState state;
    public Enemy e;
    /// <summary>
    /// Caches the Enemy found on this object or a parent on first use.
    /// </summary>
    public Enemy enemy { get { return e ? e : e = GetComponentInParent<Enemy>(); } }
    public CURVEMODE curveMode;
    public AnimationCurve updateCurve;
    public float updateCurveMultiplier = 1;
    public bool lookFree = true;
    public float timeEnteredState { get { return state.timeEnteredState; } }

    public virtual void OnEnable()
    {
        if (state == null)
            state = GetComponent<AIState>();

        if (state != null)
        {
            state.OnStateEntered += OnStateEntered;
        }
    }

    public virtual void OnDisable()
    {
        if (state != null)
        {
            state.OnStateEntered -= OnStateEntered;
        }
    }

    public virtual void OnStateEntered()
    {
    }
}
