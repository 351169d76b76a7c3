using UnityEngine;

public partial class StaticHitbox : MonoBehaviour
{
	public enum VISUAL { NORMAL, METER }

	[NaughtyAttributes.BoxGroup("Stats")]
	public bool weakPoint;

	[NaughtyAttributes.BoxGroup("Stats")]
	public bool parryable;

	public VISUAL visual;

	public HitEvent.HITTYPE hitType = HitEvent.HITTYPE.HITTER;

	[NaughtyAttributes.BoxGroup("DataStats")]
	public float knockbackUp;

	// The last hit this hitbox dealt
	public HitEvent hitEvent;

	// Raised for every hit this hitbox deals
	public System.Action<HitEvent> OnHit;

	public Entity attacker { get { return entity; } }

	// A hitbox hits the entity it overlaps: the event goes to the victim, which processes it in its late update
	public bool RegisterHit(Entity victim)
	{
		if (!CanHit(victim))
			return false;

		HitEvent e = new HitEvent(entity, victim, this);
		e.contactPoint = collider != null ? collider.ClosestPoint(victim.transform.position) : transform.position;
		ConfirmHit(e);
		e.ProcessMultipliers();
		hitEvent = e;
		CacheHitEntity(victim);
		victim.RegisterHitEvent(e);
		OnHit?.Invoke(e);
		(entity as Enemy)?.onHitboxSuccess.Invoke(e);
		if (entity is Enemy && victim is Enemy && EventManager.instance)
			EventManager.instance.onEnemyHitAnother.Invoke((Enemy)entity);
		PlayFX();

		if (selfKnockback > 0.0f && entity != null)
			entity.TakeSelfKnockback(victim, selfKnockback, selfKnockbackCancelsLunge);
		return true;
	}

	public bool ProcessHitterAndReceiverEntities(Entity victim)
	{
		// A dead character is not hit again; a prop, whose health nothing sets, still is
		if (victim == null || victim == entity || (victim.dead && victim is Character))
			return false;

		Hurtbox hurtbox = victim.GetComponentInChildren<Hurtbox>();
		if (hurtbox != null && (!hurtbox.hurtboxActive || (entity != null && !hurtbox.HitAllowed(entity))))
			return false;

		return canHitFriendlies || entity == null || entity.IsHostile(victim);
	}

	public void Clear()
	{
		foreach (var kvp in hitEntities)
			kvp.Key.hitboxes.Remove(this);
		hitEntities.Clear();
	}

	// Rotates a local direction by the hitbox, leaning towards the attacker's facing
	public static Vector3 SoftlyOrientedVector(Quaternion hitboxRotation, Vector3 localDirection, Quaternion attackerRotation)
	{
		return Quaternion.Slerp(hitboxRotation, attackerRotation, 0.5f) * localDirection;
	}
}
