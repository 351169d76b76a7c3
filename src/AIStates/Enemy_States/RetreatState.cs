/*
 * Backs the enemy away from its aggro target. CanEnterState rejects the retreat when a big drop
 * lies behind the enemy. UpdateStateRoutine plays animationName, optionally aiming with IK, until
 * the animator leaves that state, then waits endDelay real-time seconds before the state finishes.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class RetreatState : EnemyState
{
    public string animationName;
    public float entryAngle;
    public float entryRadius;
    public float avoidCliffDistance;

    [ShowFixedFrames]
    public float endDelay;
    public bool aim;
    public float crossFadeTime;
    // The animation the retreat is playing
    [HideInInspector] public string state;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CanEnterState()
    {
		//test if there are any cliffs behind me
		bool cliffBehind = false;
		// Direction from the target to the enemy, flattened after normalizing, so its horizontal
		// length can be under one.
		Vector3 toTarget = (enemy.transform.position - enemy.aggroTarget.transform.position).normalized;
		toTarget.Set(toTarget.x, 0f, toTarget.z);
		float sampDistance = avoidCliffDistance;
		Vector3 mySpotBehindMe = enemy.transform.position + toTarget * sampDistance;
		int liquidMask = 1 << AudioManager.instance.liquidLayer;
		// Ray from 3 units above the spot avoidCliffDistance behind, cast 10 units down against
		// only the liquid layer. E.g. with avoidCliffDistance 2, the enemy at y 5 and a hit at y
		// 2, the 3-unit drop exceeds 2 and blocks the retreat; no hit allows it.
		if (Physics.Raycast(mySpotBehindMe + Vector3.up * 3f, Vector3.down, out RaycastHit hit, 10f, liquidMask)) {
			if (enemy.transform.position.y - hit.point.y > avoidCliffDistance) {
				cliffBehind = true;
			}
		}
		return !cliffBehind;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerator UpdateStateRoutine()
    {
		if (aim) {
			enemy.forceAimAtTarget = true;
			enemy.ForceIKActive(true);
		}
		// play animation
		enemy.animator.CrossFade(animationName, crossFadeTime);
		yield return new WaitForFixedUpdate();

		state = animationName;

		float ikBlend = enemy.forceIKActive ? 1f : 0f;
		// Loops while layer 0 is in, or blending into, animationName. ikBlend moves 5 per real
		// second, so a 0 to 1 blend switches IK on after 0.1 s.
		while (enemy.animator.GetCurrentAnimatorStateInfo(0).IsName(animationName) || enemy.animator.GetNextAnimatorStateInfo(0).IsName(animationName)) {
			float targetWeight = aim ? 1f : 0f;
			ikBlend = Mathf.MoveTowards(ikBlend, targetWeight, 5f * Time.unscaledDeltaTime);
			enemy.ForceIKActive(ikBlend > 0.5f);
			yield return new WaitForFixedUpdate();
		}

        yield return new WaitForSecondsRealtime(endDelay);
    }
}
