/*
 * Makes a neutral entity explode once. The first hit it processes spawns the explosion prefab,
 * either at once with a KillZone set from the hit's damage and knockback, or after waitTime
 * seconds with a KillZone set from the prop's own child Hurtbox. Every path marks exploded and
 * disables the physical colliders.
 */
using DG;
using DG.Tweening;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ExplosiveProp : Entity
{
    public float hitEventKnockbackMultiplier = 1;

    public bool aggroEnemy = true;
    public Crab enemyToAggro;

    [BoxGroup("Explosion")] public GameObject explosion;
    // If not set, will use this transform
    [BoxGroup("Explosion")] public Transform explosionPosition;
    /// <summary>
    /// If 0, instantly explodes
    /// </summary>
    [BoxGroup("Explosion")] public float waitTime = 0;
    public bool exploded = false;
    public Hurtbox hurtbox { get { return GetComponentInChildren<Hurtbox>(true); } }

    public void IgnoreCollision(bool ignore)
    {
        foreach (Collider c in physicalColliders) c.enabled = !ignore;
    }

    // A prop takes no side, as the shards do: the player's hits break it
    public override TEAM team
    {
        get
        {
            return TEAM.Neutral;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessHitEvent(HitEvent e)
    {
        if (!exploded)
        {
            Explode(e);

            return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Explode(HitEvent e)
    {
        if (waitTime <= 0)
        {
            GameObject newExplosion = Instantiate(explosion, explosionPosition != null ? explosionPosition.position : transform.position, Quaternion.identity);
            KillZone kz = newExplosion.GetComponentInChildren<KillZone>();
            // Example: a hit knockback of magnitude 4 and a multiplier of 1.5 give 6, and the
            // point handed on lies 6 units from the contact point along the knockback direction.
            float knockback = e.knockback.magnitude * hitEventKnockbackMultiplier;
            kz.Init(e.damage, knockback, e.knockbackScale * hitEventKnockbackMultiplier, e.contactPoint + (e.knockbackDirection * knockback));

            exploded = true;

            IgnoreCollision(true);
        }
        else
        {
            // Set before the wait, so hits that arrive during the delay are refused and cannot
            // start a second routine.
            exploded = true;
            StartCoroutine(ExplodeRoutine());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator ExplodeRoutine()
    {
        yield return new WaitForSeconds(waitTime);

        GameObject newExplosion = Instantiate(explosion, explosionPosition != null ? explosionPosition.position : transform.position, Quaternion.identity);
        // This path uses the prop's own hurtbox owner and data rather than the triggering hit, and
        // the null-conditional skips Init when the prefab has no KillZone.
        newExplosion.GetComponentInChildren<KillZone>()?.Init(hurtbox.rootEntity, hurtbox.data);

        exploded = true;

        IgnoreCollision(true);
    }

    [ButtonAttribute]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Break()
    {
        // Editor button that detonates at once in the same way as the delayed path, without
        // checking exploded.
        GameObject newExplosion = Instantiate(explosion, explosionPosition != null ? explosionPosition.position : transform.position, Quaternion.identity);
        newExplosion.GetComponentInChildren<KillZone>()?.Init(hurtbox.rootEntity, hurtbox.data);

        exploded = true;

        IgnoreCollision(true);
    }
}
