/*
 * A neutral pillar that counts melee and ranged hits and plays breakSFX on each one. On the second
 * such hit, it releases its broken pieces into the scene and deactivates itself.
 */
using UnityEngine;

public class BreakablePillar : Entity
{

    public GameObject brokenPiecesHolder;
    public Rigidbody[] brokenPieces;

    public string breakSFX;

    public int hits;

    // A prop takes no side, as the shards do: the player's hits break it
    public override TEAM team
    {
        get
        {
            return TEAM.Neutral;
        }
    }

    public override bool ProcessHitEvent(HitEvent e)
    {
        if (e.damageType == HitEvent.DAMAGETYPE.RANGED || e.damageType == HitEvent.DAMAGETYPE.MELEE)
        {
            hits++;
            // Only the exact count of 2 breaks it; after that the object is inactive.
            if (hits == 2)
            {
                // Fills brokenPieces from the holder's children only when the array is empty; a
                // child without a Rigidbody leaves a null entry.
                if (brokenPieces.Length == 0)
                {
                    brokenPieces = new Rigidbody[brokenPiecesHolder.transform.childCount];
                    for (int i = 0; i < brokenPiecesHolder.transform.childCount; i++)
                    {
                        brokenPieces[i] = brokenPiecesHolder.transform.GetChild(i).GetComponent<Rigidbody>();
                    }
                }

                brokenPiecesHolder.SetActive(true);
                // The holder is unparented before this object is deactivated, because deactivating
                // a parent would also hide the pieces.
                brokenPiecesHolder.transform.SetParent(null);

                gameObject.SetActive(false);
            }

            AudioManager.PlayOneShot(breakSFX, transform.position);


            return true;
        }

        return false;
    }
}
