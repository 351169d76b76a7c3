/*
 * Debug logger. With print on, Update logs every frame whether StartShatteredRealmSequence.Canary
 * exists and has mainBehaviour set. Separately, a coroutine started on the first LateUpdate logs
 * Alive every half real second for as long as alive stays true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanaryRoutineDebug : MonoBehaviour
{
    public bool alive;
    public bool routineStarted;
    public bool print;
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (!print) return;

        // Unity objects test false once destroyed, which is how the last branch detects that
        // Canary is gone.
        if (StartShatteredRealmSequence.Canary)
        {
            if (StartShatteredRealmSequence.Canary.mainBehaviour)
            {
                Debug.LogError("Behaviour tree is ready (" + StartShatteredRealmSequence.Canary.GetInstanceID() + ")");
            }
            else
            {
                Debug.LogError("Behaviour tree is NOT ready (" + StartShatteredRealmSequence.Canary.GetInstanceID() + ")");
            }
        }
        else
        {
            Debug.LogError("Behaviour tree has been destroyed");
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        if (!routineStarted)
        {
            // routineStarted makes this a one-time start; if it is already true in the inspector,
            // no routine runs at all.
            routineStarted = true;
            StartCoroutine(CanaryRoutine());
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator CanaryRoutine()
    {
        alive = true;
        // Setting alive to false ends the loop after the current wait.
        while (alive)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            Debug.LogError("Alive");
        }
    }
}
