/*
 * A crab that attacks by summoning crystal prefabs on terrain around or toward its aggro target.
 * SlamTrigger rings the target with spokes of crystals. PreThrowTrigger raycasts from the focus
 * point to the target and lays a line of crystals across the surface it hits. Most placements cast
 * a short ray down from 2.5 units above to snap the crystal to the ground and align it to the hit
 * normal. Every crystal gets a ShatterCrystal coroutine that destroys it after a random lifetime
 * and leaves a break particle, and both triggers then disable LookAtTarget.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class CrystalCrab : Crab
{
    [BoxGroup("Crystal Crab")]
    public GameObject crystalSummon;
    [BoxGroup("Crystal Crab")]
    public int crystalSlam_Count;
    [BoxGroup("Crystal Crab")]
    public float crystalSlam_Radius;
    /// <summary>
    /// x and y are the minimum and maximum lifetime in seconds, fed to Random.Range.
    /// </summary>
    [BoxGroup("Crystal Crab")]
    public Vector2 crystalLifetime;
    [BoxGroup("Crystal Crab")]
    public float crystalLine_Distance;
    [BoxGroup("Crystal Crab")] 
    public GameObject crystalBreakParticle;

    /// <summary>
    /// Holds the throw raycast; SummonCrystalLines reads its point and normal, so PreThrowTrigger
    /// must fill it first.
    /// </summary>
    public RaycastHit raycastHit;
    
    public void SlamTrigger()
    {
        if(!aggroTarget) return;
        
        SummonCrystalCircle(crystalSlam_Radius);
        GetComponent<LookAtTarget>().enabled = false;
    }

    public void PreThrowTrigger()
    {
        if(!aggroTarget) return;
        
        Vector3 pos = focusTransform.position;
        Vector3 direction = (aggroTarget.transform.position - pos).normalized;

        // Unlimited range toward the target; a miss spawns nothing but still turns off
        // LookAtTarget.
        bool hitSomething = Physics.Raycast(pos, direction, out raycastHit, Mathf.Infinity, GameManager.GetTerrainDetectionLayermask());
        

        if (hitSomething)
        {
            // The cross of the aim and the surface normal lies in the surface, perpendicular to
            // the aim.
            Vector3 newDir = Vector3.Cross(direction, raycastHit.normal);
            // Signed angle from that in-surface direction to world up about the aim, minus 90;
            // positive results are mirrored, so 30 becomes 150 while -30 stays.
            float angle = Vector3.SignedAngle(newDir, Vector3.up, direction) - 90f;
            if (angle > 0)
            {
                angle = 180f - angle;
            }
            
            // A normal with negative y, a downward-facing surface, flattens the lines to the
            // horizontal plane.
            SummonCrystalLines(crystalLine_Distance, angle, raycastHit.normal.y < 0);
        }
        
        GetComponent<LookAtTarget>().enabled = false;
    }

    public void SummonCrystalLines(float distance, float relativeAngle, bool horizontalLines)
    {
        // The loop runs i = 1 to 5, giving up to five crystals on each side plus the centre one,
        // 11 in all.
        const int lines = 6; //per side
        
        // Rotating the hit normal by relativeAngle about world up gives the line direction.
        Vector3 hitReverse = Quaternion.AngleAxis(relativeAngle, Vector3.up) * raycastHit.normal;
        
        GameObject centerCrystal = Instantiate(crystalSummon, raycastHit.point, Quaternion.identity);
        centerCrystal.transform.up = raycastHit.normal;
        StartCoroutine(ShatterCrystal(centerCrystal, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
        
        if(horizontalLines) hitReverse = new Vector3(hitReverse.x, 0, hitReverse.z).normalized;
        for (int i = 1; i < lines; i++)
        {
            // Steps of distance / 6: distance 12 puts crystals 2, 4, 6, 8 and 10 units out each
            // way, never the full distance.
            Vector3 newPos = raycastHit.point - hitReverse * ((distance / lines) * i);
            Vector3 newPosOppo = raycastHit.point + hitReverse * ((distance / lines) * i);
            // The probe starts 2.5 above and reaches 5 down, so ground more than 2.5 below the
            // line point gets no crystal.
            if(Physics.Raycast(newPos + (Vector3.up * 2.5f), Vector3.down, out var newHit,5f, GameManager.GetTerrainDetectionLayermask()))
            {
                GameObject newCrystal = Instantiate(crystalSummon, newHit.point, Quaternion.identity);
                newCrystal.transform.up = newHit.normal;
                
                // Random spin about its own up axis so neighbouring crystals differ.
                newCrystal.transform.Rotate(newCrystal.transform.up, Random.Range(0, 360));

                StartCoroutine(ShatterCrystal(newCrystal, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
            }
            if(Physics.Raycast(newPosOppo + (Vector3.up * 2.5f), Vector3.down, out var newHitOppo,5f, GameManager.GetTerrainDetectionLayermask()))
            {
                GameObject newCrystal = Instantiate(crystalSummon, newHitOppo.point, Quaternion.identity);
                newCrystal.transform.up = newHitOppo.normal;
                
                newCrystal.transform.Rotate(newCrystal.transform.up, Random.Range(0, 360));

                StartCoroutine(ShatterCrystal(newCrystal, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
            }
        }
    }

    public void SummonCrystalCircle(float radius)
    {
        const int circles = 4; // + center

        // Angle between spokes: 8 crystals give 45 degrees. A count of 0 skips the loop and leaves
        // only the centre crystal.
        float section = 360f / crystalSlam_Count;
        GameObject centerCrystal = Instantiate(crystalSummon, aggroTarget.transform.position, Quaternion.identity);
        StartCoroutine(ShatterCrystal(centerCrystal, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
        
        for (int i = 0; i < crystalSlam_Count; i++)
        {
            // Spokes are measured from the crab's forward direction.
            Vector3 direction = Quaternion.AngleAxis(section * i, Vector3.up) * transform.forward;
            
            // Ray normalizes the upward direction; the cast below reaches 100 units from the ring
            // point.
            Ray newRay = new Ray(aggroTarget.transform.position - (direction * radius), Vector3.up * 50);
            bool hasFinalHit = Physics.Raycast(newRay, out RaycastHit finalHit, 100, GameManager.GetTerrainDetectionLayermask());
            
            DrawExtentions.Wait(5);
            // j runs 1 to 3, giving three inner crystals per spoke plus the ring crystal.
            for (int j = 1; j < circles; j++)
            {
                // Fractions j²/16 from ring to target are 1/16, 4/16 and 9/16, so gaps widen
                // toward the target.
                float lerpScale = j * j; // Exponential scaling
                float totalLerpScale = circles * circles;

                Vector3 newPos = Vector3.Lerp(aggroTarget.transform.position - (direction * radius), aggroTarget.transform.position, lerpScale / totalLerpScale);
                
                if(Physics.Raycast(newPos + (Vector3.up * 2.5f), Vector3.down, out var newHit,5f, GameManager.GetTerrainDetectionLayermask()))
                {
                    GameObject newCrystal = Instantiate(crystalSummon, newHit.point, Quaternion.identity);
                    newCrystal.transform.up = newHit.normal;
                    
                    newCrystal.transform.Rotate(newCrystal.transform.up, Random.Range(0, 360));

                    StartCoroutine(ShatterCrystal(newCrystal, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
                }
            }

            // A spoke whose upward ray hits nothing gets no ring crystal.
            if (!hasFinalHit) continue;

            // The spoke at floor(count / 2) gets its ring crystal without the random spin; for an
            // even count it points opposite spoke 0.
            if (i == Mathf.FloorToInt(crystalSlam_Count * 0.5f))
            {
                Vector3 finalPos = finalHit.point;
                GameObject finalCrystal = Instantiate(crystalSummon, finalPos, Quaternion.identity);
                finalCrystal.transform.up = finalHit.normal;
                StartCoroutine(ShatterCrystal(finalCrystal, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
            }
            else
            {
                Vector3 finalPos = finalHit.point;
                GameObject clone = Instantiate(crystalSummon, finalPos, Quaternion.identity);
                clone.transform.up = finalHit.normal;
                    
                clone.transform.Rotate(clone.transform.up, Random.Range(0, 360));

                StartCoroutine(ShatterCrystal(clone, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
            }
        }
    }

    /// <summary>
    /// Places one upright crystal exactly at the point, without ground snapping.
    /// </summary>
    public void SummonCrystal(Vector3 position)
    {
        GameObject newCrystal = Instantiate(crystalSummon, position, Quaternion.identity);
        newCrystal.transform.up = Vector3.up;
        StartCoroutine(ShatterCrystal(newCrystal, Random.Range(crystalLifetime.x, crystalLifetime.y), crystalBreakParticle));
    }


    public IEnumerator ShatterCrystal(GameObject crystal, float lifetime, GameObject breakParticle)
    {
        // The crystal must still exist when the wait ends, since its transform is read for the
        // particle.
        yield return new WaitForSeconds(lifetime);
        
        AudioManager.PlayOneShot("event:/SFX/Enemies/CrystalDestroy");
        GameObject splatter = Instantiate(breakParticle, crystal.transform.position, Quaternion.identity);
        // The break particle takes the crystal's orientation.
        splatter.transform.up = crystal.transform.up;
        Destroy(crystal);
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);
        Debug.Log($"{this} Runs base.Die(killEvent)", this);
    }
}
