/*
 * Computes nodeCount points spaced evenly on a horizontal circle of the given radius around this
 * object, at the object's height. When the object is selected, the points are drawn as wire
 * spheres. Both the button and the gizmo pass recompute spots from the current transform.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public class GenerateTransformCircles : MonoBehaviour
{
    public int nodeCount;
    public float radius;

    public List<Vector3> spots;

    [Button("Generate", EButtonEnableMode.Always)]
    public void Generate()
    {
        CalculateSpots();
    }

    public void CalculateSpots()
    {
        spots = new List<Vector3>();
        // Example: nodeCount 4 gives 90-degree steps, so the X and Z offsets are (r,0), (0,r),
        // (-r,0) and (0,-r).
        float increment = 360f / nodeCount;
        float angle = 0;

        int checks = 0;

        while (checks < nodeCount)
        {
            Vector3 pos = new Vector3(
                transform.position.x + LengthDirection.X(radius, angle),
                transform.position.y,
                transform.position.z + LengthDirection.Z(radius, angle)
            );

            spots.Add(pos);

            angle += increment;

            checks++;

            // The loop stops at 100 points; a larger nodeCount yields only the first 100, which
            // cover only part of the circle.
            if (checks >= 100)
            {
                Debug.LogWarning("Ran out of checks when trying to populate a circle.");
                break;
            }
        }
    }

    /// <summary>
    /// Recomputes on every gizmo draw, so the drawn points follow the object in the editor.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        CalculateSpots();
        foreach (Vector3 v in spots)
        {
            Gizmos.DrawWireSphere(v, 2);
        }
    }
}
