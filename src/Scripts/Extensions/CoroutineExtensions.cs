using System;
using System.Collections;
using UnityEngine;

public static class CoroutineExtensions
{
    // A wait in real time, not slowed or stopped by Time.timeScale.
    public static WaitForSecondsRealtime WaitForRealSeconds(float seconds)
    {
        return new WaitForSecondsRealtime(Mathf.Max(0f, seconds));
    }

    // Runs an action after a delay, on the behaviour's coroutines.
    public static Coroutine Invoke(this MonoBehaviour mb, Action action, float delay)
    {
        return mb.StartCoroutine(InvokeRoutine(action, delay));
    }

    static IEnumerator InvokeRoutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
