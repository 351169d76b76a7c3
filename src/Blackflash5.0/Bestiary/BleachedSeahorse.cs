/*
 * An enemy built on Crab that turns animation event indices into physics hops along its own
 * forward or sideways axes, each scaled by hopForce.
 */
using UnityEngine;
using NaughtyAttributes;

public class BleachedSeahorse : Crab {
    [BoxGroup("Seahorse")] public ProjectileEntity bubble;
    [BoxGroup("Seahorse")] public float pillSpeed = 14;
    [BoxGroup("Seahorse")] public Transform arrowSpawnPoint;
    [BoxGroup("Seahorse")] public float maxAimCorrection = 30;
    [BoxGroup("Seahorse")] public float hopForce = 33;


    public override void Start() {
        base.Start();
    }

    public override void AnimationTrigger(int index) {
        // The base Crab handling runs first for every index, so this override only adds the hops.
        base.AnimationTrigger(index);

        /*
         0 - HopForward
         1 - HopRight
         2 - HopLeft
        */

        if(index == 0){
            PhysicsJump(transform.forward * hopForce);
        }
        else if (index == 1){
            PhysicsJump(transform.right * hopForce);
        }
        else if (index == 2){
            PhysicsJump(-transform.right * hopForce);
        }
        else {
            // Any other index is logged with this object as context.
            Debug.LogError($"No AnimationTrigger @ {index}.", this);
        }
    }
}
