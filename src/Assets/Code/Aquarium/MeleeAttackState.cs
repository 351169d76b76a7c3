/*
 * A melee attack state driven by a coroutine timer t. The enemy aims, sets its attack animation
 * once the attack becomes active (a trigger, or a bool in Time mode), and chases in one of three
 * ways until aimTime + chaseTime. It then waits for the agent to stop, holds for attackTime,
 * clears the bool and spends endLag, optionally still aiming. Entry needs a target inside a
 * size-scaled radius and within entryAngle of neutralForward. Subclasses can override
 * attackActive, chaseActive, readyToSetBool and currentAimSpeed to reshape the timing.
 */
using UnityEngine;
using System.Collections;
using NaughtyAttributes;

public class MeleeAttackState : EnemyState
{
    public enum ANIMATIONMODE
    {
        Trigger,
        Time
    }
    public enum CHASEMODE
    {
        Player,
        Forward,
        StartingForward,
    }

    [BoxGroup("Behavior")]
    public string animationTrigger;

    [BoxGroup("Behavior")]
    public string animationBool;

    [BoxGroup("Behavior")]
    public ANIMATIONMODE animationMode;

    [BoxGroup("Behavior"), ShowIf("isBoolMode")]
    [ShowFixedFrames]
    public float attackTime;

    [BoxGroup("Chase")]
    public CHASEMODE chaseMode;

    [BoxGroup("Aim")]
    [ShowFixedFrames]
    public float aimTime;

    [BoxGroup("Aim")]
    public float preferredAimAngle;

    [BoxGroup("Chase")]
    [ShowFixedFrames]
    public float chaseTime;
    
    [BoxGroup("Behavior")]
    public bool blockIfFacingCliff;

    [BoxGroup("Behavior"), ShowIf("blockIfFacingCliff")]
    public float maxCliffHeight;

    [BoxGroup("Chase")]
    public float chaseSpeed;

    [BoxGroup("Chase")]
    public Vector3 chaseTargetOffset;

    [BoxGroup("Chase")]
    public Character.PATHFINDINGMODE pathfindingMode;

    [BoxGroup("Aim")]
    public float aimSpeedMultiplier;

    [BoxGroup("Behavior"), ShowFixedFrames]
    public float endLag;

    [BoxGroup("Behavior")]
    public bool aimDuringEndLag;


    [SerializeField]
    [BoxGroup("Behavior")]
    public Vector2 preferredRadiusMinMax;

    [SerializeField]
    [BoxGroup("Entry")]
    public float entryRadius;


    [SerializeField]
    [BoxGroup("Entry")]
    public float entryAngle;

    [ReadOnly]
    public float endAttackTime;

    public override string ToString()
    {
        return "Melee";
    }
    public Vector2 scaledPreferredRadius
    {
        get
        {
            // Scaled by the state's size factor; e.g. (2, 4) with a factor of 1.5 gives (3, 6).
            return preferredRadiusMinMax * GetStateSizeScaleFactor();
        }
    }

    public void SetEntryRadius(float f)
    {
        entryRadius = f;
    }

    [ShowNativeProperty]
    public float scaledEntryRadius
    {
        get
        {
            return entryRadius * GetStateSizeScaleFactor();
        }
    }

    public override bool CanEnterState()
    {
        // The target is checked first, so the distance and angle terms never read a null target.
        // The unsigned angle against neutralForward allows entryAngle degrees to either side.
        return enemy.target != null &&
        base.CanEnterState() &&
        ((enemy.target.transform.position - enemy.transform.position).magnitude < scaledEntryRadius) &&
        Vector3.Angle(enemy.neutralForward, (enemy.target.transform.position - enemy.transform.position)) < entryAngle;
    }

    [ContextMenu("Debug print enter state")]
    public void PrintCanEnterState()
    {
        Debug.Log((enemy.target.transform.position - enemy.transform.position).magnitude < scaledEntryRadius);
        Debug.Log(Vector3.Angle(enemy.forward, (enemy.target.transform.position - enemy.transform.position)) < entryAngle);
    }

    public override bool StateIsValid()
    {
        return base.StateIsValid() && enemy.target != null;
    }

    public bool isBoolMode
    {
        // Time mode is the one that holds a bool for attackTime, so isBoolMode means Time, not
        // Trigger.
        get { return animationMode == ANIMATIONMODE.Time; }
    }

    /// <summary>
    /// In Trigger mode the attack is active from the first frame; in Time mode only once t exceeds
    /// aimTime. Chasing starts at aimTime in both modes.
    /// </summary>
    public virtual bool attackActive => (isBoolMode == false || (t > aimTime));
    public virtual bool chaseActive => t >= aimTime;

    public virtual bool readyToSetBool => isBoolMode && t > 0.1f;

    public void TestSetAnimationBool()
    {
        switch (animationMode)
        {
            case ANIMATIONMODE.Trigger:
                enemy.animator.SetTrigger(animationTrigger);
                break;
            case ANIMATIONMODE.Time:
                enemy.animator.SetBool(animationBool, true);
                break;
        }
    }

    public Vector3 forwardDirection;
    public float t;

    public bool setAnimationBool;

    public override IEnumerator UpdateStateRoutine()
    {
        // Reset on each run, so a new attack starts its timer, its animation flag and its end time
        // from zero.
        endAttackTime = 0;
        t = 0;
        setAnimationBool = false;
        enemy.agent.isStopped = false;
        while (true)
        {
            // Yields before any work, so the first pass runs one frame after the routine starts.
            yield return null;

            // Without a target there is nothing to attack: the state is left
            if (enemy.target == null)
            {
                ExitState();
                yield break;
            }

            enemy.agent.speed = chaseSpeed;
            // The enemy receives the value the field held after the previous frame; the field is
            // then ramped to t / aimTime. For example, aimTime 0.4 at t 0.1 gives 0.25, reaching 1
            // at t 0.4.
            enemy.aimSpeedMultiplier = aimSpeedMultiplier;

            if (aimTime > 0)
            {
                aimSpeedMultiplier = Mathf.Clamp01(t / aimTime);
            }
            else
            {
                aimSpeedMultiplier = 1.0f;
            }
            t += Time.deltaTime;

            UpdateAim();

            if (attackActive)
            {
                // The flag makes the animation start only once per run, on the first frame
                // attackActive is true.
                if (setAnimationBool == false)
                {
                    TestSetAnimationBool();
                    setAnimationBool = true;
                }
            }

            bool faceCliff = false;
            // Runs only in the first 0.1 s: a ray from 1 m up, along enemy.forward, up to 1.5 m,
            // against the Level layer and ignoring triggers. A hit lower than maxCliffHeight below
            // the feet ends the loop.
            if (blockIfFacingCliff && t < 0.1f)
            {
                Ray ray = new Ray(enemy.transform.position + new Vector3(0.0f, 1.0f, 0.0f), enemy.forward);
                if (Physics.Raycast(ray, out var hit, 1.5f, LayerMask.GetMask("Level"), QueryTriggerInteraction.Ignore))
                {
                    if (hit.point.y < enemy.transform.position.y - maxCliffHeight)
                    {
                        faceCliff = true;
                    }
                }
            }

            // The loop ends at aimTime + chaseTime; until then, chasing runs only while
            // attackActive and chaseActive both hold.
            if (t >= aimTime + chaseTime)
            {
                break;
            }
            else if (attackActive)
            {
                if (chaseActive)
                {
                    UpdateChasePlayer();
                }
            }

            // Checked after the chase step, so on a cliff frame the chase destination may still
            // have been set.
            if (faceCliff)
            {
                break;
            }
        }
        // Velocity must reach exactly zero before the attack hold begins.
        while (enemy.agent.velocity.magnitude > 0.0f)
        {
            yield return null;
        }

        // A zero multiplier makes currentAimSpeed zero, so later UpdateAim calls do not turn
        // unless the multiplier is set again.
        aimSpeedMultiplier = 0.0f;

        endAttackTime = Time.time;
        if (attackTime > 0)
        {
            yield return new WaitForSeconds(attackTime);
        }

        enemy.animator.SetBool(animationBool, false);
        // The loop ends endLag after endAttackTime, which was taken before the attackTime wait, so
        // aiming lasts endLag minus attackTime; e.g. endLag 1 and attackTime 0.3 give 0.7 s.
        if (aimDuringEndLag && endLag > 0)
        {
            aimSpeedMultiplier = 1;
            while (Time.time - endAttackTime < endLag)
            {
                UpdateAim();
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(endLag);
        }
    }
    /// <summary>
    /// Turns forwardDirection toward the flattened target direction by at most currentAimSpeed
    /// degrees per second. The slerp fraction is this frame's step over the remaining angle (taken
    /// from enemy.forward), clamped to 1; e.g. 180°/s over 0.02 s is a 3.6° step, and with 36° left
    /// the fraction is 0.1.
    /// </summary>
    public virtual void UpdateAim()
    {
        var dt = Time.deltaTime;
        float rotationSpeedRads = Mathf.Deg2Rad * currentAimSpeed;
        float rotationStepRads = rotationSpeedRads * dt;
        var getDirection = enemy.target.transform.position - enemy.transform.position;
        getDirection.y = 0.0f;
        var desiredDirection = getDirection.normalized;
        float angleRads = Mathf.Abs(Vector3.SignedAngle(enemy.forward, desiredDirection, Vector3.up) * Mathf.Deg2Rad);

        var dir = Vector3.Slerp(forwardDirection, desiredDirection, angleRads > 0.0f ? Mathf.Clamp(rotationStepRads / angleRads, 0, 1) : 1.0f);

        forwardDirection = dir;
    }

    /// <summary>
    /// Degrees per second: stats.rotateSpeed scaled by the ramped aimSpeedMultiplier field.
    /// </summary>
    public virtual float currentAimSpeed { get { return enemy.stats.rotateSpeed * aimSpeedMultiplier; } }

    public override void TryDebugState()
    {
        base.TryDebugState();
    }

    public void UpdateChasePlayer()
    {
        switch (chaseMode)
        {
            case CHASEMODE.Player:
                enemy.agent.destination = enemy.target.transform.position + chaseTargetOffset;
                break;
            case CHASEMODE.Forward:
                UpdateChaseForward();
                break;
            case CHASEMODE.StartingForward:
                UpdateChaseStartingForward();
                break;
        }
    }

    /// <summary>
    /// Places the destination 1.5 entry radii ahead along the aimed forwardDirection; e.g.
    /// scaledEntryRadius 2 puts it 3 units away. UpdateChaseStartingForward does the same along the
    /// fixed neutralForward.
    /// </summary>
    public void UpdateChaseForward()
    {
        enemy.agent.destination = enemy.transform.position + forwardDirection.normalized * scaledEntryRadius * 1.5f;
    }

    public void UpdateChaseStartingForward()
    {
        enemy.agent.destination = enemy.transform.position + enemy.neutralForward.normalized * scaledEntryRadius * 1.5f;
    }

    public void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        DrawWireArc(enemy.transform.position, enemy.forward, entryAngle, scaledEntryRadius);
    }

    public override void OnBreak()
    {
        // A disabled state ignores the break; otherwise the attack bool is cleared and the
        // break-off sound plays.
        if(!enabled)
        {
            return;
        }
        base.OnBreak();
        enemy.animator.SetBool(animationBool, false);
        FMODUnity.RuntimeManager.PlayOneShotAttached("event:/enemy/generic/break_off_attack", enemy.gameObject);
    }
    /// <summary>
    /// Editor button that names the bool after the object and the trigger "attack" plus that name.
    /// </summary>
    [NaughtyAttributes.Button]
    public void SetNameAndTriggerToObjectName()
    {
        animationBool = name;
        animationTrigger = "attack" + name;
    }
}
