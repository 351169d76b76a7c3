/*
 * ReserveIndividualPoints sizes the buffer once; PopulateLine then copies transform positions into
 * it and hands it to the line.
 */
using UnityEngine;

// Draws the LineRenderer beside it through a list of points
[RequireComponent(typeof(LineRenderer))]
public class VisualLine : MonoBehaviour
{
    Vector3[] points = new Vector3[0];

    public void ReserveIndividualPoints(int count)
    {
        if (points.Length != count) points = new Vector3[count];
    }

    public void PopulateLine(Transform[] pointTFs)
    {
        // Copies only as many positions as both arrays hold; slots past the last transform keep
        // their previous positions.
        for (int i = 0; i < points.Length && i < pointTFs.Length; i++) points[i] = pointTFs[i].position;
        LineRenderer line = GetComponent<LineRenderer>();
        line.positionCount = points.Length;
        line.SetPositions(points);
    }
}
