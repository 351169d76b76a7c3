/*
 * Base zone that reacts only to colliders whose direct parent is the player's transform. It calls
 * the overridable EnterZone or ExitZone before invoking the matching inspector event.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class TriggerZone : MonoBehaviour
{

    public bool entered;
    public bool destroyOnEnter;
    public UnityEvent eventOnEnter;
    public UnityEvent eventOnExit;

    public virtual void OnTriggerEnter(Collider coll)
    {
        // A collider on the player root itself, or one nested deeper, does not count.
        if (coll.transform.parent == Player.instance.transform)
        {
            EnterZone();
            eventOnEnter?.Invoke();
        }
    }
    public void OnTriggerExit(Collider coll)
    {
        if (coll.transform.parent == Player.instance.transform)
        {
            ExitZone();
            eventOnExit?.Invoke();
        }
    }

    public virtual void EnterZone()
    {
        
    }
    public virtual void ExitZone()
    {
        
    }
}
