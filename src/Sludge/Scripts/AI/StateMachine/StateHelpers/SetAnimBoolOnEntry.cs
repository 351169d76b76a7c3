using UnityEngine;

public class SetAnimBoolOnEntry : AIStateHelper
{
    public bool alwaysAnimate;

    public override void OnStateEntered()
    {
        CharacterMoving character = (CharacterMoving)state.character;

        if (alwaysAnimate || character.characterController.isGrounded)
        {
            character.characterMovingAnimator.SetBool(state.enemy.onEnterBool, true);
        }
    }
}
