/*
 * Holds settings and buffers for tracking a transform's motion as points and vectors, with gizmo
 * display options; the class declares no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class MotionTrack : MonoBehaviour
{
	public Transform trackedTransform;

	public bool showTrackPoints;

	public bool showTrackVectors;

	public float trackVectorDistMult;

	public Color gizmoColor;

	public bool isTracking;

	public float trackPointSize;

	public float trackingDistance;

	public int maxTrackPoints;

	public Vector3 currentPos;

	public Vector3 lastPos;

	public List<Vector3> trackPoints;

	public List<Vector3> trackVectors;
}
