/*
 * Shell-team projectile that, when enabled, takes its launch velocity from startingAngle, grows
 * its model from zero with a tween and falls with extra gravity until it collides. A collision
 * while not dead sends a HitEvent to any Entity struck, spawns an explosion, enables the static
 * hitbox, records the struck entity and starts the lifeTime countdown that destroys the urchin.
 * After a hit, if doGravityWell is set, each physics step pulls nearby rigidbodies toward the
 * urchin and any shell-team bonus entities on the hitbox, slows entities in range and damps
 * projectiles. ResetCollisions and ResetToOriginal put it back into flight.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class UrchinTossUrchin : ProjectileEntity, ISpawned
{
    [BoxGroup("Urchin")] public Vector3 startingAngle;
    [BoxGroup("Urchin")] public float startingRotation;
    [BoxGroup("Urchin")] public float extraGravity;
    [BoxGroup("Urchin")] public float lifeTime;

    [BoxGroup("Urchin")] public StaticHitbox hitbox;

    public GameObject explosion;

    [BoxGroup("Urchin")] public bool doGravityWell;

    public Entity stuckEntity;

    public bool urchinDead;

    public bool launched, hitSomething;

    [BoxGroup("Urchin")] public float damage;
    [BoxGroup("Urchin")] public HitEvent.DAMAGETYPE damageType = HitEvent.DAMAGETYPE.RANGED;

    public override Entity.TEAM team { get { return Entity.TEAM.SHELL; } }

    /** UTILITY EFFECTS **/
    [BoxGroup("Urchin")] public int slowTicks;
    [BoxGroup("Urchin")] public int fastTicks;
    [BoxGroup("Urchin")] public float gravityForce;
    [BoxGroup("Urchin")] public AnimationCurve gravityRange;

    public override void OnEnable()
    {
        base.OnEnable();

        // startingAngle.x is upward speed and startingAngle.y is speed along -forward; both are
        // added to whatever velocity the rigidbody already has.
        rb.linearVelocity += Vector3.up * startingAngle.x;
        rb.linearVelocity += -transform.forward * startingAngle.y;
        // Expects the visible model at the first child of the first child, rotated by
        // startingRotation about its own forward axis.
        transform.GetChild(0).GetChild(0).rotation *= Quaternion.AngleAxis(startingRotation, transform.GetChild(0).GetChild(0).forward);

        transform.GetChild(0).GetChild(0).localScale = Vector3.zero;
        // Scale tweens from 0 to 150 over 0.7 seconds with InExpo easing, so most of the growth
        // comes near the end.
        transform.GetChild(0).GetChild(0).DOScale(Vector3.one * 150f, 0.7f).SetEase(Ease.InExpo);
        launched = true;
        
    }

    public override void HitSomething(HitEvent e)
    {
        hitSomething = true;
        // Called on every live collision, not only the first: each call starts its own Lifetime
        // and explosion, and the earliest Lifetime to finish destroys the object.
        StartCoroutine(Lifetime());
        hitbox.gameObject.SetActive(true);

        GameObject explosionInstance = Instantiate(explosion);
        explosionInstance.transform.position = transform.position;
        explosionInstance.SetActive(true);

        stuckEntity = e.target;

    }

    public IEnumerator Lifetime() 
    {
        yield return new WaitForSeconds(lifeTime);
        urchinDead = true;
        Destroy(gameObject);
    }

    public override void FixedUpdate()
    {
        // A fixed velocity change per step, not scaled by time: extraGravity 0.5 at 50 steps per
        // second removes 25 units/s of upward speed each second.
        if(launched && hitSomething == false)
            rb.linearVelocity += Vector3.up * -1 * extraGravity;

        if(doGravityWell && launched && hitSomething == true)
        {
            // The urchin's own position is always the first pull center; shell-team bonus entities
            // from the hitbox add more.
            List<Vector3> positions = new List<Vector3>();
            positions.Add(transform.position); // save upper position

            Entity statBonus = null;
            Entity mobBonus = null;
            Entity playerBonus = null;

            if(hitbox != null && hitbox.statBonus != null)
                statBonus = hitbox.statBonus;
            if(hitbox != null && hitbox.mobBonus != null)
                mobBonus = hitbox.mobBonus;
            if(hitbox != null && hitbox.playerBonus != null)
                playerBonus = hitbox.playerBonus;

            // Only bonus entities on the shell team become extra pull centers.
            if(statBonus != null && statBonus.GetComponent<Entity>().team == Entity.TEAM.SHELL)
                positions.Add(statBonus.transform.position);
            if(mobBonus != null && mobBonus.GetComponent<Entity>().team == Entity.TEAM.SHELL)
                positions.Add(mobBonus.transform.position);
            if(playerBonus != null && playerBonus.GetComponent<Entity>().team == Entity.TEAM.SHELL)
                positions.Add(playerBonus.transform.position);

            // Bodies are gathered around the stuck entity when there is one, but pulled toward the
            // positions list, which starts at the urchin itself.
            Vector3 wellCenter = stuckEntity != null ? stuckEntity.transform.position : transform.position;
            // Up to 20 distinct rigidbodies within 20 units, excluding the urchin's own; minRange
            // 0 lets bodies at the very center count.
            List<Rigidbody> enemiesFound = FindRigidbodiesInRange(wellCenter, 20, 0, 20);

            foreach(Rigidbody x in enemiesFound)
            {
                // Applied as a continuous force every step and scaled by fixedDeltaTime times 200,
                // which multiplies the pull by 4 at a 0.02 step.
                x.AddForce(PullVector(x.gameObject.transform.position, positions) * Time.fixedDeltaTime * 200);
                
                if(x.GetComponent<Entity>() != null)
                {
                    var enemyBonus = x.GetComponent<Entity>();

                    // Every entity in range, whatever its team, is slowed again on each step the
                    // well lasts.
                    enemyBonus.TakeSlow();

                    Debug.Log("slow the entity" + enemyBonus);
                }
            }

            foreach(var yo in enemiesFound)
            {
                if(yo.GetComponent<ProjectileEntity>() != null)
                {
                    // Multiplied by 0.2 on each step the projectile stays in range.
                    yo.GetComponent<ProjectileEntity>().velocity *= 0.2f;
                }
            }
        }

    }

    public List<Rigidbody> FindRigidbodiesInRange(Vector3 center, float range, float minRange, int max)
    {
        List<Rigidbody> found = new List<Rigidbody>();
        foreach (Collider c in Physics.OverlapSphere(center, range))
        {
            Rigidbody r = c.attachedRigidbody;
            // minRange is checked against the body's position, and max keeps the first bodies in
            // overlap order.
            if (r != null && r != rb && !found.Contains(r) && found.Count < max && Vector3.Distance(center, r.position) >= minRange)
                found.Add(r);
        }
        return found;
    }

    // The well's pull on a body: toward each of its centers, by gravityRange over the distance
    public Vector3 PullVector(Vector3 position, List<Vector3> centers)
    {
        Vector3 pull = Vector3.zero;
        foreach (Vector3 c in centers)
            pull += (c - position).normalized * gravityForce * gravityRange.Evaluate(Vector3.Distance(c, position));
        return pull;
    }

    public float minVelocity;

    public void ResetCollisions()
    {
        hitSomething = false;
        stuckEntity = null;
    }

    //Thrown again as when it first came out: its starting arc, no slower than minVelocity
    public void ResetToOriginal()
    {
        urchinDead = false;
        rb.isKinematic = false;
        // Replaces the current velocity, whereas OnEnable adds to it.
        rb.linearVelocity = Vector3.up * startingAngle.x - transform.forward * startingAngle.y;
        if (rb.linearVelocity.magnitude < minVelocity)
            rb.linearVelocity = (rb.linearVelocity.sqrMagnitude > 0f ? rb.linearVelocity.normalized : -transform.forward) * minVelocity;
        launched = true;
    }

    public override void OnCollisionEnter(Collision coll)
    {
        base.OnCollisionEnter(coll);
        // urchinDead is set by Lifetime just before destruction and cleared by ResetToOriginal.
        if (urchinDead == false)
        {
            // target is null when the collider has no Entity; HitSomething still runs, leaving
            // stuckEntity null so the well centers on the urchin.
            HitEvent launchHit = new HitEvent()
            {
                damage = this.damage,
                damageType = this.damageType,
                hitboxTag = HitboxTag.BREAKABLE,
                source = this,
                target = coll.gameObject.GetComponent<Entity>(),
                contactPoint = transform.position,
                hitbox = null
            };
            if(coll.gameObject.GetComponent<Entity>() != null)
                launchHit.target.gameObject.GetComponent<Entity>().ProcessHitEvent(launchHit);

            HitSomething(launchHit);
        }
    }
}
