/*
 * Makes the enemy circle its aggro target while aiming at it, for a random time within
 * minMaxStrafeTime. Each frame, GetStrafeVector gives a sideways direction on a side chosen once
 * by coinflip, blended with a pull toward the target, and the NavMesh agent moves along it. The
 * state ends early through ExitState on the active state after more than two seconds of near-zero
 * velocity, or when the grounded, unstunned player is within returnToIdleDistance.
 * chaseSpeedMultiplier is swapped for speedMultiplier during the strafe and restored when it times
 * out; OnBreak resets it to 1 instead.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class StrafeState : EnemyState
{
	public Vector2 minMaxStrafeTime;
	public float minEntryDistance;
	public float maxEntryDistance;
	public AIState idleState;
	public float returnToIdleDistance;
	public float delayOnEnd;
	public float speedMultiplier;
	public float currentNotMovingTime;
	public Vector3 previousStaticPosition;
	public bool lookInStrafeDirection;
	public float ledgeAvoidanceHeight;
	public float ledgeAvoidanceDistance;
	public bool wasHit;
	public int coinflip;

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		// Appends the chosen side, 0 or 1, to the base text.
		return base.ToString() + " " + coinflip;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override IEnumerator UpdateStateRoutine() {
		float strafeTime = Random.Range(minMaxStrafeTime.x, minMaxStrafeTime.y);
		// Saved so the original multiplier can be put back when the strafe time runs out.
		float speedMod = enemy.chaseSpeedMultiplier;
		enemy.chaseSpeedMultiplier = speedMultiplier;  
		enemy.forceAimAtTarget = true;

		//coinflip to determine which side you strafe to.
		coinflip = Random.Range(0, 2);

		while (strafeTime > 0f) {
			Vector3 strafeVector = GetStrafeVector(coinflip);
			enemy.agent.Move(strafeVector * enemy.agent.speed * Time.deltaTime);
			// Time accumulates while agent speed stays under 0.1 and resets on any movement; it is
			// not reset on entry.
			if (enemy.agent.velocity.magnitude < 0.1f) {
				currentNotMovingTime += Time.deltaTime;
			} else currentNotMovingTime = 0f;
			if (currentNotMovingTime > 2f) {
				if (enemy.activeAIState != null) {
					enemy.activeAIState.ExitState();
				}
			}
			if (Player.instance.onGround && !Player.instance.stunned) {
				float dist = Vector3.Distance(enemy.transform.position.XZ(), enemy.aggroTargetPosition.XZ());
				if (dist < returnToIdleDistance) {
					enemy.activeAIState.ExitState();
				}
			}
			strafeTime -= Time.deltaTime;
			yield return null;
		}
		enemy.chaseSpeedMultiplier = speedMod;
		yield return new WaitForSeconds(delayOnEnd);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override bool StateIsValid() {
		return Vector3.Distance(enemy.transform.position.XZ(), Player.instance.transform.position.XZ()) >= minEntryDistance &&
			Vector3.Distance(enemy.transform.position.XZ(), Player.instance.transform.position.XZ()) <= maxEntryDistance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBreak() {
		enemy.ForceIKActive(false);
		enemy.forceAimAtTarget = false;
		enemy.chaseSpeedMultiplier = 1f;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 GetStrafeVector(int dir) {
		// Side 0 strafes one way and side 1 the other. E.g. with the target at the origin and self
		// at (0,0,5), radiusVector is (0,0,1), side 0 gives strafe (1,0,0), and the result is
		// (1,0,-0.75).
		float mult = dir == 0 ? 1f : -1f;
		Vector3 playerLoc = enemy.aggroTarget.transform.position;
		playerLoc.y = 0f;
		Vector3 selfLoc = enemy.transform.position;
		selfLoc.y = 0f;
		Vector3 radiusVector = (selfLoc - playerLoc).normalized;
		Vector3 strafe =  Vector3.Cross(mult * Vector3.up, radiusVector);
		if (lookInStrafeDirection) {
			enemy._forward = strafe;
		}
		// The result is not normalized; the 0.75 pull toward the target bends the circle inward.
		return (playerLoc - selfLoc).normalized * 0.75f + strafe;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEnable() {
		base.OnEnable();
		// Paired with the Unsubscribe in OnDisable, so the handler is registered only while
		// enabled.
		enemy.Subscribe<HitEvent>(TestEntityHit);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDisable() {
		base.OnDisable();
		enemy.Unsubscribe<HitEvent>(TestEntityHit);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void TestEntityHit(HitEvent e) {
		if (e.target == enemy) {
			wasHit = true;
		}
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDrawGizmos() {
		Gizmos.color = Color.green;
		// A random side is picked on each gizmo draw, so the line can change between redraws.
		Gizmos.DrawLine(transform.position, transform.position + transform.TransformDirection(GetStrafeVector(Random.Range(0, 2))));
	}

}
