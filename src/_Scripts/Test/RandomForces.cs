/*
 * Pushes a rigidbody every frame from a coroutine started on enable.
 */
using System.Collections;
using UnityEngine;

public class RandomForces : MonoBehaviour
{
    public Rigidbody rb;
    public float randomForce;
    public float positionRange;
    public bool useGravity;
    public float gravity;

    public void OnEnable()
    {
        StartCoroutine(nameof(RandomForceRoutine));
    }

    public IEnumerator RandomForceRoutine()
    {
        while (true)
        {
            // The force always points along -z and is scaled by frame time. It is applied at a
            // fixed offset (r, -r, r) from the object, so positionRange 1 gives one unit along x,
            // down and along z, which also adds torque.
            rb.AddForceAtPosition(new Vector3(0, 0, -1f) * randomForce * Time.deltaTime, transform.position + new Vector3(positionRange, -positionRange, positionRange));
            
            yield return null;
        }
    }

    public IEnumerator GravityRoutine()
    {
        while (true)
        {
            // Acceleration mode ignores the body's mass, so every body falls at the same rate set
            // by gravity.
            rb.AddForce(new Vector3(0f, -gravity, 0), ForceMode.Acceleration);
            yield return null;
        }
    }
}
