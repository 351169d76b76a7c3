/*
 * Exposes one method that switches on the assigned physical collider.
 */
using UnityEngine;

public class CrystalSummonHelper : MonoBehaviour
{
    public Collider physicalCollider;
    public void EnableCollider()
    {
        physicalCollider.enabled = true;
    }
}
