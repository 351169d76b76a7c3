using System.Collections.Generic;
using UnityEngine;

public class CameraTakeover : MonoBehaviour
{
    public Transform follow;
    public Transform lookAt;
}

public class CinemachineBlendOverride : MonoBehaviour
{
    public Cinemachine.CinemachineBlendDefinition blend;
}

public class FocusTargetDetector<T> where T : Entity
{
    public readonly List<T> candidates = new List<T>();
}
