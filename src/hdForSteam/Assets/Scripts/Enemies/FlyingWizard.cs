/*
 * A Wizard that flies by pushing its rigidbody along the Pathfinder component's desired velocity.
 * In Radial mode UpdateNavigation only sets navigationUnworthy when the wizard is outside the
 * radius. In Fixed mode, drifting more than a tenth of the radius from the origin switches
 * pathfinding and the pathfinder on. UpdateMovement pushes until the wizard nearly stops back
 * inside that zone, then switches both off. UpdateFacing turns toward the target, or along the
 * float direction while navigating.
 */
using UnityEngine;
using NaughtyAttributes;
public class FlyingWizard : Wizard
{
    public Pathfinder pathfinder;
    public float floatForce;

    public float rotateRate;

    public Vector3 floatDirection;
    public float windMultiplier = 1f;

    /// <summary>
    /// Exposes isPathfinding read-only in the inspector through ShowNativeProperty.
    /// </summary>
    [ShowNativeProperty]
    public override bool pathfinding { get { return isPathfinding; }
        set
        {
            isPathfinding = value;
        }
    }

    public override void Start()
    {
        base.Start();
        pathfinder = GetComponent<Pathfinder>();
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
                // With a radius of 20 this triggers beyond 2 units. The !pathfinding check starts
                // the return trip only once until UpdateMovement ends it.
                if (Vector3.Distance(transform.position, navigationOrigin) > navigationRadius * .1f && !pathfinding)
                {
                    navigationArrow.position = navigationOrigin;
                    pathfinding = true;
                    floatDirection = pathfinder.desiredVelocity.normalized;
                    pathfinder.enabled = true;
                    navigationUnworthy = 1.0f;
                }

                break;
        }
    }

    public override void UpdateMovement()
    {
        if (!pathfinding) return;


        // Stops once speed falls below 0.1, unless in Fixed mode and still outside a tenth of the
        // radius; there it keeps pushing even while slow.
        if (normalizedVelocity < .1f && !(currentNavigation == NAVIGATION.Fixed && Vector3.Distance(transform.position, navigationOrigin) > navigationRadius * .1f))
        {
            navigationUnworthy = 0.0f;
            pathfinding = false;

            floatDirection = Vector3.zero;
            pathfinder.enabled = false;
            return;
        }
        floatDirection = pathfinder.desiredVelocity.normalized;
        // The push direction is refreshed from the pathfinder each update and scaled by
        // windMultiplier, which defaults to 1.
        rb.AddForce(floatDirection * floatForce * windMultiplier);
    }

    public override void UpdateFacing()
    {
        if (!pathfinding) return;

        if (target != null)
        {
            // Turns at most rotateRate times fixedDeltaTime radians per call: a rate of 3 at 0.02
            // gives 0.06 radians.
            transform.forward = Vector3.RotateTowards(transform.forward, (target.transform.position - transform.position).normalized, rotateRate * Time.fixedDeltaTime, 0f);
        }
        else
        {
            if (_currentAIState == navigationState)
            {
                // When nearly still, the current facing is kept rather than turning toward a zero
                // direction.
                if (normalizedVelocity < .1f) return;

                transform.forward = Vector3.RotateTowards(transform.forward, floatDirection, rotateRate * Time.fixedDeltaTime, 0f);
            }
            else
            {
              base.UpdateFacing();
            }
            
        }
    }
}
