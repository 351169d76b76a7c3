/*
 * Bubble entity that always bounces the player and dies lifetime seconds after it is enabled. On
 * death it spawns a pooled explosion, then runs normal entity death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using FMODUnity;
using TheWaterfleas;

public class BubbleEntity : Entity
{
	public float floatSpeed;
	public GameObject explosion;
	public float lifetime = 5.0f;
	public AnimationCurve scaleCurve;

	public override bool bouncePlayer
	{
		get { return true; }
	}

	public override void OnEnable()
	{
		StartCoroutine(DieRoutine());
	}

	public IEnumerator DieRoutine()
	{
		yield return new WaitForSeconds(lifetime);
		Die(new HitEvent());
	}
	
	public override void Die(HitEvent killEvent)
	{ 
		float timer = 0;
		float original = Vector3.Distance(transform.position, killEvent.contactPoint);
		while (timer < original)
		{
			// Scale comes from scaleCurve, read at the entity's relative distance to the contact
			// point, multiplied by the hit's damage, three and the fixed timestep.
			transform.localScale = scaleCurve.Evaluate(1 - (Vector3.Distance(transform.position, killEvent.contactPoint) / original)) * killEvent.damage * 3 * Time.fixedDeltaTime * Vector3.one;
			timer += 15 * Time.fixedDeltaTime;
		}
		PooledObject.InstantiateWithParent(explosion, transform.position, transform.rotation);
		base.Die(killEvent);
	}
}
