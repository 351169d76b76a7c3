using UnityEngine;

/// <summary>
/// Tracks the enemies of the current combat phase while it is active.
/// </summary>
public class PhaseManager : MonoBehaviour
{
    public static PhaseManager current;

    public bool isActive { get { return isActiveAndEnabled; } }

    public void Awake()
    {
        current = this;
    }
}
