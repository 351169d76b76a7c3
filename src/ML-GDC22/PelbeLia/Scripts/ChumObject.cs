/*
 * Holds one ChumReason per object: combat, fishing or eating.
 */
using UnityEngine;

public class ChumObject : MonoBehaviour
{
    public enum ChumReason
    {
        Combat,
        Fishing,
        Eating
    }

    public ChumReason reason;
}
