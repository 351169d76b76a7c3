/*
 * Each frame copies posTarget's position and turns to face lookAtTarget with world up, falling
 * back to the player when no target is assigned.
 */
using UnityEngine;

public class CopyLocLookAt : MonoBehaviour
{
    public Transform posTarget;
    public Transform lookAtTarget;
    public Vector3 upDir;
    public void Start()
    {
        if (lookAtTarget == null)
        {
            lookAtTarget = Player.instance.transform;
        }
        setTransform();
    }
    public void Update()
    {
        setTransform();
    }
    public void setTransform()
    {
        transform.position = posTarget.position;
        transform.LookAt(lookAtTarget.position, Vector3.up);
    }
}
