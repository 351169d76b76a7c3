/*
 * While locked is set, resets this object's position and rotation to the stored values on every
 * FixedUpdate, overriding any movement from that physics step.
 */
using UnityEngine;

public class LockPositionAndRotationFixed : MonoBehaviour
{
    public bool locked;
    public Vector3 lockedPosition;
    public Quaternion lockedRotation;
    public Hitbox hitbox;
    public Transform target;
    public int skipFrame;

    public void FixedUpdate()
    {
        if(locked) {
            transform.position = lockedPosition;
            transform.rotation = lockedRotation;
        }
    }
}
