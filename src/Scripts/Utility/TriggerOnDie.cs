using UnityEngine;

// Calls Trigger once when the entity it sits on (or under) dies.
public class TriggerOnDie : MonoBehaviour
{
    public Entity entity;
    public bool triggered;

    public virtual void Awake()
    {
        if (entity == null) entity = GetComponentInParent<Entity>();
    }

    public virtual void Update()
    {
        if (triggered || entity == null || !entity.dead) return;
        triggered = true;
        Trigger();
    }

    public virtual void Trigger() { }
}
