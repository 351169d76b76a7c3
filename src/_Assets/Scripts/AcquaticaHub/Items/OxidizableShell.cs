/*
 * Tracks oxidation from 0 to 1; full progress means oxidized.
 */
using UnityEngine;

public class OxidizableShell : MonoBehaviour
{
    [Range(0, 1)] public float oxidizedProgress;
    public bool oxidized { get { return oxidizedProgress >= 1; } }
}
