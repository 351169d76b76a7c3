using System.Collections;
using UnityEngine;

public partial class ProjectileEntity : Entity, ISpawned
{
    //Whoever fired (or last deflected) this projectile; its team is the projectile's team
    public Entity bulletOwner;
    public bool doneLaunching;
    public bool playedImpactSound;

    public override void OnEnable()
    {
        base.OnEnable();
        // Reset on each enable, so a re-enabled projectile starts from its new position.
        startingPosition = transform.position;
    }

    //A physics hit or a spherecast hit: the projectile's hitbox hits the entity it met, then it sticks, breaks or flies on
    public virtual void OnCollisionEnter(Collider coll, bool fromSpherecast, Vector3 point, Vector3 normal)
    {
        // Ignores hits once broken, and hits on any child of bulletOwner, so a shot cannot hit its
        // own shooter.
        if (broken || coll == null || (bulletOwner != null && coll.transform.IsChildOf(bulletOwner.transform)))
            return;

        Entity e = coll.GetComponentInParent<Entity>();
        // The player's fork tells the player what it hit
        if (e != null && source is Player thrower)
            thrower.SpearHit(e);
        // Only for an entity not hit yet; HitSomething runs only if the forced trigger event
        // actually registered the hit.
        if (e != null && hitbox != null && !hitbox.HasHit(e))
        {
            hitbox.ForceTriggerEnterEvent(coll);
            if (hitbox.HasHit(e))
                HitSomething(hitbox.hitEvent);
        }

        // Runs on every hit, whether the projectile then sticks, breaks or flies on.
        Explode();
        if (stick)
        {
            Impact();
            // Stops this component's update loops; the stick coroutine below keeps running, since
            // disabling a behaviour does not stop its coroutines.
            enabled = false;
            StartCoroutine(StickIntoPoint(point, normal, coll.transform, e != null));
        }
        else if (destroyOnHit)
        {
            // Set first so any later collision returns early.
            broken = true;
            BreakOnHit();
        }
    }

    //The projectile's hitbox reports its hits to HitSomething
    public void SubscribeToOnHit()
    {
        if (hitbox == null) return;
        // Removing first keeps a single subscription however often this is called.
        hitbox.OnHit -= HitSomething;
        hitbox.OnHit += HitSomething;
    }

    //Where on the homing target it aims, from its center
    public Vector3 offset;

    //Turns the flight towards the homing target, at most homingRate radians per second
    public void Home()
    {
        if (homingTarget == null) return;
        Vector3 to = homingTarget.GetCenter() + offset - transform.position;
        // The target's height is ignored, so the flight turns toward the level direction to it.
        if (homingXZOnly) to.y = 0f;
        // maxMagnitudeDelta 0 keeps the speed; only the direction turns. Uses fixedDeltaTime, e.g.
        // homingRate 3 at 0.02 s turns at most 0.06 rad per call.
        body.velocity = Vector3.RotateTowards(body.velocity, to, homingRate * Time.fixedDeltaTime, 0f);
    }

    //Keeps a stuck projectile on its stick point
    public IEnumerator FollowAttachPoint()
    {
        // World offset taken once; the projectile follows the point's position but not its
        // rotation.
        Vector3 offset = transform.position - stickPoint.position;
        // Ends when the stick point is destroyed; the projectile then stays where it was.
        while (stickPoint != null)
        {
            transform.position = stickPoint.position + offset;
            yield return null;
        }
    }

    public static ProjectileEntity Create(ProjectileEntity prefab, Vector3 position, Quaternion rotation)
    {
        ProjectileEntity newProj = Instantiate(prefab, position, rotation);
        // Activated in case the prefab was saved inactive.
        newProj.gameObject.SetActive(true);
        newProj.startingPosition = position;
        return newProj;
    }

    //Set loose where it stands as the player's (a cloud, a strike from above); Go then sends it off
    public void Spawn()
    {
        Launch(Player.instance, Vector3.zero);
    }

    public void SetCollidersActive(bool active)
    {
        // true includes colliders on inactive children.
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
            c.enabled = active;
    }

    public void Go(Vector3 direction, float range, float speed)
    {
        // Set before Launch, which is then called with the current source as owner.
        maxRange = range;
        defaultSpeed = speed;
        Launch(source, direction);
    }

    //A spawned effect belongs to the pool it came from and is gone after its lifetime (none: it stays)
    public static void EstablishPoolReferences(GameObject obj, float lifetime = 0f)
    {
        obj.AddOrGetComponent<PooledObject>().InitialSetup(true, obj.transform.position, obj);
        // A lifetime of 0 or below means no timed destroy.
        if (lifetime > 0f)
            Destroy(obj, lifetime);
    }
}
