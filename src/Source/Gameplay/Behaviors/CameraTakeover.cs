/*
 * Bare holders: a follow transform, a Cinemachine blend, and an empty Entity-bound generic.
 */
using UnityEngine;

public class CameraTakeover : MonoBehaviour
{
    public Transform follow;
}

public class CinemachineBlendOverride : MonoBehaviour
{
    public Cinemachine.CinemachineBlendDefinition blend;
}

public class FocusTargetDetector<T> where T : Entity
{
}
