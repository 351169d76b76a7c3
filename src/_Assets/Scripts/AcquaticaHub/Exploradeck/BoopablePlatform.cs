/*
 * Moves a platform with a velocity that steers toward a target offset from its start while keeping
 * its current speed.
 */
using UnityEngine;
using StateMachine;
using FMODUnity;

public class BoopablePlatform : MovingPlatform
{
    public float moveForce = 10;

    public float directionChangeRate = 1;

    public Vector3 targetOffset = Vector3.up;

    public Vector3 startingDirection;

    public Vector3 target;

    public Vector3 currentVelocity;

    public override void Awake()
    {
        base.Awake();
        target = transform.position + targetOffset;
        startingDirection = target - transform.position;
    }

    public override void FixedUpdate()
    {
        rb.velocity = currentVelocity;
        base.FixedUpdate();
        UpdateFloaty();
    }

    public void UpdateFloaty()
    {
        // With zero speed only the 0.001 nudge remains, so for the default offset the velocity
        // eases toward 0.001 up, by a fixed-step fraction of directionChangeRate.
        currentVelocity = Vector3.Lerp(currentVelocity, (target - transform.position).normalized * rb.velocity.magnitude + startingDirection * 0.001f, Time.deltaTime * directionChangeRate);
    }
}
