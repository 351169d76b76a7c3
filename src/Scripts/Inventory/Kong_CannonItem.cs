using UnityEngine;

// A held cannon: its throw is set on the hex grid and turned into a world velocity by its holder.
public class Kong_CannonItem : MonoBehaviour
{
    public Vector3 originalHexThrowVelocity;
    public Vector3 itemThrowVelocity;
}
