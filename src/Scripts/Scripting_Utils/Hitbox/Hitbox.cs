/*
 * Hitbox that adds to StaticHitbox on/off switching, a timed swing that re-aims knockback,
 * knockback mixing a local direction with the direction from the attacker, and a per-frame damage
 * tick helper. SetHitboxActive toggles both the component and the collider, and it clears when
 * switched off; ActiveHitbox and DisableRoutine time that switching. Swing hooks ApplySwing into
 * OnHit, and ApplySwing rewrites knockback only inside the swing window.
 */
using UnityEngine;

public class Hitbox : StaticHitbox
{
    public Vector3 previousPosition;
    public Vector3 _kbd;
    public bool hitboxAlwaysEnabled;
    //How long an enemy hit by this stays electrocuted
    public float electrocutiveness;

    [NaughtyAttributes.BoxGroup("Knockback Settings"), Range(0, 1), NaughtyAttributes.HideIf("hideDirectionalKnockback")] public float directionalKnockbackRatio = 0.4f;
    public override Vector3 knockbackDirection
    {
        get => _kbd;
        set => _kbd = value;
    }

    public override bool hitboxEnabled
    {
        // The hitbox counts as enabled through the flag or through being active; setting the value
        // only sets the flag.
        get => hitboxAlwaysEnabled || isActiveAndEnabled;
        set => hitboxAlwaysEnabled = value;
    }
    public void FixedUpdate()
    {
        // This position is from the last physics step, and OnEnable resets it so a stale value
        // from before the disable isn't used.
        previousPosition = transform.position;
    }

    /// <summary>
    /// This hides the ratio field in the inspector when the ratio is zero.
    /// </summary>
    public bool hideDirectionalKnockback => directionalKnockbackRatio == 0;

    public float swingStrength = 1f;
    public System.Func<HitEvent, Vector3> swingFrom;
    public float swingStart, swingEnd;

    public void DisableCollider()
    {
        enabled = false;
        if (collider != null) collider.enabled = false;
    }

    // The first hurtbox of another entity this hitbox's collider overlaps, as a hit on it
    public bool CheckHurtboxCollision(out HitEvent e, out Hurtbox hurtbox)
    {
        e = null;
        hurtbox = null;
        if (collider == null) return false;
        Bounds b = collider.bounds;
        // The sphere encloses the whole collider bounds, so it reaches a bit past the collider.
        // Only the first hurtbox that is active and not this entity's own is returned.
        foreach (Collider c in Physics.OverlapSphere(b.center, b.extents.magnitude, 1 << Hurtbox.LAYER, QueryTriggerInteraction.Collide))
        {
            Hurtbox h = c.GetComponentInParent<Hurtbox>();
            if (h == null || !h.hurtboxActive || h.rootEntity == entity) continue;
            hurtbox = h;
            e = new HitEvent(entity, h.rootEntity, this) { hurtbox = h, contactPoint = c.ClosestPoint(b.center) };
            return true;
        }
        return false;
    }

    public void SetHitboxActive(bool on)
    {
        enabled = on;
        if (collider != null) collider.enabled = on;
        if (!on) Clear();
    }

    // On for time seconds, then off again unless stayOn
    public System.Collections.IEnumerator ActiveHitbox(float time, bool stayOn)
    {
        SetHitboxActive(true);
        yield return new WaitForSeconds(time);
        if (!stayOn) SetHitboxActive(false);
    }

    // Off for time seconds, then on again
    public void DisableEntity(float time) { StartCoroutine(DisableRoutine(time)); }

    System.Collections.IEnumerator DisableRoutine(float time)
    {
        SetHitboxActive(false);
        yield return new WaitForSeconds(time);
        SetHitboxActive(true);
    }

    // The hits landed from delay to delay + time seconds from now knock away from the point from(e)
    public void Swing(System.Func<HitEvent, Vector3> from, float time, float delay)
    {
        swingFrom = from;
        swingStart = Time.time + delay;
        swingEnd = swingStart + time;
        // Removing before adding keeps repeated Swing calls from stacking handlers.
        OnHit -= ApplySwing;
        OnHit += ApplySwing;
    }

    void ApplySwing(HitEvent e)
    {
        if (Time.time < swingStart || Time.time > swingEnd) return;
        e.knockbackFromPosition = swingFrom(e);
        // The magnitude is kept and only the direction changes: a knockback of length 8 now points
        // from the swing point to the target.
        e.knockback = (e.target.transform.position - e.knockbackFromPosition).normalized * e.knockback.magnitude;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        previousPosition = transform.position;
    }

    public override Vector3 GetKnockbackVector(Vector3 target)
    {
        Vector3 localKnockbackDir = SoftlyOrientedVector(transform.rotation, _kbd, attacker.transform.rotation);
        Vector3 directionalKnockbackDir = (target - attacker.transform.position).normalized;
        // For example, a local direction (1,0,0) with the target straight ahead and a ratio of 0.4
        // gives (1,0,0.4), about (0.93,0,0.37) once normalized. That is scaled by knockback, and
        // knockbackUp is added upward.
        Vector3 finalDir = new Vector3(localKnockbackDir.x, 0, localKnockbackDir.z) + directionalKnockbackDir * directionalKnockbackRatio;
        return finalDir.normalized * knockback + Vector3.up * knockbackUp;
    }

    public void ForceInitHitbox(Entity e)
    {
        _e = e;
        // Marking the reference as checked makes entity lookups use e, including null.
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
        if (coll.gameObject.layer == Hurtbox.LAYER || LayerMask.LayerToName(coll.gameObject.layer).Contains("Agro"))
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

    //Damage over time (per second) dealt to the entity of a gameobject, at most damageCap per tick
    public static void DamageHitTick(GameObject target, float damagePerSecond, Entity source, float damageCap, string tickName)
    {
        Entity e = target.GetComponentInParent<Entity>();
        if (e == null || e.dead) return;
        HitEvent tick = new HitEvent(source, e, null);
        // The damage scales with frame time: 10 per second over a 0.02 s frame is 0.2. Targets
        // with no entity, or whose entity is dead, are skipped.
        tick.damage = damagePerSecond * Time.deltaTime;
        tick.SetDamageCap(damageCap);
        tick.contactPoint = e.GetCenter();
        e.RegisterHitEvent(tick);
    }

    public virtual void OnTriggerStay(Collider coll)
    {
        // A persistent hitbox repeats its enter handling on every stay.
        if (isPersistentHitbox) OnTriggerEnter(coll);
    }
}
