/*
 * While the GroundDetector reports airborne, each physics step pushes the character's body along
 * pushForce in its local frame.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[RequireComponent(typeof(GroundDetector))]
public class TerrainPushBox : MonoBehaviour {
    public GroundDetector groundDetector;
    public Character character;
    public Vector3 pushForce;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        groundDetector = GetComponent<GroundDetector>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FixedUpdate()
    {
        if (!groundDetector.grounded && character != null)
        {
            // The push grows with speed: at 10 units/s and a 0.02 fixed step, the force is
            // pushForce times 0.2.
            character.body.AddRelativeForce(pushForce * character.body.velocity.magnitude * Time.fixedDeltaTime);
        }
    }
}
