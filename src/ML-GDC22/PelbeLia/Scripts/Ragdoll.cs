using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    public RagdollBodyInterface[] bodyInterfaces;
}
