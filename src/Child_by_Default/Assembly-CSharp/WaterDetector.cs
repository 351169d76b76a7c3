/*
 * Trigger enter adds a collider's ILiquidCollider once, guarded against duplicates, and trigger
 * exit removes it; HasCurrentInputs is true while at least one liquid stays listed.
 */
using System.Collections.Generic;
using UnityEngine;

// The liquids the object is inside now
public class WaterDetector : MonoBehaviour
{
    public readonly List<ILiquidCollider> currents = new List<ILiquidCollider>();

    public void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out ILiquidCollider liquid) && !currents.Contains(liquid)) currents.Add(liquid);
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.TryGetComponent(out ILiquidCollider liquid)) currents.Remove(liquid);
    }

    public bool HasCurrentInputs()
    {
        return currents.Count > 0;
    }
}
