/*
 * Switches the MeshRenderer's shared material between an on and an off material. Each button runs
 * across every WindowFogManager in the scene, and each one uses its own pair of materials.
 */
using NaughtyAttributes;
using UnityEngine;

public class WindowFogManager : MonoBehaviour
{
    public Material onOpaqueMaterial;
    public Material offOpaqueMaterial;

    [Button("Enable all WindowFogManagers")]
    public void EnableAll()
    {
        foreach (WindowFogManager renderer in FindObjectsOfType<WindowFogManager>())
        {
            renderer.EnableThis();
        }
    }

    [Button("Randomize All Fog Materials")]
    public void RandomizeAll()
    {
        foreach (WindowFogManager renderer in FindObjectsOfType<WindowFogManager>())
        {
            // The value is drawn from -1 to 1. Negative values switch fog off and zero or above
            // switch it on, so roughly half of the managers end up on.
            float random = Random.Range(-1f, 1f);
            if (random < 0)
            {
                renderer.DisableThis();
            }
            else
            {
                renderer.EnableThis();
            }
        }
    }

    public void EnableThis()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        // Assigning sharedMaterial swaps the asset itself and creates no per-renderer material
        // instance.
        mr.sharedMaterial = onOpaqueMaterial;
    }

    [Button("Disable all WindowFogManagers")]
    public void DisableAll()
    {
        foreach (WindowFogManager renderer in FindObjectsOfType<WindowFogManager>())
        {
            renderer.DisableThis();
        }
    }

    public void DisableThis()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        mr.sharedMaterial = offOpaqueMaterial;
    }
}
