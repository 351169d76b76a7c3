/*
 * Drives a crab enemy each physics step in one of two modes chosen by currentlySpearable. While
 * spearable, it repositions along its laser's aim, turns its beam pivot, eyes and arm toward where
 * the player is heading, and sizes both beams from a navmesh raycast. Otherwise it moves the
 * NavMeshAgent by hand: it pushes off a surface it clings to, holds against sticky shells, or
 * turns and looks for something to latch onto when nearly stopped. The field lastContactDirection
 * links these steps, since DoAttachment sets it, UpdateVelocity decays it and later frames read
 * it.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;

public class SilenceBrandCrab : Crab
{
    public Transform beamL;

    public Transform beamR;

    public Transform beamAimTransform;

    public Transform beamAimForwardTransform;

    /// <summary>
    /// Largest yaw in degrees the beam pivot may turn from its reference forward; zero turns the
    /// limit off.
    /// </summary>
    public float beamAimMaxAngle;

    public Transform armAimTransform;

    public Transform laserRaycastTransform;

    public Transform leftEye;

    public Transform rightEye;

    public LineRenderer leftLaserLineRenderer;

    public LineRenderer rightLaserLineRenderer;

    /// <summary>
    /// Length of the ray used to probe for walls in front of the left beam.
    /// </summary>
    public float maxLaserDistance = 40f;
    
    public TwoBoneIKConstraint armConstraint;

    public MultiAimConstraint torsoConstraint;

    public float maxDistanceDelta;

    public float beamDistanceMultiplier;

    public Transform spearableTransform;

    public GameObject explosion;

    public CapsuleCollider beamHitbox;

    public Vector3 imperfectTargetPosition;

    public Vector3 moveTowardPlayerVelocity;

    public float targetFollowPlayerMagnitude;

    public float homingRotationSpeed;

    public RaycastHit hitInfo;

    public float raycastOffset;

    public Vector3 lerpedRaycastDir;

    public PickupDisguise attachedDisguise;

    /// <summary>
    /// Push away from the surface the crab clings to; above a magnitude of 0.01 the crab moves in
    /// attached mode.
    /// </summary>
    public Vector3 lastContactDirection;

    /// <summary>
    /// Fraction per second by which UpdateVelocity pulls lastContactDirection toward zero.
    /// </summary>
    public float contactDamping = 2f;

    /// <summary>
    /// Shells holding the crab; only the most recently added entry sets the push direction.
    /// </summary>
    public List<StickyShell> stickyShellList = new List<StickyShell>();

    public bool attachmentExcluded;

    /// <summary>
    /// HitValid rejects every hit while this is false.
    /// </summary>
    public bool vulnerable = true;
    
    public override void Start()
    {
        base.Start();
    }

    public void StartLaser()
    {
        leftLaserLineRenderer.enabled = true;
        rightLaserLineRenderer.enabled = true;
    }

    public override void PhysicsUpdate()
    {
        if (currentlySpearable)
        {
            Vector3 velocity = Player.instance.velocity;
            Ray ray = new Ray(laserRaycastTransform.position, laserRaycastTransform.forward);
            Vector3 point = ray.GetPoint(4f);
            NavMeshHit hit;
            // Probes from the player to a point 4 units along the laser's forward.
            bool wallHit = NavMesh.Raycast(Player.instance.transform.position, point, out hit, -1);
            // Moves there when the player's straight path to that point is blocked, or when the
            // point has an open navmesh line to the formation position.
            if (wallHit || !NavMesh.Raycast(point, NavmeshFormation.instance.transform.position, out hit, -1))
            {
                Paths.MovePosition(agent, point, 12f);
                animator.SetFloat(AnimParam.WalkingT, 0);
            }
            
            // Leads the target by 0.2 seconds of player velocity and flattens it to the pivot's
            // height, so the aim only yaws.
            Vector3 to = Player.instance.transform.position + velocity * 0.2f;
            to = new Vector3(to.x, beamAimTransform.position.y, to.z);
            Vector3 from = new Vector3(beamAimForwardTransform.forward.x, 0, beamAimForwardTransform.forward.z);
            to -= beamAimTransform.position;
            float aimAngle = Vector3.SignedAngle(from, to, Vector3.up);
            // Example: with a limit of 45 and a signed angle of -70, the angle becomes -45 and the
            // direction is rebuilt from the flat reference forward.
            if (beamAimMaxAngle != 0f && Mathf.Abs(aimAngle) > beamAimMaxAngle)
            {
                aimAngle = beamAimMaxAngle * Mathf.Sign(aimAngle);
                to = Quaternion.AngleAxis(aimAngle, Vector3.up) * from;
            }

            Quaternion targetRotation = Quaternion.LookRotation(to);
            // Turns at most 100 degrees per second, so the beam sweeps rather than snapping.
            beamAimTransform.rotation = Quaternion.RotateTowards(beamAimTransform.rotation, targetRotation, 100f * Time.deltaTime);
            leftEye.rotation = beamAimTransform.rotation;
            rightEye.rotation = beamAimTransform.rotation;
            // The arm tracks the beam pivot's position, not the player, and turns at up to 180
            // degrees per second.
            Quaternion armRotation = Quaternion.LookRotation(beamAimTransform.position - armAimTransform.position);
            armAimTransform.rotation = Quaternion.RotateTowards(armAimTransform.rotation, armRotation, 180f * Time.deltaTime);
            
            ray = new Ray(beamL.position, beamL.forward);
            point = ray.GetPoint(maxLaserDistance);
            wallHit = NavMesh.Raycast(beamL.position, point, out hit, -1);
            
            // The same test as above, now applied to the left beam over maxLaserDistance.
            if (wallHit || !NavMesh.Raycast(point, NavmeshFormation.instance.transform.position, out hit, -1))
            {
                Ray beamRay = new Ray(beamL.position, beamL.forward);
                wallHit = NavMesh.Raycast(beamL.position, beamRay.GetPoint(maxLaserDistance), out hit, -1);
                // Both beams take their length from the left beam's probe, so they always stay the
                // same length.
                float magnitude = (hit.position - beamL.position).magnitude;
                beamL.localScale = new Vector3(1f, 1f, magnitude);
                beamL.GetComponentInChildren<Beam>().targetDistance = magnitude;
                beamR.localScale = new Vector3(1f, 1f, magnitude);
                beamR.GetComponentInChildren<Beam>().targetDistance = magnitude;
                beamL.localPosition = Vector3.zero;
                beamR.localPosition = Vector3.zero;
                
            } 
            else
            {
                // Without a blocking wall the beams take a fixed length of 50.
                beamL.localScale = new Vector3(1f, 1f, 50f);
                beamR.localScale = new Vector3(1f, 1f, 50f);
                beamR.GetComponentInChildren<Beam>().targetDistance = 50f;
                beamL.GetComponentInChildren<Beam>().targetDistance = 50f;
            }
            Paths.RotateTowards(base.transform, Player.instance.transform.position - transform.position, 1f, Vector3.up);
        }
        else
        {
            Vector3 velocity = agent.velocity;
            Vector3 position = base.transform.position;
            RaycastHit hit;
            // While a disguise is attached, a ceiling within 1.5 units moves the probe origin 0.75
            // units off that surface.
            if (attachedDisguise && Physics.Raycast(transform.position, transform.up, out hit, 1.5f,
                    GameManager.instance.lmask_Default))
            {
                position = hit.point + hit.normal * 0.75f;
            }
            Vector3 moveVelocity = base.transform.forward * agent.speed;
            if (lastContactDirection.magnitude > 0.01f)
            {
                // The sign of this dot product depends on which side of the crab the steering
                // target lies, giving a sideways drift along the current velocity.
                Vector3 sideDrift = Vector3.Dot(Vector3.Cross(agent.steeringTarget - base.transform.position, base.transform.right), new Vector3(0f, 1f, 0f)) * velocity.normalized;
                animator.SetBool(AnimParam.ATTACHED, true);
                lastContactDirection = UpdateVelocity(lastContactDirection);
                Vector3 attachedPosition = base.transform.position + velocity * Time.deltaTime + lastContactDirection * 1.5f * Time.deltaTime + sideDrift * Time.deltaTime;
                // If the move completes, velocity is set from the actual step and the method
                // returns early, skipping FaceAnimation.
                if (Paths.MovePosition(agent, attachedPosition) == MoveResult.Complete)
                {
                    agent.velocity = (attachedPosition - base.transform.position) / Time.deltaTime;
                    return;
                }
            }
            // Being excluded from attachment with no shells left freezes the crab facing the
            // player.
            if (stickyShellList.Count > 0 || attachmentExcluded)
            {
                FacePlayer();
                animator.SetBool(AnimParam.ATTACHED, true);
                if (stickyShellList.Count > 0)
                {
                    StickyShell stickyShell = stickyShellList.PeekTail();
                    if (stickyShell != null)
                        lastContactDirection = stickyShell.normal * 5f;
                }
                else
                {
                    return;
                }
                // Holds the crab against the latest shell by pushing along its normal scaled by 5.
                Vector3 stickyPosition = transform.position + velocity * Time.deltaTime + lastContactDirection * 1.5f * Time.deltaTime;
                if (Paths.MovePosition(agent, stickyPosition) == MoveResult.Complete)
                {
                    agent.velocity = (stickyPosition - transform.position) / Time.deltaTime;
                }
            }
            else if (agent.velocity.magnitude < 0.5f)
            {
                Vector3 moveDirection = velocity.normalized;
                Vector3 digResult;
                if (Paths.RotateTowards(base.transform, moveDirection, 6f, Vector3.up, 0f, out digResult))
                {
                    // Layer mask 1 is the Default layer only; a hit within 2.5 units attaches the
                    // crab with a push of five times the surface normal.
                    if (Physics.Raycast(position, digResult.normalized, out hit, 2.5f, 1))
                    {
                        attachedDisguise = hit.transform.GetComponent<PickupDisguise>();
                        DoAttachment(hit.normal * 5f);
                    }
                    else
                    {
                        moveVelocity = agent.desiredVelocity;
                        Paths.MovePosition(agent, base.transform.position + digResult * Time.deltaTime * 5f);
                    }
                }
                else
                {
                    moveVelocity = agent.desiredVelocity;
                    // When the agent's desired direction differs from the travel direction by more
                    // than about 60 degrees, the current direction wins.
                    if (Vector3.Dot(moveVelocity.normalized, moveDirection) < 0.5f)
                    {
                        moveVelocity = moveDirection * 3f;
                    }
                    Paths.MovePosition(agent, base.transform.position + moveDirection * Time.deltaTime * 3f);
                }
                animator.SetBool(AnimParam.ATTACHED, false);
                // Leaving the stuck branch always makes the crab hittable again.
                SetVulnerability(true);
            }
            else if (agent.pathStatus == NavMeshPathStatus.PathComplete)
            {
                // Normal walking on a complete path, with the velocity smoothed over about 0.1
                // seconds.
                Paths.RotateTowards(base.transform, agent.desiredVelocity.normalized, 6f, Vector3.up);
                agent.velocity = Vector3.SmoothDamp(agent.velocity, moveVelocity, ref moveVelocity, 0.1f);
                Paths.MovePosition(agent, transform.position + agent.velocity * Time.deltaTime);
                animator.SetBool(AnimParam.ATTACHED, false);
            }
            // Drives the walk blend from the final agent velocity.
            FaceAnimation(agent.velocity);
        }
    }

    // The push off the surface the crab clings to fades out
    public Vector3 UpdateVelocity(Vector3 contactDirection)
    {
        // Example: with contactDamping 2 and a 0.02 second step, t is 0.04, so a push of magnitude
        // 5 shrinks to 4.8.
        return Vector3.Lerp(contactDirection, Vector3.zero, contactDamping * Time.deltaTime);
    }

    /// <summary>
    /// Starts attached mode; the next PhysicsUpdate sees the non-zero push and moves the crab off
    /// the surface.
    /// </summary>
    public void DoAttachment(Vector3 contactDirection)
    {
        lastContactDirection = contactDirection;
        animator.SetBool(AnimParam.ATTACHED, true);
    }

    public void FacePlayer()
    {
        FaceAngle(Quaternion.FromToRotation(Vector3.forward, Player.instance.transform.position - transform.position));
    }

    public void FaceAnimation(Vector3 velocity)
    {
        // Reports speed as a fraction of the agent's top speed; the 0.01 floor prevents dividing
        // by zero when speed is zero.
        animator.SetFloat(AnimParam.WalkingT, velocity.magnitude / Mathf.Max(agent.speed, 0.01f));
    }

    public void SetVulnerability(bool value)
    {
        vulnerable = value;
    }

    public override bool HitValid(HitEvent e)
    {
        // Both this crab's flag and the base rule must accept the hit.
        return vulnerable && base.HitValid(e);
    }

    public void LateUpdate()
    {
    }

    public void Explode()
    {
        // Detaching it means the explosion stays where it is instead of following or being removed
        // with the crab's hierarchy.
        explosion.transform.parent = null;
        explosion.SetActive(true);
    }

    public void PointAtPlayer()
    {
        Vector3 to = Player.instance.transform.position - beamAimTransform.position;
        to = new Vector3(to.x, 0f, to.z);
        Vector3 from = new Vector3(beamAimTransform.forward.x, 0f, beamAimTransform.forward.z);
        // The angle is measured from the pivot's current flat forward, then applied on top of the
        // reference transform's rotation, and limited like the aim in PhysicsUpdate.
        float angle = Vector3.SignedAngle(from, to, Vector3.up);
        if (beamAimMaxAngle != 0f && Mathf.Abs(angle) > beamAimMaxAngle)
            angle = beamAimMaxAngle * Mathf.Sign(angle);
        Quaternion targetRotation = Quaternion.AngleAxis(angle, Vector3.up) * beamAimForwardTransform.rotation;
        beamAimTransform.rotation = Quaternion.RotateTowards(beamAimTransform.rotation, targetRotation, 100f * Time.deltaTime);
    }

    public virtual bool FacingWall(Vector3 dir, float distance)
    {
        // Casts from a point 0.2 units up and from two points offset 0.25 units to either side
        // along world X, against layers 0 and 13.
        Vector3 start = transform.position + new Vector3(0f, 0.2f, 0f);
        Vector3 start2 = start + new Vector3(0.25f, 0.1f, 0f);
        Vector3 start3 = start + new Vector3(-0.25f, 0.1f, 0f);
        bool raycastAll = Physics.Raycast(start, dir, distance, (1 << 13) | 1) || Physics.Raycast(start2, dir, distance, (1 << 13) | 1) || Physics.Raycast(start3, dir, distance, (1 << 13) | 1);
        if (!raycastAll)
        {
            NavMeshHit hit;
            // If no physics ray hits, the agent checks for a navmesh edge between its position and
            // a point 4 units along dir, whatever distance is given.
            return agent.Raycast(base.transform.position + dir * 4f, out hit);
        }
        return raycastAll;
    }
}
