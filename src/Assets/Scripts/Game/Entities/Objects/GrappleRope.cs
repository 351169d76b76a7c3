/*
 * Once listening, draws a two-point line from this object to its end point every late frame. A
 * helper lists a GameObject's child components of a type.
 */
using System.Collections.Generic;
using UnityEngine;

// The line from a grapple point to the transform the player latches to
public class GrappleRope : MonoBehaviour
{
    public LineRenderer line;
    public Transform endPoint;
    public GameObject fb;
    bool listening;

    public void ListenToEndPoint()
    {
        // Listens only if an end point is set when this is called.
        listening = endPoint != null;
    }

    public void LateUpdate()
    {
        if (!listening || line == null) return;
        line.positionCount = 2;
        line.SetPosition(0, transform.position);
        line.SetPosition(1, endPoint.position);
    }
}

public static class GameObjectComponentListExtensions
{
    public static bool ListComponentsMatchingType<T>(this GameObject go, out List<T> list)
    {
        list = new List<T>(go != null ? go.GetComponentsInChildren<T>() : new T[0]);
        return list.Count > 0;
    }
}
