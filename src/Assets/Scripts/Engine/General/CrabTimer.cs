/// <summary>
/// Holds a single global float, crabTime, that any code can read or write.
/// </summary>
public static class CrabTimer
{
    public static float crabTime;
}
