/*
 * A persistent object, made on the first request, uses Update to restore the saved time scale once
 * unscaled time reaches the latest requested end.
 */
using UnityEngine;

//Hit-stop: freezes game time for short requested pauses, then restores it
public class TimeController : MonoBehaviour
{
    static TimeController instance;
    float pauseEnd;
    float restoreScale = 1.0f;

    public static void RequestPause(float time)
    {
        if (time <= 0.0f)
            return;

        if (instance == null)
        {
            instance = new GameObject("TimeController").AddComponent<TimeController>();
            DontDestroyOnLoad(instance.gameObject);
        }

        // Nothing is saved while time is already frozen, so a second request can't store zero as
        // the scale to restore.
        if (Time.timeScale > 0.0f)
            instance.restoreScale = Time.timeScale;
        // Overlapping pauses extend the freeze but never shorten it: a 0.1 s pause at 5.0 ends at
        // 5.1, and a later 0.05 s pause at 5.02 still ends at 5.1.
        instance.pauseEnd = Mathf.Max(instance.pauseEnd, Time.unscaledTime + time);
        Time.timeScale = 0.0f;
    }

    public static void RequestFrameOfPause(float time)
    {
        RequestPause(time);
    }

    void Update()
    {
        if (pauseEnd > 0.0f && Time.unscaledTime >= pauseEnd)
        {
            pauseEnd = 0.0f;
            Time.timeScale = restoreScale;
        }
    }
}
