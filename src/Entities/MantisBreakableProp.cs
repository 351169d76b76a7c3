using UnityEngine;

public class MantisBreakableProp : Entity
{
    public GameObject originalProp;
    public GameObject crackedProp;
    public GameObject brokenProp;
    public Rigidbody[] brokenPropPieces;
    public bool cracked;
    public bool damageOnHit = false;
    // Where and from where the last hit came, who dealt it and all the damage taken
    public Vector3 damagePos, direction;
    public Entity origin;
    public float damageTaken;

    // A prop takes no side, as the shards do: the player's hits break it
    public override TEAM team
    {
        get
        {
            return TEAM.Neutral;
        }
    }

    /// <summary>
    /// Each hit moves the prop one stage, from whole to cracked and then to broken. Once the broken
    /// prop is active, hits change nothing but are still reported as handled.
    /// </summary>
    public override bool ProcessHitEvent(HitEvent e)
    {
        if(!brokenProp.activeSelf)
        {
            if(damageOnHit)
            {
                damagePos = e.contactPoint;
                // This vector is not normalised. A source standing farther from the contact point
                // gives a longer vector, so the shards fly faster.
                direction = (e.contactPoint - e.source.transform.position);

                origin = e.source.GetComponent<Entity>();
                damageTaken = damageTaken + e.damage;
                UpdateEntity();
            }
            if(!cracked)
            {
                originalProp.SetActive(false);
                crackedProp.SetActive(true);
                cracked = true;
            }
            else
            {
                brokenProp.SetActive(true);
                for(int i = 0;i < brokenPropPieces.Length;i++)
                {
                    brokenPropPieces[i].isKinematic = false;
                    // Shards launch along the stored direction. With damageOnHit off, that field
                    // keeps whatever value it already held.
                    brokenPropPieces[i].velocity = direction * 5f;
                }
            }
        }            

        return true;
    }
}
