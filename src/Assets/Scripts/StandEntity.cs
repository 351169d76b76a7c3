/*
 * A projectile set up from code: SetParameters gives its speed and homing flag, and SetLeadEntity
 * gives its leader.
 */
using UnityEngine;

//A wave sent out and led by an entity
public class StandEntity : ProjectileEntity
{
    public Entity lead;
    public Transform wave;
    public bool blipEffect;
    public bool hasFriction;
    public bool homing;

    public void SetParameters(float speed, bool homing)
    {
        defaultSpeed = speed;
        this.homing = homing;
    }

    public void SetLeadEntity(Entity leadEntity)
    {
        lead = leadEntity;
        source = leadEntity;
        // Registered so that StandMaster.DeactivateStand can destroy it together with its lead;
        // this needs a StandMaster in the scene.
        StandMaster.instance.allActiveStandEntities.Add(this);
    }
}
