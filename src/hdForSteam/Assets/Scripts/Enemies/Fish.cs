using System.Collections;
using System.Collections.Generic;
using UnityEngine;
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
    public bool barkReady;
    // ===========================================================
    #region  BUILT-IN UNITY FUNCTIONS
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        aiStateMachine.OnStateChange += TryBark;
        base.OnEnable();
    }
    #endregion
    public void TryBark(AIState previous, AIState next)
    {
        if (barkReady && previous != next && previous == aggroState)
        {

            StartCoroutine(BarkRoutine());
        }
    }

    public IEnumerator BarkRoutine()
    {
        barkReady = false;
        GameManager.instance.fxManager.FXLarge(coreCollider.bounds.center);
        print("Returning");
        OnCharacterImpact.Invoke(new CharacterPackage());
        yield return new WaitForSeconds(UnityEngine.Random.Range(barkTimeRange.x, barkTimeRange.y));
        barkReady = true;
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();
        if (uniqueMove == Vector3.zero) animator.SetFloat(genericMovementParameter, aiStateMachine.normalizedVelocity.magnitude, .025f, Time.fixedDeltaTime);
    }

    #endregion


}
