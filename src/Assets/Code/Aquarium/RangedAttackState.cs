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
    public AIState fallbackState;

    [BoxGroup("Behavior")]
    public string animationTrigger;

    public override string ToString() { return "Ranged"; }
    public override bool CanEnterState()
    {
        return CanEnterState(true);
    }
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
        currentAimSpeed = enemy.yawSpeed;

        yield return null;

        float t = enemy.lastTransitionTime - Time.time + aimTime + startLag;
        while (t > 0)
        {
            currentAimForward = (enemy.target.position - enemy.transform.position);
            t -= Time.deltaTime;
            yield return null;
        }

        enemy.skeletonAnimation.TriggerState(animationTrigger);

        yield return null;

        yield return new WaitUntil(()=>enemy.skeletonAnimation.animationEventTriggered);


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
        enemy.characterAudio.PlayOneShot("event:/enemy/generic/break_off_attack", enemy);
    }

    public void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        DrawWireArc(enemy.position, enemy.forward, entryAngle, GetStateSizeScaleFactor() * entryRadius.x);
    }
}
