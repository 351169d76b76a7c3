using System;
using System.Collections;
using UnityEngine;

public static class DrawExtentions
{
    // Runs then (if any) after the given seconds, on the GameManager
    public static void Wait(float seconds, Action then = null)
    {
        GameManager.instance.StartCoroutine(WaitRoutine(seconds, then));
    }

    static IEnumerator WaitRoutine(float seconds, Action then)
    {
        yield return new WaitForSeconds(seconds);
        then?.Invoke();
    }
}
