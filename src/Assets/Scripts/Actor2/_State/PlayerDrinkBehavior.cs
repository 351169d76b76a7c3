/*
 * Marks the player as drinking while the animator is in this state and scales the drink speed with
 * umami: drinkSpeed is 1 + umami × 0.01, so umami 50 gives 1.5. It is reset to 1 on exit.
 */
using UnityEngine;

public class PlayerDrinkBehavior : StateMachineBehaviour {
    public Player player;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        player._drinking = true;
        player.animator.SetFloat("drinkSpeed", 1f + player.umami * .01f);
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        player._drinking = false;
        player.animator.SetFloat("drinkSpeed", 1f);
    }

}
