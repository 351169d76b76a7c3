/*
 * An inspector button grounds every active KelpTree under this object, itself included.
 */
using NaughtyAttributes;
using UnityEngine;

public partial class KelpTree : MonoBehaviour
{
    public LayerMask layers;

    [Button()]
    public void GroundAllKelp()
    {
        foreach (KelpTree k in GetComponentsInChildren<KelpTree>())
        {
            k.Ground();
        }
    }

    public void Ground()
    {
        RaycastHit hit;
        // Casts from 10 units above down to 10 units below; hits on flat, upward-facing surfaces
        // are ignored.
        if (Physics.Raycast(transform.position + Vector3.up * 10, Vector3.down, out hit, 20, layers) && hit.normal != Vector3.up)
        {
            transform.position = hit.point;
            Awake();
        }
    }
}
