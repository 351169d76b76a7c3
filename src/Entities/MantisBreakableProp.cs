using UnityEngine;

public class MantisBreakableProp : Entity
{
    public GameObject originalProp;
    public GameObject crackedProp;
    public GameObject brokenProp;
    public Rigidbody[] brokenPropPieces;
    public bool cracked;
    public bool damageOnHit = false;

    public override bool ProcessHitEvent(HitEvent e)
    {
        if(!brokenProp.activeSelf)
        {
            if(damageOnHit)
            {
                damagePos = e.position;
                direction = (e.position - e.sourcePosition);

                origin = e.source.GetComponent<Entity>();
                damageTaken = damageTaken + e.damageAmount;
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
                    brokenPropPieces[i].velocity = direction * 5f;
                }
            }
        }            

        return true;
    }
}
