using System.Runtime.CompilerServices;
using UnityEngine;

public class Snail : Lobster 
{
	public ExtendStateTimeOnHit extendHitHelper;
	public float shellHealth = 30f;

	// The shell takes the hit; once broken the snail leaves its shell state
	public void DecrimentShellHealth(HitEvent e)
	{
		shellHealth -= e.damage;
		// shellHealth is not clamped, so once it reaches zero every later non-spear hit calls
		// ExitState again.
		if (shellHealth <= 0f && extendHitHelper != null) extendHitHelper.state.ExitState();
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessHitEvent(HitEvent e)
	{
		// The shell only absorbs hits while the state named "Shell" is active. The method returns
		// true whatever the shell does.
		if (states.Find(s => s.name == "Shell")?.IsActiveState() == true)
		{
			if (e.hitbox.hitboxTag == HitboxTag.SPEAR)
			{
				// these should be rolls, shell should not be decrimented
				extendHitHelper.Extend();
			}
			else
			{
				DecrimentShellHealth(e);
			}
		}

		return true;
	}

}
