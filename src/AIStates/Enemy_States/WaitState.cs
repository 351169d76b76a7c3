using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class WaitState : AIState
{
    public Vector2 waitTimeRange;
    public string anim;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override IEnumerator UpdateStateRoutine()
    {
        mainAIState.ai.animancerLook.SetAimTarget(transform.position + transform.forward * 10f, true);
        if (!string.IsNullOrEmpty(anim))
            mainAIState.anim.PlayAnimationByName(anim);
        yield return new WaitForSeconds(Random.Range(waitTimeRange.x, waitTimeRange.y));
    }
}
