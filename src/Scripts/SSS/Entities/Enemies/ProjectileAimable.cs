/*
 * Launches the ProjectileEntity on the same object. Init stores the hit kind and starts a
 * coroutine that waits the delay, then sets the projectile's owner, facing, velocity, homing
 * target (the player, when homing) and launch position and time.
 */
using System.Collections;
using UnityEngine;

public enum HIT { BLUE1 }

// Sends its projectile off along an aim, turned at random by up to angleVariance degrees, its speed kept within velocityRange
public class ProjectileAimable : MonoBehaviour
{
	public HIT hit;

	public void Init(Entity owner, Vector3 velocity, Vector3 aimDirection, Vector2 velocityRange, float angleVariance, HIT hit, bool homing, float delay)
	{
		this.hit = hit;
		StartCoroutine(LaunchRoutine(owner, velocity, aimDirection, velocityRange, angleVariance, homing, delay));
	}

	IEnumerator LaunchRoutine(Entity owner, Vector3 velocity, Vector3 aimDirection, Vector2 velocityRange, float angleVariance, bool homing, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		ProjectileEntity projectile = GetComponent<ProjectileEntity>();
		Vector3 direction = Quaternion.Euler(Random.Range(-angleVariance, angleVariance), Random.Range(-angleVariance, angleVariance), 0f) * aimDirection;
		projectile.enabled = true;
		projectile.source = owner;
		projectile.homingTarget = homing ? Player.instance : null;
		projectile.Facing = direction;
		// Only velocity's length is kept, clamped into the range, and Max keeps a reversed range
		// usable: length 3 in (5, 12) gives 5, and any length in (10, 5) gives 10.
		projectile.body.velocity = direction.normalized * Mathf.Clamp(velocity.magnitude, velocityRange.x, Mathf.Max(velocityRange.x, velocityRange.y));
		projectile.startingPosition = transform.position;
		projectile.timeLaunched = Time.fixedTime;
	}
}
