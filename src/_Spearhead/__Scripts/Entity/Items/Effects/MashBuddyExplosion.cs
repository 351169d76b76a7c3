using System.Collections.Generic;
using UnityEngine;

// A blast set off by damagingEntity: hits every other entity within radius once, away from it and along direction
public class MashBuddyExplosion : MonoBehaviour
{
    public float radius = 4, damage = 20, knockback = 10;
    public Entity damagingEntity;
    public Vector3 direction;

    public void Start()
    {
        HashSet<Entity> hit = new HashSet<Entity>();
        foreach (Collider c in Physics.OverlapSphere(transform.position, radius))
        {
            Entity e = c.GetComponentInParent<Entity>();
            if (e == null || e == damagingEntity || e.dead || !hit.Add(e)) continue;
            Vector3 away = ((e.GetCenter() - transform.position).normalized + direction.normalized).normalized;
            e.RegisterHitEvent(new HitEvent(e, c.ClosestPoint(transform.position), away * knockback, damage) { source = damagingEntity });
        }
    }
}
