using System.Collections.Generic;
using UnityEngine;

// A strike from above: it marks its spot for warnDuration, then hits every entity within hitRadius once and is gone
public class OrbitalLaser : MonoBehaviour
{
	public Entity owner;
	public float warnDuration;
	public float hitRadius;
	public float damage = 1f;
	public float timer;

	public void OnEnable()
	{
		timer = 0f;
	}

	public void Update()
	{
		timer += Time.deltaTime;
		if (timer < warnDuration)
			return;
		HashSet<Entity> hit = new HashSet<Entity>();
		foreach (Collider c in Physics.OverlapSphere(transform.position, hitRadius))
			if (Entity.TryGetEntityFromCollider(c, out List<Entity> entities))
				foreach (Entity e in entities)
					if (e != owner && hit.Add(e))
						e.RegisterHitEvent(new HitEvent(owner, e, null) { damage = damage, contactPoint = e.transform.position });
		enabled = false;
		gameObject.SetActive(false);
	}
}
