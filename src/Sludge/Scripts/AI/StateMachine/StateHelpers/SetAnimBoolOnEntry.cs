/*
 * On state entry, sets the named animator bool true when alwaysAnimate is set or the character is
 * on the ground. It only ever sets the bool true.
 */
using UnityEngine;

public class SetAnimBoolOnEntry : AIStateHelper
{
    public bool alwaysAnimate;
    public string onEnterBool;

    public override void OnStateEntered()
    {
        Character character = state.character;

        if (alwaysAnimate || character.onGround)
        {
            character.animator.SetBool(onEnterBool, true);
        }
    }
}
