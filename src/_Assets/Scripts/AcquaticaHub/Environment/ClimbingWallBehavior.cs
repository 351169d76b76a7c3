/*
 * Keeps a static lookup from each enabled wall object to its behavior. A wall can be grappled when
 * its reference point's forward axis is within maxAngle of world up, for example 20 degrees
 * against the default 30.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClimbingWallBehavior : MonoBehaviour
{
    public float maxAngle = 30;
    public Transform angleReferencePoint;

    public static Dictionary<GameObject, ClimbingWallBehavior> behaviors = new();

    public void OnEnable()
    {
        behaviors[gameObject] = this;
    }

    public void OnDisable()
    {
        behaviors.Remove(gameObject);
    }

    public static ClimbingWallBehavior GetBehavior(GameObject g)
    {
        return behaviors.TryGetValue(g, out ClimbingWallBehavior value) ? value : null;
    }

    public bool canBeGrappled => Vector3.Angle(angleReferencePoint.forward, Vector3.up) <= maxAngle;
}
