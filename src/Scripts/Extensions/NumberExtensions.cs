using UnityEngine;

public static class NumberExtensions
{
    // Maps value from [fromMin, fromMax] onto [toMin, toMax] (not clamped).
    public static float Remap(this float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        if (Mathf.Approximately(fromMax, fromMin))
            return toMin;
        return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
    }

    // Adds amount and wraps the result into [min, max], both ends included.
    public static int AddWrap(this int value, int amount, int min, int max)
    {
        int range = max - min + 1;
        if (range <= 0)
            return min;
        int offset = (value + amount - min) % range;
        if (offset < 0)
            offset += range;
        return min + offset;
    }

    // True when value lies within [range.x, range.y].
    public static bool Intersects(this float value, Vector2 range)
    {
        return value >= range.x && value <= range.y;
    }
}
