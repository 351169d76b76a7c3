using UnityEngine;

// Physics queries built on Physics
public static class CustomPhysics
{
    public struct Point
    {
        public bool hit;
        public Vector3 position, normal;
    }

    // The surface at a point: a ray cast down from up above it to down below it
    public static Point SurfacePoint(Vector3 point, float up, float down, LayerMask mask)
    {
        bool hit = Physics.Raycast(point + Vector3.up * up, Vector3.down, out RaycastHit info, up + down, mask, QueryTriggerInteraction.Ignore);
        return new Point { hit = hit, position = hit ? info.point : point, normal = hit ? info.normal : Vector3.up };
    }

    // A sphere of the radius swept from origin along direction for distance
    public static bool SphereRaycast(Vector3 origin, Vector3 direction, float distance, out RaycastHit hit, float radius, int mask)
    {
        return Physics.SphereCast(origin, radius, direction, out hit, distance, mask, QueryTriggerInteraction.Ignore);
    }
}
