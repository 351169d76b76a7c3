/*
 * Pulls its Rigidbody toward the magnet's force target, or the magnet itself, with constant
 * maxForce regardless of distance.
 */
using UnityEngine;

public class Magnetic : MonoBehaviour
{
    public ElectroMagnet magnet;
    public Rigidbody body;

    public void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    //Pulled toward the magnet that holds it
    public void FixedUpdate()
    {
        // Stays inert until a magnet is assigned.
        if (magnet == null || body == null) return;
        Vector3 target = magnet.magnetForceTarget ? magnet.magnetForceTarget.position : magnet.transform.position;
        body.AddForce((target - transform.position).normalized * magnet.maxForce);
    }
}
