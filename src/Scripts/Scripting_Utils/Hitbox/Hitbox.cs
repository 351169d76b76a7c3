using UnityEngine;

public class Hitbox : StaticHitbox
{
    public Vector3 previousPosition;
    public Vector3 _kbd;
    public bool hitboxAlwaysEnabled;
    //how long an enemy hit by this stays electrocuted
    public float electrocutiveness;

    [NaughtyAttributes.BoxGroup("Knockback Settings"), Range(0, 1), NaughtyAttributes.HideIf("hideDirectionalKnockback")] public float directionalKnockbackRatio = 0.4f;
    public override Vector3 knockbackDirection
    {
        get => _kbd;
        set => _kbd = value;
    }

    public override bool hitboxEnabled
    {
        get => hitboxAlwaysEnabled || isActiveAndEnabled;
        set => hitboxAlwaysEnabled = value;
    }
    public void FixedUpdate()
    {
        previousPosition = transform.position;
    }

    public bool hideDirectionalKnockback => directionalKnockbackRatio == 0;

    public override void OnEnable()
    {
        base.OnEnable();
        previousPosition = transform.position;
    }

    public override Vector3 GetKnockbackVector(Vector3 target)
    {
        Vector3 localKnockbackDir = SoftlyOrientedVector(transform.rotation, _kbd, attacker.transform.rotation);
        Vector3 directionalKnockbackDir = (target - attacker.transform.position).normalized;
        Vector3 finalDir = new Vector3(localKnockbackDir.x, 0, localKnockbackDir.z) + directionalKnockbackDir * directionalKnockbackRatio;
        return finalDir.normalized * knockback + Vector3.up * knockbackUp;
    }

    public void ForceInitHitbox(Entity e)
    {
        _e = e;
        _hasCheckedEntityRef = true;
        _entityRefIsNull = e == null;
        InitCollider();
    }

    public void ForceTriggerEnterEvent(Collider coll)
    {
        OnTriggerEnter(coll);
    }

    public override void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == 10 || LayerMask.LayerToName(coll.gameObject.layer).Contains("Agro"))
        {
            //Stop also, against terrain only!
            if (coll.transform.root.gameObject.layer == LayerMask.NameToLayer("Terrain"))
            {
                if (attacker is Character c && c._chargingUmamiAttack)
                {
                    attacker.GetInterrupted();
                }
            }
        }
        base.OnTriggerEnter(coll);
    }

    //damage over time (per second) dealt to the entity of a gameobject, at most damageCap per tick
    public static void DamageHitTick(GameObject target, float damagePerSecond, Entity source, float damageCap, string tickName)
    {
        Entity e = target.GetComponentInParent<Entity>();
        if (e == null || e.dead) return;
        HitEvent tick = new HitEvent(source, e, null);
        tick.damage = damagePerSecond * Time.deltaTime;
        tick.SetDamageCap(damageCap);
        tick.contactPoint = e.GetCenter();
        e.RegisterHitEvent(tick);
    }

    public virtual void OnTriggerStay(Collider coll)
    {
        if (isPersistentHitbox) OnTriggerEnter(coll);
    }
}
