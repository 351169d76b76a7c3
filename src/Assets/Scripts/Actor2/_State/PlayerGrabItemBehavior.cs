/*
 * Marks the player as grabbing for as long as this animator state lasts, and times the pickup from
 * the moment the state is entered.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Animations.Rigging;

public class PlayerGrabItemBehavior : StateMachineBehaviour {
    public Player player;
    public float pickupTime;
    public float timePickedUp;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        player._grabbingItem = true;
        timePickedUp = 0f;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        timePickedUp += Time.deltaTime;
        // From the frame the timer reaches pickupTime until the state exits, HoldItem runs on each
        // update; with pickupTime 0.5 that starts half a second in.
        if (timePickedUp >= pickupTime) player.HoldItem();

    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        player._grabbingItem = false;
    }
}
