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
		return base.ToString() + " " + coinflip;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override IEnumerator UpdateStateRoutine() {
		float strafeTime = Random.Range(minMaxStrafeTime.x, minMaxStrafeTime.y);
		float speedMod = ai.speedMultiplier;
		ai.speedMultiplier = speedMultiplier;  
		mainAIState.ai.animancer.LookWithIK(() => (ai.cc.transform.position - ai.currentTarget.transform.position).WithY(0f));

		//coinflip to determine which side you strafe to.
		coinflip = Random.Range(0, 2);

		while (strafeTime > 0f) {
			Vector3 strafeVector = GetStrafeVector(coinflip);
			anim.AnimateStrafe(strafeVector);
			if (ai.cc.controller.velocity.magnitude < 0.1f) {
				currentNotMovingTime += FrozenTime.deltaTime;
			} else currentNotMovingTime = 0f;
			if (currentNotMovingTime > 2f) {
				if (ai.currentAIState != null) {
					ai.currentAIState.End(ai.cc.velocity, DamageType.None);
				}
			}
			if (GameManager.Instance.playerIsGrounded && !mainAIState.playerIsVulnerable) {
				float dist = ai.distance2DToTarget;
				if (dist < returnToIdleDistance) {
					ai.currentAIState.End();
				}
			}
			strafeTime -= FrozenTime.deltaTime;
			yield return null;
		}
		ai.speedMultiplier = speedMod;
		yield return new WaitForSeconds_Frozen(delayOnEnd);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override bool StateIsValid() {
		return GameManager.Instance.distance2DToPlayer >= minEntryDistance &&
			GameManager.Instance.distance2DToPlayer <= maxEntryDistance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBreak() {
		anim.PlayAnimationByMask(anim.moveAnimMask);
		anim.ReturnToController();
		ai.speedMultiplier = 1f;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 GetStrafeVector(int dir) {
		float mult = dir == 0 ? 1f : -1f;
		Vector3 playerLoc = ai.currentTarget.transform.position;
		playerLoc.y = 0f;
		Vector3 selfLoc = ai.cc.transform.position;
		selfLoc.y = 0f;
		Vector3 radiusVector = (selfLoc - playerLoc).normalized;
		Vector3 strafe =  Vector3.Cross(mult * Vector3.up, radiusVector);
		if (lookInStrafeDirection) {
			ai.animancerLook.SetAimTarget(transform.position + strafe, true);
		}
		return (playerLoc - selfLoc).normalized * 0.75f + strafe;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnEnable() {
		base.OnEnable();
		EntityEvents.OnEntityHit += TestEntityHit;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDisable() {
		base.OnDisable();
		EntityEvents.OnEntityHit -= TestEntityHit;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void TestEntityHit(HitEvent e) {
		if (e.receiver == ai.cc.entity) {
			wasHit = true;
		}
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawLine(transform.position, transform.position + transform.TransformDirection(GetStrafeVector(Random.Range(0, 2))));
	}

}
