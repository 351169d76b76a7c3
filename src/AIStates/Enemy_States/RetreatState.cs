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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CanEnterState()
    {
		//test if there are any cliffs behind me
		bool cliffBehind = false;
		Vector3 toTarget = (mainAIState.ai.cc.transform.position - mainAIState.currentTarget.transform.position).normalized;
		toTarget.Set(toTarget.x, 0f, toTarget.z);
		float sampDistance = avoidCliffDistance;
		Vector3 mySpotBehindMe = mainAIState.ai.cc.transform.position + toTarget * sampDistance;
		int liquidMask = 1 << AudioManager.instance.liquidLayer;
		if (Physics.Raycast(mySpotBehindMe + Vector3.up * 3f, Vector3.down, out RaycastHit hit, 10f, liquidMask)) {
			if (mainAIState.ai.cc.transform.position.y - hit.point.y > avoidCliffDistance) {
				cliffBehind = true;
			}
		}
		return !cliffBehind;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerator UpdateStateRoutine()
    {
		if (aim) {
			mainAIState.ai.animancer.LookWithIK(Tween_GetCurrentTarget);
			anim.alwaysAlwaysIK = true;
		}
		// play animation
		anim.PlayAnimationByName(animationName, 0f, crossFadeTime:crossFadeTime);
		yield return new WaitForFixedUpdate();

		state = animationName;

		float ikBlend = anim.Animancer.States[0].Weight;
		while (anim.IsPlayingAnimation(animationName)) {
			float targetWeight = aim ? 1f : 0f;
			yield return anim.Animancer.TransitionToWeight(ref ikBlend, targetWeight, 5f, ignoreTimeScale:true);
			mainAIState.ai.animancer.animancerLookIkWeight = ikBlend;
			yield return new WaitForFixedUpdate();
		}

        yield return IntUtil.WaitFrames(endDelay, ignoreTimescale: true);
    }
}
