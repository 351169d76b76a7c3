/*
 * After the base grab, it moves grabCameraParent to the grabbed body's bounds point nearest this
 * hitbox, matches the entity's rotation and makes the entity its child.
 */
using UnityEngine;

public class BobbitGrabHitbox : Hitbox {
    public Transform grabCameraParent;
    public override void ActivateGrab(Entity grabbedEntity, bool forceStealShell = false){
        base.ActivateGrab(grabbedEntity, forceStealShell);

        grabbedEntity.transform.parent = null;
        grabCameraParent.position = grabbedEntity.body.ClosestPointOnBounds(transform.position);
        grabCameraParent.rotation = grabbedEntity.transform.rotation;
        grabbedEntity.transform.parent = grabCameraParent;
    }
}
