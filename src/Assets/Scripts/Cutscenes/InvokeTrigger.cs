/*
 * Fires eventToInvoke when the collider tagged PlayerMain enters, then disables its BoxCollider,
 * so the event fires once until SetTriggersEnabled(true) turns the collider back on.
 */
using UnityEngine;
using UnityEngine.Events;

public class InvokeTrigger : MonoBehaviour
{
    public MonoBehaviour script;
    public UnityEvent eventToInvoke;

    public string methodToInvoke;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "PlayerMain")
        {
            eventToInvoke?.Invoke();
            // Requires a BoxCollider on this object.
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetTriggersEnabled(bool enabled)
    {
        GetComponent<BoxCollider>().enabled = enabled;
    }
}
