/*
 * Hits each entity entering its trigger at most once, pushing it away from knockbackFrom. One Init
 * sets the numbers; the other sets the source and lethality.
 */
using System.Collections.Generic;
using UnityEngine;

// An explosion's trigger: hits every entity entering it once, killing it when lethal
public class KillZone : MonoBehaviour
{
    public float damage, knockback, force;
    public Vector3 knockbackFrom;
    public bool lethal;
    public Entity source;
    readonly HashSet<Entity> hit = new HashSet<Entity>();

    public void Init(float damage, float knockback, float force, Vector3 knockbackFrom)
    {
        this.damage = damage;
        this.knockback = knockback;
        this.force = force;
        this.knockbackFrom = knockbackFrom;
    }

    public void Init(Entity source, Hurtbox.Data data)
    {
        this.source = source;
        lethal = data.lethal;
        knockbackFrom = transform.position;
    }

    public void OnTriggerEnter(Collider other)
    {
        Entity e = other.GetComponentInParent<Entity>();
        // Skips the source, dead entities and repeats, since hit.Add returns false for an entity
        // already hit.
        if (e == null || e == source || e.dead || !hit.Add(e)) return;
        Vector3 dir = (e.GetCenter() - knockbackFrom).normalized;
        // A lethal zone deals the entity's current health as damage, otherwise it deals damage.
        // Force adds to knockback.
        HitEvent hitEvent = new HitEvent(e, other.ClosestPoint(transform.position), dir * (knockback + force), lethal ? e.currentHealth : damage);
        hitEvent.source = source;
        hitEvent.knockbackFromPosition = knockbackFrom;
        e.RegisterHitEvent(hitEvent);
    }
}
