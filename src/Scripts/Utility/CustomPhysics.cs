using UnityEngine;

// physics queries built on Physics
public static class CustomPhysics
{
    public struct Point
    {
        public bool hit;
        public Vector3 position, normal;
    }

    // the surface at a point: a ray cast down from up above it to down below it
    public static Point SurfacePoint(Vector3 point, float up, float down, LayerMask mask)
    {
        bool hit = Physics.Raycast(point + Vector3.up * up, Vector3.down, out RaycastHit info, up + down, mask, QueryTriggerInteraction.Ignore);
        return new Point { hit = hit, position = hit ? info.point : point, normal = hit ? info.normal : Vector3.up };
    }
}
