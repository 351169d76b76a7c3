using UnityEngine;

// Sets the object down on the ground below it.
public class EnvironmentAnchoring : MonoBehaviour
{
    public float maxDistance = 5f;
    public LayerMask groundMask = ~0;

    public void RaycastToGround()
    {
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out RaycastHit hit, maxDistance + 1f, groundMask, QueryTriggerInteraction.Ignore))
            transform.position = hit.point;
    }
}
