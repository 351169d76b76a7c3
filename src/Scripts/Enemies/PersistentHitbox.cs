using System;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;

public class PersistentHitbox : Hitbox
{
    //Instance ids of what this hitbox already hit
    public HashSet<int> hitHealths = new HashSet<int>();

    public override void ConfirmHit(HitEvent e)
    {
        base.ConfirmHit(e);
        // Only targets that are not null are recorded, and only after the base hit is confirmed.
        if (e.target != null) hitHealths.Add(e.target.GetInstanceID());
    }

    public override bool CanHit(Entity otherEntity)
    {
        // Entities at zero health or below are never hit.
        if (otherEntity.health <= 0) return false;

        bool inList = hitHealths.Contains(otherEntity.GetInstanceID());
        //To Make sure forest archer arrows still work. Since they have a hurtbox as their parent GetComponent cannot be used.
        bool inListParent = hitHealths.Contains(otherEntity.gameObject.GetInstanceID());
        // The parent object's id is also checked, so an entity under an already-hit parent is
        // skipped.
        bool inListParentTransform = otherEntity.transform.parent != null && hitHealths.Contains(otherEntity.transform.parent.gameObject.GetInstanceID());

        return !inList && !inListParent && !inListParentTransform;
    }
}
