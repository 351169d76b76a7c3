/*
 * A lobster crab's procedural motion: its head looks along a blend of its own facing and the
 * camera, an animator run blend eases toward 1 while Run is held, and while Focus is held outside
 * boss fights it is pulled toward the player. PhysicsUpdate records the previous velocity and a
 * signed forward speed. UpdateEntityLate turns the turn rate, forward speed and acceleration into
 * a lean on the fake pivot and the pivot transforms. It then computes the acceleration that the
 * next frame's lean uses. While dead it counts as swimming and yaws according to gravity.
 */
using UnityEngine;
using Rewired;

public class Lobster : Crab
{
    public const string runningParam = "Running";

    public float runParameter = 0.5f;


    /// <summary>
    /// Smoothed value sent to the animator's Running float; it trails runParameter, which is either
    /// 0.5 or 1.
    /// </summary>
    public float runnin = 0;

    public float forwardVel;
    public Vector3 prevLookVector;
    public float leanAmount;
    public float attackingLeanAmount;
    public bool proceduralTilt;
    public Vector3 lerpedAcceleration;
    public Vector3 acceleration;

    public Transform fakePivotTransform;
    public Transform pivotTransform;

    /// <summary>
    /// When true, the next late update replaces acceleration instead of differencing velocities,
    /// then clears the flag.
    /// </summary>
    public bool fixedUpdatePassed = false;

    public Transform headRotationTrasform;
    public Vector3 lastTargetLook;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
    public float gravityModifier = 1;
    public bool stepLeft, isSwimming;
    public Vector3 prevVelocity;

    /// <summary>
    /// Smoothed dot of up with the lean direction; its sign flips while procedural tilt is on.
    /// </summary>
    public float actualLeanAmount = 0;
    public override void Awake()
    {
        base.Awake();

    }
    public override void UpdateEntity()
    {
        base.UpdateEntity();

        if (cameraController != null)
        {
            // Lerp(a, b, 0.6) gives 0.4a + 0.6b, and the 150-unit look-ahead dwarfs the unit
            // camera vector (60 units against 0.6), so the head mostly follows the body's facing.
            Vector3 lookAhead = transform.forward * 150;
            Vector3 forwardTransform = Vector3.Lerp(lookAhead, cameraController.transform.forward, 0.6f);
            Vector3 targetLook = transform.position + forwardTransform;
            // Smooths the look point at a rate of 18 per second, so the head does not snap when
            // the camera turns.
            lastTargetLook = Vector3.Lerp(lastTargetLook, targetLook, 18 * Time.deltaTime);

            headRotationTrasform.LookAt(lastTargetLook);
        }

        // Eases toward the target chosen on the previous frame, because runParameter is only
        // updated below.
        runnin = Mathf.Lerp(runnin, runParameter, 4.5f * Time.deltaTime);
        if (animator != null)
        {
            animator.SetFloat(runningParam, runnin);
        }

        // Runs only when the Run axis is positive, Focus is not held and the agent moves faster
        // than 0.1; otherwise it walks at 0.5.
        if (ControlsManager.player.GetAxis("Run") > 0 && !ControlsManager.player.GetButton("Focus") && agent.velocity.magnitude > 0.1f)
        {
            runParameter = 1;
        }
        else
        {
            runParameter = 0.5f;
        }

        // Focus pull: only outside a boss fight, while aggroed, with Focus held and the player
        // more than 1.4 units away.
        if (!BossFightManager.instance.isBossFight && aggro && ControlsManager.player.GetButton("Focus") && Vector3.Distance(Player.instance.transform.position, this.transform.position) > 1.4f)
        {
            Vector3 forwardVel = Vector3.zero;
            Vector3 toCrab = Player.instance.transform.position - this.transform.position;
            // The dot product exceeds 0.7 when the player is within about 45° of the crab's
            // facing. Only then is the player's input velocity added, projected flat against the
            // crab-to-player line so that only its sideways part is kept.
            if (Vector3.Dot(toCrab.normalized, transform.forward) > 0.7f)
            {
                forwardVel = Vector3.ProjectOnPlane(Player.instance.InputDirection * Player.instance.playerStats.velocityHardCap, toCrab);
            }
            // Eases toward a point 0.75 units back from the player on the crab's side, at a rate
            // of 2 per second.
            transform.position = Vector3.Lerp(transform.position, Player.instance.transform.position - Vector3.Normalize(toCrab) * 0.75f + forwardVel * Time.deltaTime, 2 * Time.deltaTime);
            // Zeroes the agent velocity so navigation does not fight the direct position write.
            agent.velocity = Vector3.zero;
        }
    }
    public override void PhysicsUpdate()
    {
        // Captured before the base update changes velocity; the late update differences against
        // it.
        prevVelocity = velocity;
        base.PhysicsUpdate();

        if (velocity.magnitude > 0.1f)
        {
            // Positive when moving along the facing and negative when backing up; the size is the
            // full speed.
            forwardVel = Mathf.Sign(Vector3.Dot(velocity, transform.forward)) * velocity.magnitude;

        }
        else
        {
            // Near standstill, the sign instead comes from whether the facing points along
            // gravity-down; the magnitude stays at 0.1 or less.
            forwardVel = Mathf.Sign(Vector3.Dot(transform.forward, -transform.up * gravityModifier)) * velocity.magnitude;
        }
    }

    public override void UpdateEntityLate()
    {
        base.UpdateEntityLate();


        float curveMax = 25;
        // Maps this frame's turn into 0..1. With no turn, 25 remaps to 1; a 20° turn leaves 5,
        // which remaps to 0.2 before the curve is applied.
        float value = curve.Evaluate(Mathf.Max(curveMax - Mathf.Abs(Vector3.SignedAngle(prevLookVector, transform.forward, Vector3.up)), 0).Remap(0, curveMax, 0f, 1f));

        // Turns larger than 25° force the value to 1.
        if (curveMax - Mathf.Abs(Vector3.SignedAngle(prevLookVector, transform.forward, Vector3.up)) < 0)
        {
            value = 1;
        }

        prevLookVector = transform.forward;

        leanAmount = Mathf.Lerp(leanAmount, value, 2 * Time.deltaTime);

        // Procedural tilt is always off while grabbed; otherwise it follows the UseCrazyTilt
        // button.
        proceduralTilt = state == CHARACTERSTATE.Grabbed ? false : ControlsManager.player.GetButton("UseCrazyTilt");

        Vector3 targetAcceleration;
        if (velocity.magnitude == 0)
        {
            targetAcceleration = Vector3.zero;
        }
        else
        {
            // Removes the part of acceleration along the travel direction, since transform.up has
            // length 1, then halves it, leaving only the sideways push.
            targetAcceleration = Vector3.ProjectOnPlane(acceleration, transform.up.magnitude * velocity.normalized) / 2;

        }
        lerpedAcceleration = Vector3.Lerp(lerpedAcceleration, targetAcceleration, 6 * Time.deltaTime);

        // Tilt scale grows with acceleration and is capped at 1.5; a lerped acceleration of 20
        // gives 2, which is clamped to 1.5.
        float crazytiltvalue = Mathf.Min(1.5f, lerpedAcceleration.magnitude / 10);


        // A horizontal lean vector made of three parts. The sideways part is leanAmount/200,
        // signed by stepLeft and scaled to 0.83 when calm and not swimming. The forward part is
        // forwardVel/50, or /100 when swimming. The acceleration part applies only under
        // procedural tilt.
        Vector3 targetLeanDirection = Vector3.ProjectOnPlane(((stepLeft ? 1 : -1) * leanAmount / 200 * (Quaternion.AngleAxis(90, Vector3.up) * transform.forward) * (aggro ? 1f : (isSwimming ? 1f : 0.83f)))
            + transform.forward * forwardVel / (isSwimming ? 100 : 50) + (proceduralTilt ? lerpedAcceleration * crazytiltvalue : Vector3.zero), Vector3.up);

        float targetValue = Vector3.Dot(transform.up, targetLeanDirection);
        actualLeanAmount = Mathf.Lerp(actualLeanAmount, (targetValue * (proceduralTilt ? -1 : 1)), 2 * Time.deltaTime);

        Quaternion targetLocalRotation = Quaternion.LookRotation(targetLeanDirection, transform.forward);

        // The lean rotation is built without yaw and then rotated by the body's heading.
        targetLocalRotation = Quaternion.AngleAxis(transform.eulerAngles.y, Vector3.up) * targetLocalRotation;

        // The blend rate scales with how far value is from 0.3, so around 0.3 the fake pivot
        // barely moves.
        Quaternion crazyCarLean = Quaternion.Lerp(fakePivotTransform.localRotation, targetLocalRotation, Mathf.Min(1, Mathf.Abs(value - 0.3f) * 200 * Time.deltaTime));

        fakePivotTransform.localRotation = crazyCarLean;

        // A second smoothing stage: the real pivot chases the fake pivot at a rate of 20 per
        // second.
        Quaternion lerpQuat = Quaternion.Lerp(pivotTransform.localRotation, fakePivotTransform.localRotation, 20 * Time.deltaTime);

        pivotTransform.localRotation = lerpQuat;

        // Speed divided by delta time beyond 140 counts as a jump; at a delta time of 0.02 that is
        // any speed above 2.8. In that case acceleration becomes -acceleration * dt / 0.05.
        if (velocity.magnitude / Time.deltaTime > 140f)
        {
            acceleration = (Vector3.zero - acceleration) / 0.05f * Time.deltaTime;
        }
        else
        {
            if (fixedUpdatePassed)
            {
                acceleration = (Vector3.zero - acceleration) / 0.05f * Time.deltaTime;

                fixedUpdatePassed = false;
            }
            else
            {
                // Normal case: a finite difference between this and the previous physics velocity.
                acceleration = (velocity - prevVelocity) / Time.deltaTime;
            }
        }
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);
    }

    public override void UpdateGravityDead()
    {
        // Set on every dead gravity update, including when the body is still.
        isSwimming = true;
        if (velocity.magnitude <= 0.1)
            return;

        float angular = Vector3.SignedAngle(transform.right, -transform.up * gravityModifier, Vector3.up);

        // Turn strength eases off as the angle nears 90°: at 20° the factor is min(1, 70/35) = 1,
        // and at 80° it is 10/35, about 0.29.
        float val = Mathf.Min(1, (90 - Mathf.Abs(angular)) / 35);

        Quaternion rotation = Quaternion.AngleAxis(angular * val * 2 * Time.deltaTime, Vector3.up);

        transform.rotation = transform.rotation * rotation;
    }

}
