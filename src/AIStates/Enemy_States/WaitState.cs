/*
 * Idle pause: faces along this object's forward, plays anim when one is set, then waits a random
 * scaled-time span between waitTimeRange.x and waitTimeRange.y seconds.
 */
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
        enemy._forward = transform.forward;
        if (!string.IsNullOrEmpty(anim))
            enemy.animator.Play(anim);
        yield return new WaitForSeconds(Random.Range(waitTimeRange.x, waitTimeRange.y));
    }
}
