/*
 * A caller runs DoScreenFreeze as a coroutine. It waits delay, in real time if realtimeDelay so a
 * zero time scale can't stall it, then asks TimeController for a pause of duration.
 */
using System.Collections;
using UnityEngine;

// A short hit-stop, started after a delay
public class ScreenFreezePoint
{
    public float duration, delay;
    public bool realtimeDelay;
    public string DebugSource;

    public static ScreenFreezePoint New(float duration, float delay, bool realtimeDelay)
    {
        return new ScreenFreezePoint { duration = duration, delay = delay, realtimeDelay = realtimeDelay };
    }

    public IEnumerator DoScreenFreeze()
    {
        if (realtimeDelay) yield return new WaitForSecondsRealtime(delay);
        else yield return new WaitForSeconds(delay);
        TimeController.RequestPause(duration);
    }
}
