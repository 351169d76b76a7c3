using UnityEngine;

public static class CoroutineExtensions
{
    // A wait in real time, not slowed or stopped by Time.timeScale.
    public static WaitForSecondsRealtime WaitForRealSeconds(float seconds)
    {
        return new WaitForSecondsRealtime(Mathf.Max(0f, seconds));
    }
}
