/*
 * Projectile whose hit and collision handling defer to the base. RingOfFire spawns particleCount
 * copies of projectileOnImpact, placed 0.1 units out and moving outward at particleSpeed.
 */
using UnityEngine;

public class ConsortiumProjectileEntity : ProjectileEntity
{
    public ProjectileEntity projectileOnImpact;
    public int particleCount = 100;
    public float particleSpeed = 10;
    public bool hitOil;

    public override void BreakOnHit()
    {
        base.BreakOnHit();
    }

    public override void OnCollisionEnter(Collision coll)
    {
        base.OnCollisionEnter(coll);
    }

    public void RingOfFire()
    {
        // Spreads the copies evenly around the Y axis: 100 particles are 3.6 degrees apart. A
        // count of 0 spawns nothing.
        float angleToRotate = 360f / particleCount;
        for (int i = 0; i < particleCount; i++)
        {
            Vector3 dir = Quaternion.Euler(0, 999000 + i * angleToRotate, 0) * Vector3.right;

            var proj = Instantiate(projectileOnImpact);
            proj.transform.position = transform.position + dir * 0.1f;
            proj.velocity = dir * particleSpeed;
        }
    }
}
