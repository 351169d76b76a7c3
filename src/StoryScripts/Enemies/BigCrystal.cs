/*
 * An enemy broken only by hits tagged BREAKABLE: such a hit fires onDamaged, spawns breakParticle
 * for one second and calls Die. Die runs the base death, then a coroutine that spawns an umami
 * crystal before destroying the object. It is never focusable, never bounces the player and
 * ignores writes to aggro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigCrystal : Enemy
{
    public GameObject breakParticle;
    public float floorMagnitudeOffset;
    public override bool NeedsUpdate => true;
    public override bool onGround => true;
    /// <summary>
    /// Waits a frame, then orients the crystal from the nearest Ground surface within 2 units of
    /// the body.
    /// </summary>
    public override IEnumerator SpawnUmamiCrystalRoutine(Vector3 offset, bool playSFX)
    {
        yield return null;
        offset.y+=1.3f;
        Vector3 goodUp = Vector3.up;
        if(rb)
        {
            Collider[] colliders = Physics.OverlapSphere(rb.position, 2, LayerMask.GetMask("Ground"));
            
            
            // Search radius and best distance so far; only a collider closer than 2 can set the
            // direction.
            float num = 2f;
            foreach (Collider collider in colliders)
            {
                Vector3 closestPoint = collider.ClosestPoint(rb.position);
                float dist = Vector3.Distance(closestPoint, rb.position);
                print("Dist: "+ dist);
                if(dist < num)
                {
                    
                    Vector3 direction = groundDetector.transform.position + floorMagnitudeOffset*(groundDetector.transform.rotation * -Vector3.up) - closestPoint;
                    // Points from a spot floorMagnitudeOffset below the ground detector toward the
                    // closest surface point.
                    goodUp = -direction;
                    num = dist;
                }
            }
            
            // With a body, the incoming offset is replaced; with no Ground hit it becomes (0, 1.3,
            // 0). Without a body, Die's transform.up * 1.07 is passed on with 1.3 added to y.
            offset = goodUp.normalized*1.3f;
        }
        base.SpawnUmamiCrystal(offset, goodUp, playSFX);
    }

    public override SpearTech.SPEARHITTYPE spearableType => SpearTech.SPEARHITTYPE.Empowered;

    public override bool ProcessHitEvent(HitEvent e)
    {
        

        // Hits are ignored once dead is set, so the crystal cannot break twice.
        if(e.hitboxTag==HitboxTag.BREAKABLE && !dead)
        {
            onDamaged?.Invoke(e);
            GameObject particle = Instantiate(breakParticle,transform.position + transform.up*1.3f,transform.rotation);
            Destroy(particle, 1);
            Die(e);
            return true;
        }
        return false;
    }
    
    public override void PhysicsUpdate()
    {
        
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);
        StartCoroutine(SpawnThenDestroyRoutine(transform.up*1.07f,true));
    }

    private IEnumerator SpawnThenDestroyRoutine(Vector3 offset, bool playSFX)
    {
        yield return StartCoroutine(SpawnUmamiCrystalRoutine(offset,playSFX));
        Destroy(gameObject);
    }

    public override bool canBeFocused => false;

    public override bool bouncePlayer => false;

    public override bool aggro { get=>false;set{} }
    
}
