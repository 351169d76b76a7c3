/*
 * Wizard that walks to its target with a NavMeshAgent and jumps where the path can't reach.
 * UpdateNavigation sets the destination each call. On a partial or invalid path, TestJumpUp looks
 * for a landable surface ahead and starts JumpRoutine through RunJump. The pathfinding setter
 * toggles the agent, so JumpRoutine can hand the body to physics for the jump and restore the
 * agent afterwards.
 */
using UnityEngine;
using System.Collections;

public class GroundedWizardOLD : Wizard
{
    //Wizards that stand on the ground and run/walk towards the target, executing attacks on the way.

    public UnityEngine.AI.NavMeshAgent navAgent;

    public float jumpForce;
    public float jumpForceForward;

    private bool jumping;

    private IEnumerator RunJump()
    {
        jumping = true;
        yield return StartCoroutine(JumpRoutine());
        jumping = false;
    }

    public override void Start()
    {
        base.Start();
        navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        // The agent is fetched and its speed is taken from walkSpeed once, at Start.
        navAgent.speed = walkSpeed;
    }

    public override bool pathfinding
    {
        get { return base.pathfinding; }
        set
        {
            base.pathfinding = value;
            // Disabling the agent stops it steering the body while pathfinding is off.
            navAgent.enabled = value;
        }

    }

    /// <summary>
    /// The agent is usable only when it is placed on a navmesh and active.
    /// </summary>
    [NaughtyAttributes.ShowNativeProperty] public bool navAgentActive => navAgent.isOnNavMesh && navAgent.isActiveAndEnabled;

    public override void UpdateNavigation()
    {
        if (pathfinding)
        {
            if (target != null && navAgentActive)
            {
                navAgent.SetDestination(target.transform.position);

                if (navAgent.path.status == UnityEngine.AI.NavMeshPathStatus.PathInvalid || navAgent.path.status == UnityEngine.AI.NavMeshPathStatus.PathPartial)
                {
                    TestJumpUp();
                }
            }
        }
    }

    public virtual void TestJumpUp()
    {
        RaycastHit hit;
        bool result = CustomPhysics.SphereRaycast(rb.position, transform.forward, 5, out hit, 3, 1 << LayerMask.NameToLayer("Default"));
        // Only Default-layer hits count. A normal.y above 0.6 means a slope under about 53°, which
        // is treated as landable.
        if (result==true && hit.normal.y > 0.6f)
        {
            //Check if they can make the jump...
            if (Vector3.Distance(rb.position, hit.point) < 5 && !jumping)
            {
                StartCoroutine(RunJump());
            }

        }

    }

    public override void UpdateFacing()
    {
        if(navAgentActive)
        RotateTowards(navAgent.steeringTarget);
    }

    public void RotateTowards(Vector3 point)
    {
        Vector3 dir = (point - transform.position)._YToZero();
        // A zero direction, with the point straight above or below, keeps the previous rotation.
        if (dir != Vector3.zero) rotateTo = Quaternion.LookRotation(dir, Vector3.up);
    }

    public void DisableRootMotion()
    {
        anim.applyRootMotion = false;
    }

    public void Unstun()
    {
        _stunned = false;
        // Unstun returns to walk only from the stun state.
        if (state == State.stun) state = State.walk;
    }

    public virtual IEnumerator JumpRoutine()
    {
        // The jump sequence: wind up at timeScale 0.2, apply the up and forward forces and switch
        // off the agent, then wait until falling and restore timeScale. After that it drops root
        // motion, pushes forward again and waits for landing. Finally it turns pathfinding back on
        // and unstuns.
        float time = 0.2f;
        timeScale = 0.2f;
        yield return new WaitForSeconds(time);
        rb.AddForce(Vector3.up * jumpForce*6);
        rb.AddForce(transform.forward * jumpForceForward*2);
        pathfinding = false;
        yield return new WaitUntil(() => rb.velocity.y < 0);
        timeScale = 1f;
        DisableRootMotion();
        yield return new WaitForSeconds(time);
        rb.AddForce(transform.forward * jumpForceForward);
        yield return new WaitUntil(() => rb.velocity.y < 0.1f);
        yield return new WaitForSeconds(time);
        pathfinding = true;
        Unstun();
    }
}
