/*
 * Applies a launch force along forward on the first physics step that finds ground within 10 units
 * below, then frees all rigidbody constraints. A snail with zero horizontal speed is nudged along
 * the part of the ground normal perpendicular to forward.
 */
using UnityEngine;

public class RaceSnail : MonoBehaviour
{
    public Rigidbody rb;
    public Animator anim;
    public float additionalRollForce;
    public float startingForce;
    public RaycastHit hitInfo;
    public Vector3 groundDir;

    public void FixedUpdate()
    {
        RaycastHit hitF;
        if (Physics.Raycast(transform.position, Vector3.down, out hitF, 10f))
        {
            Debug.DrawRay(transform.position, Vector3.down, Color.red, 3f);
            hitInfo = hitF;
            groundDir = Vector3.ProjectOnPlane(hitInfo.normal, transform.forward);
            // An angle of zero makes this the identity rotation, so the launch goes straight along
            // transform.forward.
            Quaternion rot = Quaternion.AngleAxis(0, groundDir);
            rb.AddForce(rot * transform.forward * (100f * startingForce));
            // Zeroing after the first grounded step means later steps add no launch force.
            startingForce = 0;
            rb.constraints = RigidbodyConstraints.None;
        }
        if (Mathf.Abs(rb.velocity.x) == 0 && Mathf.Abs(rb.velocity.z) == 0)
        {
            rb.AddForce(groundDir * additionalRollForce);
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 1f);
    }
}
