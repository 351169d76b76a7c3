/*
 * Damageable region of an entity on layer 10. It finds its collider on enable, reports its owner
 * through rootEntity and can refuse hits from outside a cone in front of it.
 */
using UnityEngine;

public class Hurtbox : MonoBehaviour
{
    public const int LAYER = 10;
    [HideInInspector] public Collider coll;
    public bool isWeakPoint;
    public bool restrictHitDirection;

    [NaughtyAttributes.ShowIf("restrictHitDirection")] public float maxHitAngle = 60;
    public bool skipHitPause;

    public bool flatDamage = false;
    [NaughtyAttributes.ShowIf("flatDamage")]  public int damageValue = 15;

    public float attackerKnockback = 0f;
    [HideInInspector] public Entity lockedEntity;
    [HideInInspector] public Entity ownerLink;
    public float damageMultiplier = 1f;
    public float physicalDamageMultiplier = 1f;
    public float umamiDamageMultiplier = 1f;
    public bool hurtboxActive = true;
    public Data data = new Data();
    [System.Serializable] public class Data { public bool lethal; }
    [HideInInspector] public System.Collections.Generic.List<HitEvent> hitEvents = new System.Collections.Generic.List<HitEvent>();
    public virtual bool blocksAttacks => false;

    /// <summary>
    /// A locked entity takes precedence over the parent lookup.
    /// </summary>
    public Entity rootEntity { get { return lockedEntity != null ? lockedEntity : GetComponentInParent<Entity>(); } }

    public void LockEntity(Entity e)
    {
        lockedEntity = e;
    }
    public void OnEnable()
    {
        // The collider on this object is used first; otherwise the first one among its children.
        if (TryGetComponent(out coll) == false)
            coll = GetComponentInChildren<Collider>();
    }

    public bool HitAllowed(Entity other)
    {
        if (restrictHitDirection == true)
        {
            Vector3 otherDirection = other.transform.position - transform.position;
            otherDirection.y = 0;

            // The flattened direction is compared with forward: with maxHitAngle 60, an entity 90°
            // to the side is refused. An entity straight above gives a zero vector and reads as
            // 90°.
            if (Mathf.Acos(Vector3.Dot(otherDirection.normalized, transform.forward)) * Mathf.Rad2Deg > maxHitAngle)
            {
                return false;
            }
        }
        return true;
    }
}
