using UnityEngine;

// A piece of a WackableDecoy that bursts off when it dies
public class WackablePiece : MonoBehaviour
{
    public float force = 8, lifetime = 2;

    public void Splode()
    {
        transform.SetParent(null, true);
        if (!TryGetComponent(out Rigidbody rb)) rb = gameObject.AddComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.AddForce((Random.onUnitSphere + Vector3.up) * force, ForceMode.VelocityChange);
        Destroy(gameObject, lifetime);
    }
}
