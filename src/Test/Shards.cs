using UnityEngine;

public class Shards : Entity
{
    public GameObject broken;
    public Rigidbody[] brokenBottlePieces;
    public GameObject shardsExplosion;
    public bool cracked;
    public bool damageOnHit;
    public float explosiveForce;

    public override TEAM team { get => TEAM.Neutral; }

    public override bool ProcessHitEvent(HitEvent e)
    {

        if (entityEventsDoubler != null && entityEventsDoubler.ProcessHitEventIfPossible(e)) return true;

        if (e.source != null && e.source.team != Entity.TEAM.Neutral
            && damageOnHit)
        {

            BreakAndDealDamage();
            return false;
        }

        if (e.source == Player.instance.entity && e.source.playerController.dash.onDash && damageOnHit)
        { //break through dash

            BreakAndDealDamage();
            return false;
        }

        if (e.state == ActionFSM.HIT_STATE.LANDED)
        {
            if (!cracked) //cracked state is if it just took a hit that didn't break it
            {
                if (e.knockbackForce > 0.05f)
                {
                    BreakAndDealDamage();

                }
                else
                {

                    playerTargetable.GetComponentInChildren<Animator>().SetTrigger("crack");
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
        if (health.storedDamage > 0)
        {
            HitEvent e = new HitEvent(Player.instance.entity, null, health.storedDamage, 0, default, 0, null, null, transform.position, null);
            playerBody.entity.DealPureDamage(e); //deal non-unique damage
        }
    }
    public void Break()
    {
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
            rb.AddExplosionForce(explosiveForce, transform.position, 1f);
        }

        broken.SetActive(true);
    }
}
