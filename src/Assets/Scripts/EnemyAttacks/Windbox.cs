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
            Entity e = Entity.GetEntityFromComponent(coll);
            if(e && CanHit(e))
            {
                e.ProcessHitEvent(new HitEvent(){source = this});
            }
        }
    }

	public override bool CanHit(Entity otherEntity)
	{
		return base.CanHit(otherEntity) && !(otherEntity is PlayerBody);
	}
    
public enum WINDDIRECTION
{
    FromCenter,
    Directed
}
}
