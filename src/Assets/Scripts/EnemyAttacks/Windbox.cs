/*
 * Acts as a hitbox that hits once on entry, or, when persistent, sends a fresh hit event on every
 * physics step an entity stays inside. CanHit rejects the player on top of the base checks.
 */
using NaughtyAttributes;
using UnityEngine;

public class Windbox : Hitbox
{
    public bool persistent = false;

    public override void OnTriggerEnter(Collider coll)
    {
        if(!persistent)
            base.OnTriggerEnter(coll);
    }

    public void OnTriggerStay(Collider coll)
    {
        if(persistent)
        {
            Entity e = coll.GetComponentInParent<Entity>();
            if(e && CanHit(e))
            {
                e.ProcessHitEvent(new HitEvent(this));
            }
        }
    }

	public override bool CanHit(Entity otherEntity)
	{
		return base.CanHit(otherEntity) && !(otherEntity is Player);
	}
    
public enum WINDDIRECTION
{
    FromCenter,
    Directed
}
}
