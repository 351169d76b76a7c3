/*
 * Animator state hook that hides a Bobbit worm in its burrow. On entering the state it moves the
 * worm's body to the Graphics layer and deactivates the target burrow and follow-spline objects
 * when they are set. The other animator callbacks do nothing. bobbitWorm has to be assigned on the
 * behaviour before the state is entered, because OnStateEnter dereferences it without a check.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BobbitBurrowBehavior : StateMachineBehaviour
{
    public BobbitWorm bobbitWorm;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
        Debug.Log("[BobbitState:BobbitWormBurrowState:UpdateStateRoutine] Starting update state coroutine for BobbitWormBurrowState");

        bobbitWorm.body.gameObject.layer = LayerMask.NameToLayer("Graphics");

        if (bobbitWorm.targetBurrow != null) {
            bobbitWorm.targetBurrow.gameObject.SetActive(false);
        }
        if (bobbitWorm.followThroughSpline != null) {
            bobbitWorm.followThroughSpline.gameObject.SetActive(false);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {}
}
