using UnityEngine;

//The colliders that let the player's spear land on the level around the player
public class NavMeshSpearableCollider : MonoBehaviour
{
    public static NavMeshSpearableCollider main;
    public Collider[] colliders;

    public void Awake()
    {
        main = this;
    }

    public static bool TryGetMainPlayerNavCollider(out NavMeshSpearableCollider navCollider)
    {
        navCollider = main;
        return navCollider != null;
    }

    public void SetCollidersActive(bool active)
    {
        foreach (Collider c in colliders)
            c.enabled = active;
    }
}
