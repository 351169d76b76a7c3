using NaughtyAttributes;
using UnityEngine;
/// <summary>
/// Keeps this object on the tracked transform every physics step until Explode hands it to the
/// physics engine.
/// </summary>
public class RagdollCollider : MonoBehaviour
{
    // Always track this transform
    [SerializeField]
    [ReadOnly]
    public Transform trackingTransform;

    // This object needs to follow a tracked object's position
    public Rigidbody rb;

    public bool initOnAwake;

    public void Awake()
    {
        if (initOnAwake)
        {
            // Tracks the parent; no parent argument is passed, so the hierarchy stays as it is.
            Init(transform.parent);
        }
    }

    public void Explode(Vector3 knockback)
    {
        // A kinematic body ignores AddForce, so this must be cleared before the impulse.
        rb.isKinematic = false;
        rb.AddForce(knockback, ForceMode.Impulse);
    }

    public void Init(Transform transformToTrack, Transform parent = null)
    {
        trackingTransform = transformToTrack;
        // Snaps at once so the first physics step does not start from the old position.
        transform.position = trackingTransform.position;
        if (parent)
        {
            transform.parent = parent;
        }
    }

    // Do NOT use lerp with the follow object!
    // Lerp introduces micro-jittering in movement, 
    // which does not look like smooth tracking at all to the naked eye
    public void FixedUpdate()
    {
        transform.position = trackingTransform.position;
        transform.rotation = trackingTransform.rotation;
    }
}
