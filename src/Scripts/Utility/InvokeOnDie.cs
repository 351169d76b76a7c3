/*
 * Overrides Trigger from TriggerOnDie so that it fires the inspector-assigned eventOnDie.
 */
using UnityEngine;
using UnityEngine.Events;

public class InvokeOnDie : TriggerOnDie
{
    public UnityEvent eventOnDie;

    public override void Trigger()
    {
        eventOnDie.Invoke();
    }
}
