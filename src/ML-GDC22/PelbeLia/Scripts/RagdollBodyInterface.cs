using UnityEngine;

public class RagdollBodyInterface : MonoBehaviour
{
    public Rigidbody body;
    public float reactionForce = 5f;

    // Pushes this body part away from the hitter, parts further down the chain less
    public void PlayReaction(int direction, int index)
    {
        if (body)
            body.AddForce(Vector3.forward * direction * reactionForce / (index + 1), ForceMode.VelocityChange);
    }
}
