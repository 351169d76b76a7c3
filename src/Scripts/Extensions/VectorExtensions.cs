using UnityEngine;

// The game's vector helpers. The ground is the XZ plane; the "D" helpers of the enemy AI (TempMirror) work in the
// 2D plane of Physics2D (x, y), with z dropped when flattening and 0 when unflattening.
public static class VectorExtensions
{
    public static Vector3 Forward(this Quaternion q)
    {
        return q * Vector3.forward;
    }

    public static Vector3 WithY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    // The vector with y set to the given value.
    public static Vector3 Y(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static float Z(this Vector3 v)
    {
        return v.z;
    }

    public static Vector3 _YToZero(this Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z);
    }

    public static Vector3 Change(this Vector3 v, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);
    }

    public static Vector3 DirectionTo(this Vector3 from, Vector3 to)
    {
        return (to - from).normalized;
    }

    public static Vector3 DirectionTowards(this Vector3 from, Vector3 to)
    {
        return (to - from).normalized;
    }

    // On the ground plane, kept as a Vector3 (y = 0).
    public static Vector3 XZ(this Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z);
    }

    public static Vector3 FlattenZ(this Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z);
    }

    public static Vector3 FlattenAndNormalize(this Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z).normalized;
    }

    // The ground-plane coordinates (x, z) as a Vector2.
    public static Vector2 xz(this Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    public static Vector2 ToXZ(this Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    // A Vector2 (x, y) laid on the ground plane: (x, 0, y).
    public static Vector3 ToXZ(this Vector2 v)
    {
        return new Vector3(v.x, 0f, v.y);
    }

    public static Vector2 DFlatten(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector3 DFlattenIntoV3(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0f);
    }

    public static Vector3 DFlattenIntoV3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0f);
    }

    public static Vector3 DUnflatten(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0f);
    }

    public static Vector2 DAddY(this Vector2 v, float y)
    {
        return new Vector2(v.x, v.y + y);
    }

    public static Vector2 DMultiX(this Vector2 v, Vector2 by)
    {
        return new Vector2(v.x * by.x, v.y);
    }

    public static Vector2 DMultiY(this Vector2 v, Vector2 by)
    {
        return new Vector2(v.x, v.y * by.y);
    }

    // Unsigned angle in degrees between the two vectors.
    public static float DAngleBetween(this Vector2 a, Vector2 b)
    {
        return Vector2.Angle(a, b);
    }

    // Signed shortest difference in degrees between two angles.
    public static float DAngleBetween(this float a, float b)
    {
        return Mathf.DeltaAngle(a, b);
    }

    // A range (x = min, y = max): a random value inside it, or the single value when both ends are the same.
    public static float RandomizedOrGlobal(this Vector2 range)
    {
        if (range.y > range.x)
            return Random.Range(range.x, range.y);
        return range.x;
    }
}
