using UnityEngine;

public static class LocalGravity
{
    // The up axis at a position: against the world's gravity
    public static Vector3 GetGravityAxis(Vector3 position, Vector3 lookPosition)
    {
        return -Physics.gravity.normalized;
    }
}
