/*
 * References a spline computer and a maximum segment length limited to 1–500 in the inspector.
 */
using UnityEngine;
using Dreamteck.Splines;
using Dreamteck.Splines.Primitives;
using NaughtyAttributes;

public class SplineSegmentManager : MonoBehaviour
{
    public SplineComputer splineComputer;

    [Range(1, 500)]
    public float maxSegmentLength;
}
