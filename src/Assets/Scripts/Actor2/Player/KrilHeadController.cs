using UnityEngine;

// Moves Kril's head and sets its state from outside (cutscenes, trigger zones).
public class KrilHeadController : MonoBehaviour
{
    public void TryForcePosition(Vector3 position, Quaternion rotation)
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.velocity = Vector3.zero;
            rb.position = position;
            rb.rotation = rotation;
        }
        transform.SetPositionAndRotation(position, rotation);
    }

    public void SetKrilStateRespawn()
    {
        GetComponent<KrilHead>().krilState = KrilHead.KRIL_STATE.RESPAWN;
    }
}
