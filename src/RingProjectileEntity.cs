/*
 * Each physics step turns the hitbox pivot 2.5° and sweeps, without the base lifetime or range
 * checks.
 */
using Steamworks;
using Unity.Mathematics;
using UnityEngine;

public class RingProjectileEntity : ProjectileEntity
{
    public Transform hitboxRotator;
    
   public override void FixedUpdate()
   {
        hitboxRotator.Rotate(Vector3.up, 2 * 1.25f, Space.Self);

        TrySpherecast();
   }
}
