using System.Runtime.CompilerServices;
using UnityEngine;

public class Snail : Lobster 
{
	public ExtendStateTimeOnHit extendHitHelper;


	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessHitEvent(HitEvent e)
	{
		if (this.GetState("Shell").initialized)
		{
			if (e.hitbox.hitboxTag == HitboxTag.SPEAR)
			{
				// these should be rolls, shell should not be decrimented
				ExtendStateTimeOnHit(e);
			}
			else
			{
				DecrimentShellHealth(e);
			}
		}

		return true;
	}

}
