/*
 * A ranged attack state that aims at its target during a wind-up, fires an animation trigger,
 * waits for the animation to report back and then holds for endLag. Entry can be redirected: when
 * fallbackState can enter, it runs instead. A target beyond entryRadius.x still counts as in range
 * if the fallback could take it. The state also stays valid while otherState points at it.
 */
using UnityEngine;
using System.Collections;
using NaughtyAttributes;

public class RangedAttackState : EnemyState
{
    [SerializeField]
    [BoxGroup("Entry")]
    public float entryAngle;

    public Vector2 entryRadius;

    [BoxGroup("Behavior")]
    public float aimTime;

    [BoxGroup("Behavior")]
    public float startLag;
    
    [BoxGroup("Behavior")]
    public float endLag;

    [BoxGroup("Behavior")]
    public float aimSpeedMultiplier;

    [BoxGroup("Behavior")]
    public bool requireLineOfSight;

    [BoxGroup("Behavior")]
    public RangedAttackState fallbackState;

    [BoxGroup("Behavior")]
    public string animationTrigger;

    // A state that has forced this attack: it stays valid until the attack is through
    [HideInInspector] public AIState otherState;

    public override string ToString() { return "Ranged"; }
    public override bool CanEnterState()
    {
        return CanEnterState(true);
    }
    /// <summary>
    /// The fallback flag limits recursion to one level: the fallback is asked with false, so it
    /// checks only its own range. Line of sight is required only when requireLineOfSight is set.
    /// </summary>
    public bool CanEnterState(bool fallback = true)
    {
        return enemy.target != null
        && base.CanEnterState()
        && ((enemy.target.transform.position - enemy.transform.position).magnitude < GetStateSizeScaleFactor() * entryRadius.x || (fallback && fallbackState.CanEnterState(false)))
        && Vector3.Angle(enemy.neutralForward, (enemy.target.transform.position - enemy.transform.position)) < entryAngle
        && (!requireLineOfSight || enemy.hasLineOfSight);
    }

    public override bool chaseInvalidated => !(CanEnterState(false) || otherState == this);

    public override void EnterState()
    {
        if(!enabled)
        {
            return;
        }
        if(fallbackState.CanEnterState())
        {
            fallbackState.EnterState();
            return;
        }
        base.EnterState();
    }

    public override IEnumerator UpdateStateRoutine()
    {
        enemy.aimSpeedMultiplier = aimSpeedMultiplier;

        yield return null;

        // The wind-up is counted from the last transition, not from now. For example, aimTime 0.5,
        // startLag 0.2 and a transition 0.1 s ago leave t = 0.6 s of forced aiming.
        float t = enemy.lastTransitionTime - Time.time + aimTime + startLag;
        while (t > 0)
        {
            enemy.forceAimAtTarget = true;
            t -= Time.deltaTime;
            yield return null;
        }

        enemy.animator.SetTrigger(animationTrigger);

        yield return null;

        // The routine continues only after an animation trigger time newer than the transition is
        // reported.
        yield return new WaitUntil(()=>enemy.lastAnimationTriggerTime > enemy.lastTransitionTime);


        // Releasing otherState here lets StateIsValid fall back to the plain range checks for the
        // endLag wait.
        if(otherState == this && otherState.ToString() == "Ranged")
        {
            otherState = null;
        }

        yield return new WaitForSeconds(endLag);
    }

    public override bool StateIsValid()
    {
        return CanEnterState(false) || otherState == this;
    }

    public override void OnBreak()
    {
        if(!enabled)
        {
            return;
        }
        base.OnBreak();
        FMODUnity.RuntimeManager.PlayOneShotAttached("event:/enemy/generic/break_off_attack", enemy.gameObject);
    }

    public void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        DrawWireArc(enemy.transform.position, enemy.forward, entryAngle, GetStateSizeScaleFactor() * entryRadius.x);
    }
}
