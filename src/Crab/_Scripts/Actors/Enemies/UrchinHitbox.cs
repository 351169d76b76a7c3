/*
 * A hitbox whose knockback starts from the urchin's position, and which reruns the trigger-enter
 * hit logic on every stay frame of a contact.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UrchinHitbox : StaticHitbox
{
	public Transform urchin;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ConfirmHit(HitEvent e)
	{
		base.ConfirmHit(e);

		e.knockbackFromPosition = urchin.position;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnTriggerEnter(Collider coll)
	{
		base.OnTriggerEnter(coll);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnTriggerStay(Collider coll)
	{		
		base.OnTriggerEnter(coll);
	}
}
