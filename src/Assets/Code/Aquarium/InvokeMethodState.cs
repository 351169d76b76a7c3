using UnityEngine;

/// <summary>
/// State that invokes a method by name, optionally after a delay.
/// </summary>
public class InvokeMethodState : AIState
{
    public string method;
    public float delay;

    public override void EnterState()
    {
        base.EnterState();
        // Unity's Invoke calls the method named here on this component after delay seconds.
        Invoke(method, delay);
    }
}
