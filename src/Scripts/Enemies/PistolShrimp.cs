/*
 * A shrimp crab that shoots on the Attack animation event. It spawns a projectile at its spawn
 * point, aims it at the player with a random yaw error, sets its speed to bulletSpeed, fires both
 * shoot triggers and hops backward by hopForce. A dead shrimp ignores all animation events.
 */
using NaughtyAttributes;
using UnityEngine;

public class PistolShrimp : Crab
{
    [BoxGroup("Shrimp")] public ProjectileEntity arrow;
    [BoxGroup("Shrimp")] public float bulletSpeed;
    [BoxGroup("Shrimp")] public Transform bulletSpawnPoint;
    [BoxGroup("Shrimp")] public float maxAimCorrection;
    [BoxGroup("Shrimp")] public float hopForce;


    public override void AnimationTrigger(int index)
    {
        if (state == CHARACTERSTATE.Dead) return;

        AnimationTriggerBroadcaster.EventType eventType = (AnimationTriggerBroadcaster.EventType)index;

        if (eventType == AnimationTriggerBroadcaster.EventType.Attack)
        {
            ProjectileEntity projectileEntity = Instantiate(arrow, bulletSpawnPoint.position, Quaternion.identity);

            // Records the shrimp as the projectile's owner.
            projectileEntity.bulletOwner = this;

            // Example: with a maxAimCorrection of 10, the shot is rotated by a random angle
            // between -10° and 10° about the shrimp's up axis.
            Quaternion localCorrection = Quaternion.AngleAxis(Random.Range(-maxAimCorrection, maxAimCorrection), transform.up);

            // The aim is measured from the projectile's spawn position, not the shrimp's centre.
            Vector3 distanceForward = Vector3.Normalize(localCorrection * Vector3.Normalize(Player.position - projectileEntity.transform.position));

            projectileEntity.rb.velocity = (distanceForward * bulletSpeed);

            projectileEntity.transform.forward = (distanceForward);


            view.anim.SetTrigger("Shoot");
            view.anim.SetTrigger("Shoot2");

            // Recoil: velocity is pushed backward along the shrimp's facing by hopForce.
            velocity += transform.forward * -hopForce;
        }
    }
}
