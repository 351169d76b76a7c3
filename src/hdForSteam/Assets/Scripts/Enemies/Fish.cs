/*
 * Extends Crab with a bark. Whenever the AI changes state away from its chase state, TryBark
 * starts BarkRoutine. BarkRoutine plays a large particle burst, fires OnCharacterImpact and then
 * blocks further barks for a random time. Each entity update also drives the animator's Running
 * float from the speed relative to the agent's speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class Fish : Crab
{

    // ===========================================================
    #region FIELDS
    public const string runningParam = "Running";
    public float runParameter;
    public float running;

    public bool bark;
    [ShowIf("bark")]
    public Vector2 barkTimeRange;
    /// <summary>
    /// Only BarkRoutine sets this back to true, and it only starts when this is already true, so it
    /// has to begin true for any bark to happen.
    /// </summary>
    public bool barkReady;
    public UnityEvent<CharacterPackage> OnCharacterImpact = new UnityEvent<CharacterPackage>();
    /// <summary>
    /// Velocity divided by the agent speed, with the divisor floored at 1. A velocity of 6 with
    /// speed 4 gives magnitude 1.5, while with speed 0.5 the divisor is 1 and the magnitude is 6.
    /// </summary>
    public Vector3 normalizedVelocity { get { return rb.velocity / Mathf.Max(agent.speed, 1f); } }
    // ===========================================================
    #region  BUILT-IN UNITY FUNCTIONS
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        OnStateChange += TryBark;
        base.OnEnable();
    }
    #endregion
    public void TryBark(AIState previous, AIState next)
    {
        if (barkReady && previous != next && previous == chaseState)
        {

            StartCoroutine(BarkRoutine());
        }
    }

    public IEnumerator BarkRoutine()
    {
        barkReady = false;
        ParticleManager.instance.FXLarge(collider.bounds.center);
        print("Returning");
        OnCharacterImpact.Invoke(new CharacterPackage());
        // The cooldown is a random time between barkTimeRange.x and barkTimeRange.y seconds;
        // barkReady stays false until it ends.
        yield return new WaitForSeconds(UnityEngine.Random.Range(barkTimeRange.x, barkTimeRange.y));
        barkReady = true;
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();
        // Damped with a 0.025 damp time over the fixed timestep. While attacking, the parameter is
        // left at its last value.
        if (!attacking) animator.SetFloat(runningParam, normalizedVelocity.magnitude, .025f, Time.fixedDeltaTime);
    }

    #endregion


}
