/*
 * A hitbox for a player-owned attack that connects only at or above minimumVelocityToHit, with its
 * damage and hit weight taken from the player's speed.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;

public class VelocityBasedHitbox : StaticHitbox
{
	public float minimumVelocityToHit;

	public Vector2 minMaxVelocity;
	public Vector2 minMaxDamage;
	public AnimationCurve damageCurve;

	public float[] velocityWeightThresholds;

	public override float damageData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// damageCurve maps speed to a factor, and Lerp clamps that factor to 0-1 between
			// minMaxDamage x and y.
			float normalized = damageCurve.Evaluate((entity as Player).body.velocity.magnitude);
			float lerpedDmg = Mathf.Lerp(minMaxDamage.x, minMaxDamage.y, normalized);
			return lerpedDmg;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// No need to set damage here
		}
	}

	public override HITWEIGHT hitWeightData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			float velocity = (entity as Player).body.velocity.magnitude;
			// Thresholds are checked from the highest down. With {2, 5, 9} and a speed of 6, index
			// 1 passes first and gives the HITWEIGHT of value 2; at a speed of 2 or less, the
			// result is NONE.
			for (int i = velocityWeightThresholds.Length - 1; i >= 0; i--)
			{
				if (velocity > velocityWeightThresholds[i])
				{
					return (HITWEIGHT)i + 1;
				}
			}
			
			return HITWEIGHT.NONE;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// No need to set hitweight here
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnTriggerEnter(Collider coll)
	{
		if ((entity as Player).body.velocity.magnitude >= minimumVelocityToHit)
		{
			base.OnTriggerEnter(coll);
		}
	}
}
