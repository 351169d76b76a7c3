using UnityEngine;

public class Shards : Entity
{
    public GameObject broken;
    public Rigidbody[] brokenBottlePieces;
    public GameObject shardsExplosion;
    public bool cracked;
    public bool damageOnHit;
    public float explosiveForce;
    // Set by the Shards tech (TechHolder): its size, the player's stats, where it was and whether it flashes before it goes
    public float baseXLength = 1f, baseYLength = 1f, baseZLength = 1f;
    public PlayerStats playerStats;
    public Vector3 oldPos;
    public bool isFlashing;
    public Entity entityEventsDoubler; //Takes the hits in this one's place while set

    public override TEAM team
    {
        get
        {
            return TEAM.Neutral;
        }
    }

    /// <summary>
    /// A doubler that handles the hit ends it here. When damageOnHit is set, a hit from a
    /// non-neutral source or from the dodging player breaks it at once and returns false.
    /// </summary>
    public override bool ProcessHitEvent(HitEvent e)
    {

        if (entityEventsDoubler != null && entityEventsDoubler.ProcessHitEvent(e)) return true;

        if (e.source != null && e.source.team != Entity.TEAM.Neutral
            && damageOnHit)
        {

            BreakAndDealDamage();
            return false;
        }

        if (e.source == Player.instance.entity && Player.instance.inDodge && damageOnHit)
        { //break through dash

            BreakAndDealDamage();
            return false;
        }

        // A valid hit with knockback above 0.05 breaks it. A softer first hit only cracks it, and
        // the next valid hit breaks it.
        if (e.hitValid)
        {
            if (!cracked) //cracked state is if it just took a hit that didn't break it
            {
                if (e.knockback.magnitude > 0.05f)
                {
                    BreakAndDealDamage();

                }
                else
                {

                    GetComponentInChildren<Animator>().SetTrigger("crack");
                    cracked = true;
                }
            }
            else
            {
                BreakAndDealDamage();

            }

        }
        return true;
    }

    public void BreakAndDealDamage()
    {
        Break();
        // The player is only hurt if this entity took damage this timeout, and by that same
        // amount.
        if (damageTakenThisTimeout > 0)
        {
            HitEvent e = new HitEvent(Player.instance.entity, transform.position, default, damageTakenThisTimeout);
            Player.instance.TakeDamage(e); //Deal non-unique damage
        }
    }
    public void Break()
    {
        // Collectables switch on only once it breaks. Colliders on it and its children switch off.
        foreach (Collectable c in GetComponents<Collectable>())
        {
            c.enabled = true;
        }

        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            c.enabled = false;
        }

        foreach (Rigidbody rb in brokenBottlePieces)
        {
            rb.isKinematic = false;
            // Pieces turn physical and are pushed out from the center with a 1 unit explosion
            // radius.
            rb.AddExplosionForce(explosiveForce, transform.position, 1f);
        }

        broken.SetActive(true);
    }
}
