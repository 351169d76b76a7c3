using UnityEngine;

// Gives its renderer the material of the ground it is cast onto (e.g. the cuttlefish's ink cloud takes the floor's look)
public class Cloner : MonoBehaviour
{
    public Vector3 direction = Vector3.down;
    public bool raycast, onlyRetextureFloors;

    public void Start()
    {
        if (!raycast || !Physics.Raycast(transform.position - direction.normalized, direction, out RaycastHit hit, 100, GameManager.GetTerrainDetectionLayermask())) return;
        if (onlyRetextureFloors && Vector3.Dot(hit.normal, Vector3.up) < 0.5f) return;
        Renderer from = hit.collider.GetComponent<Renderer>(), to = GetComponentInChildren<Renderer>();
        if (from != null && to != null) to.sharedMaterial = from.sharedMaterial;
    }
}
