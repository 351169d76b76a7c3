/*
 * Started as a coroutine, InvokeAfter waits the given seconds, then raises onInvoke.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class InvokeAfterSeconds : MonoBehaviour
{
    public UnityEvent onInvoke;

    public IEnumerator InvokeAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        onInvoke?.Invoke();
    }
}
