using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Calls run once the level has finished loading (after every object's Start), unless cancelled first.
public static class RegisterManager
{
    static readonly List<Action> pending = new List<Action>();

    public static void RunOnceOnLevelLoaded(MonoBehaviour owner, Action call)
    {
        pending.Add(call);
        owner.StartCoroutine(RunNextFrame(call));
    }

    public static void cancelRunOnceOnLevelLoaded(Action call)
    {
        pending.Remove(call);
    }

    static IEnumerator RunNextFrame(Action call)
    {
        yield return null;
        if (pending.Remove(call))
            call();
    }
}
