/*
 * Lines up the direct children along dir, dist apart, whenever dist changes in the inspector.
 */
using NaughtyAttributes;
using UnityEngine;

public class NPCGridTool : MonoBehaviour
{
    public enum Axis
    {
        X,
        Y,
        Z
    }

    public Axis axis;

    [OnValueChanged(nameof(SetGrid))] public float dist;

    public Vector3 dir;

    public void SetGrid()
    {
        var index = 0;
        foreach (Transform child in transform) {
            // Each child sits at its index times dist along dir: dist 2 with dir (1, 0, 0) puts
            // the children at x 0, 2 and 4.
            Vector3 newLoc = index * dist * dir;
            child.localPosition = newLoc;
            index++;
        }
    }
}
