/*
 * Registers each listed collider in a static dictionary in Awake and removes it in OnDestroy, so
 * GetBehavior finds the stairs that own a collider, or returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class StairsBehavior : MonoBehaviour
{
    public static Dictionary<Collider, StairsBehavior> behaviors = new Dictionary<Collider, StairsBehavior>();
    public Collider[] colliders;

    public void Awake()
    {
        foreach (Collider col in colliders)
        {
            // Add throws when a collider is already registered.
            behaviors.Add(col, this);
        }
    }

    public void OnDestroy()
    {
        foreach (Collider col in colliders)
        {
            behaviors.Remove(col);
        }
    }

    public static StairsBehavior GetBehavior(Collider c)
    {
        if (behaviors.ContainsKey(c))
            return behaviors[c];
        return null;
    }
}
