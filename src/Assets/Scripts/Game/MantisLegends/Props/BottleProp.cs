/*
 * A neutral prop that breaks on any hit while damageOnHit is set. It swaps the intact model for
 * the broken one, pushes the shards outward, spawns their render properties and hides the shards
 * after about two seconds. Such hits return true even when either model is missing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BottleProp : Entity
{
    public GameObject originalBottle;
    public GameObject brokenBottle;
    public Rigidbody[] brokenBottlePieces;
    public DynamicRenderProperties[] brokenBottleProperties;

    public bool damageOnHit;

    public override bool NeedsUpdate => true;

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
        if (damageOnHit)
        {
            if (originalBottle != null && brokenBottle != null)
            {
                originalBottle.SetActive(false);
                brokenBottle.SetActive(true);

                foreach (Rigidbody rigidbody in brokenBottlePieces)
                {
                    // The impulse grows with the offset from the bottle's centre: a shard 0.1
                    // units away gets a magnitude of 2.2, and farther shards get more.
                    rigidbody.AddForce((rigidbody.transform.position - transform.position) * 22f, ForceMode.Impulse);
                }
                
                foreach (DynamicRenderProperties prop in brokenBottleProperties)
                {
                    if (prop != null)
                        prop.SpawnDynamicRenderProperties();
                }

                StartCoroutine(DespawnPieces());
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Each frame for two seconds, every shard's scale is multiplied by one random factor between
    /// 0.95 and 1.05. Because the factor compounds from frame to frame, the scale drifts. After
    /// that, the shards are deactivated.
    /// </summary>
    public IEnumerator DespawnPieces()
    {
        float startTime = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad - startTime <= 2f)
        {
            float randomRange = Random.Range(0.95f, 1.05f);
            
            foreach (Rigidbody rigidbody in brokenBottlePieces)
            {
                rigidbody.transform.localScale = randomRange * rigidbody.transform.localScale;
            }
            
            yield return null;
        }
        
        foreach (Rigidbody rigidbody in brokenBottlePieces)
        {
            rigidbody.gameObject.SetActive(false);
        }
    }
}
