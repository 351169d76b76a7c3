/*
 * Pulls a gravity-free rigidbody toward attachedTransform like a ball on a chain. Each physics
 * step blends the velocity toward the offset to the anchor, at rate ballSpeed × deltaTime. It then
 * snaps the ball back onto a sphere of radius chainLength if it has strayed farther.
 */
using NaughtyAttributes;
using UnityEngine;

public class DraggableBall : MonoBehaviour
{
    public Transform attachedTransform;
    public float chainLength = 2f;
    public float ballSpeed = 2f;
    
    [ReadOnly]
    public float currentVelocity;

    public Rigidbody rb;

    public void Awake()
    {
        rb = GetComponent<Rigidbody>();
        rb.useGravity = false;
    }

    public void FixedUpdate()
    {
        // With ballSpeed 2 and a 0.02 s step, the velocity moves 4% of the way toward its target.
        Vector3 hmm = Vector3.Lerp(rb.velocity, VectorToPosition(attachedTransform.position), ballSpeed * Time.deltaTime);
        currentVelocity = hmm.magnitude;
        
        rb.velocity = hmm;
        
        float distance = Vector3.Distance(attachedTransform.position, transform.position);
        if (distance > chainLength)
        {
            Vector3 direction = (transform.position - attachedTransform.position).normalized;
            transform.position = attachedTransform.position + direction * chainLength;
        }
    }

    public Vector3 VectorToPosition(Vector3 pos)
    {
        Vector3 dir = pos - transform.position;
        float mag = dir.magnitude;

        // This equals the raw offset, so a ball 3 units away aims for 3 units per second.
        return dir.normalized * mag;
    }
}
