/*
 * Records each body part's local pose on wake, so that RestoreDefault can snap the ragdoll back to
 * that pose.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    public RagdollBodyInterface[] bodyInterfaces;
    Vector3[] defaultPositions;
    Quaternion[] defaultRotations;

    /// <summary>
    /// These arrays are sized and indexed in step with bodyInterfaces, so that array must not
    /// change length after wake.
    /// </summary>
    public void Awake()
    {
        defaultPositions = new Vector3[bodyInterfaces.Length];
        defaultRotations = new Quaternion[bodyInterfaces.Length];
        for (int i = 0; i < bodyInterfaces.Length; i++)
        {
            defaultPositions[i] = bodyInterfaces[i].transform.localPosition;
            defaultRotations[i] = bodyInterfaces[i].transform.localRotation;
        }
    }

    // Puts every body part back in the pose it started in, at rest
    public void RestoreDefault()
    {
        for (int i = 0; i < bodyInterfaces.Length; i++)
        {
            bodyInterfaces[i].transform.localPosition = defaultPositions[i];
            bodyInterfaces[i].transform.localRotation = defaultRotations[i];
            // A part without a rigidbody only gets its pose reset.
            if (bodyInterfaces[i].body)
                bodyInterfaces[i].body.velocity = bodyInterfaces[i].body.angularVelocity = Vector3.zero;
        }
    }
}
