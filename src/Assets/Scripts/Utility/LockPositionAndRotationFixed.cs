using UnityEngine;

public class LockPositionAndRotationFixed : MonoBehaviour
{
    public bool locked;
    public Vector3 lockedPosition;
    public Quaternion lockedRotation;

    public void FixedUpdate()
    {
        if(locked) {
            transform.position = lockedPosition;
            transform.rotation = lockedRotation;
        }
    }
}
