/*
 * A Wizard that travels on the ground in hops. While pathfinding, each movement update adds a
 * forward impulse and may start a jump when the navigation arrow points down and the spline
 * distance to the target is under 0.25. JumpRoutine plays the animation and waits the anticipation
 * time. It then pushes upward with a decaying acceleration and waits to leave ground contact while
 * falling. Movement stops once speed drops below 0.1, and facing follows the target or the
 * pathfinder's direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundedWizard : Wizard
{

    public float jumpForce, jumpForceForward, moveForce;
    public float rotateRate, animationAnticipationTime;
    public LayerMask groundLayers;
    public Pathfinder pathfinder;
    /// <summary>
    /// Set for the whole JumpRoutine, so TestJumpUp can't start a second jump during one.
    /// </summary>
    private bool jumping;
    public override void Start()
    {
        base.Start();
        pathfinder = GetComponent<Pathfinder>();
    }

    public override bool pathfinding
    {
        get { return isPathfinding; }
        set
        {
            isPathfinding = value;
        }
    }

    public override void UpdateNavigation()
    {
        switch (currentNavigation)
        {
            case NAVIGATION.Radial:
                if (Vector3.Distance(transform.position, navigationOrigin) > navigationRadius)
                {
                    navigationUnworthy = 1.0f;
                }
                else
                {
                    navigationUnworthy = 0.0f;
                }

                break;
            case NAVIGATION.Fixed:
                // In Fixed mode this only clears the flag when idle; unlike Radial mode, it never
                // sets it.
                if (!pathfinding && normalizedVelocity < .1f)
                {
                    navigationUnworthy = 0.0f;
                }

                break;
        }
    }

    public override void UpdateMovement()
    {
        if (!pathfinding) return;


        if (normalizedVelocity < .1f)
        {
            navigationUnworthy = 0.0f;
            pathfinding = false;

            return;
        }
        // ForceMode.Impulse applies this every movement update, so the velocity change per update
        // is jumpForceForward divided by the rigidbody's mass.
        rb.AddForce(transform.forward * jumpForceForward, ForceMode.Impulse);

        TestJumpUp();
    }


    public virtual void TestJumpUp()
    {
        if (navigationArrowState == NavigationArrowState.Down && pathfinding && !jumping && GetSplineMeasureDistanceFromTarget() < .25f)
        {
            // JumpRoutine fires trigger 0 again, so the trigger fires twice per jump.
            AnimationTrigger(0);
            StartCoroutine(JumpRoutine());
        }
    }

    public override void UpdateFacing()
    {
        if (!pathfinding) return;

        if (target != null)
        {
            transform.forward = Vector3.RotateTowards(transform.forward, (target.transform.position - transform.position).normalized, rotateRate * Time.fixedDeltaTime, 0f);
        }
        else
        {
            if (_currentAIState == navigationState)
            {
                if (normalizedVelocity < .1f) return;

                transform.forward = Vector3.RotateTowards(transform.forward, pathfinder.desiredVelocity.normalized, rotateRate * Time.fixedDeltaTime, 0f);
            }
            else
            {
                base.UpdateFacing();
            }

        }
    }

    public virtual IEnumerator JumpRoutine()
    {
        jumping = true;
        AudioManager.PlayOneShot("event:/Enemies/Jump", gameObject);
        AnimationTrigger(0);
        yield return new WaitForSeconds(animationAnticipationTime);

        float jf = jumpForce;
        rb.AddForce(transform.forward * jumpForceForward * .9f, ForceMode.Acceleration);

        while (jf > .1f)
        {
            // The lerp aims slightly below zero so jf actually drops under 0.1 and the loop ends.
            // At a fixedDeltaTime of 0.02, jf 10 becomes about 9.19 after one step.
            jf = Mathf.Lerp(jf, -.05f, 4.01f * Time.fixedDeltaTime);

            rb.AddForce(Vector3.up * jf, ForceMode.Acceleration);
            // The loop steps once per rendered frame, while the decay uses the fixed timestep.
            yield return null;
        }
        // The leftover jf, at most 0.1, is added as a small upward impulse.
        rb.AddForce(Vector3.up * jf, ForceMode.Impulse);
        yield return new WaitForSeconds(.5f);
        // After half a second, it waits while the animator's position is within 0.5 of ground and
        // the body is falling. The wait ends once either stops being true.
        while (Physics.CheckSphere(anim.transform.position, .5f, groundLayers) && rb.velocity.y < 0)
        {
            yield return null;
        }
        // A last forward push, then jumping is cleared so the next jump can start.
        rb.AddForce(transform.forward * jumpForceForward * .9f, ForceMode.Acceleration);
        jumping = false;
    }
}
