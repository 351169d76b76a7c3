// Stand-in for Lean Pool (global LeanPool): spawning clones the prefab, as Lean Pool does while its pool is empty.
using UnityEngine;

public static class LeanPool
{
    public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        => prefab == null ? null : Object.Instantiate(prefab, position, rotation, parent);
}
