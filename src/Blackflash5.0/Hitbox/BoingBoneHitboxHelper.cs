/*
 * Moves a list of hitboxes onto target bones each LateUpdate. When one touches a hurtbox, it
 * registers a hit on the owning enemy, plays a sound and sticks the hitbox to that hurtbox. While
 * the parent entity is inactive, it only turns enabled hitboxes' colliders off.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoingBoneHitboxHelper : MonoBehaviour {
    public List<LockPositionAndRotationFixed> positionLockers;
    public Dictionary<LockPositionAndRotationFixed, Transform> lockersToParents;
    public bool initialized;
    public Entity entity;

    public void OnEnable(){
        if(initialized){ return; }

        initialized = true;
        
        // The map is built once per component, and a locker listed twice would make Add throw.
        lockersToParents = new();
        foreach(LockPositionAndRotationFixed locker in positionLockers){
            lockersToParents.Add(locker, locker.transform.parent);
        }
    }

    public void LateUpdate(){
        if(!GetComponentInParent<Entity>().isActiveAndEnabled){
            foreach(LockPositionAndRotationFixed locker in positionLockers){
                if(locker.hitbox.enabled){
                    locker.hitbox.DisableCollider();
                }
            }

            return;
        }

        foreach(LockPositionAndRotationFixed locker in positionLockers){
            // skipFrame counts down every frame, so a locker set to 3 is skipped twice and handled
            // on the third frame.
            locker.skipFrame-=1;

            if(locker.skipFrame > 0){
                continue;
            }

            if(locker.hitbox.enabled){
                // The pose is copied only while the hitbox is enabled, but the hurtbox check runs
                // either way.
                locker.transform.position = locker.target.position;
                locker.transform.rotation = locker.target.rotation;
            }

            if(locker.hitbox.CheckHurtboxCollision(out HitEvent e, out _)){

                Debug.Log("Hit");

                Vector3 sourcePos = e.GetSourcePosition(out bool found);
                (entity as Enemy).RegisterHitEvent(new HitEvent(
                    sourcePos,
                    9f,
                    1,
                    HitEvent.DamageContext.GENERAL,
                    EntityV2.GenericSender.instance
                ));


                AudioObject ao = AudioManager.instance.CreateAudioObject("HermitShot", entity.transform.position, entity.transform, false);
                ao.RandomizePitch(0.5f, 1.5f);
                ao.Play();

                locker.transform.position = e.hurtbox.transform.position;
                // Parenting keeps the hitbox on the hurtbox as it moves.
                locker.transform.parent = e.hurtbox.transform;
            }
        }
    }
}
