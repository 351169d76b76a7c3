// Stand-in for RLUtilities (RLUtilities.Functions, RLUtilities.Physics): a range test and collision ignoring between two objects' colliders.
using UnityEngine;

namespace RLUtilities
{
    public static class Functions
    {
        public static bool InRange(Vector3 a, Vector3 b, float range) => (a - b).sqrMagnitude <= range * range;
    }

    public static class Physics
    {
        public static void IgnoreCollision(GameObject a, GameObject b, bool ignore = true)
        {
            if (a == null || b == null) return;
            foreach (var ca in a.GetComponentsInChildren<Collider>(true))
                foreach (var cb in b.GetComponentsInChildren<Collider>(true))
                    UnityEngine.Physics.IgnoreCollision(ca, cb, ignore);
        }
    }
}
