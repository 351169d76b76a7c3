/*
 * Pauses the editor whenever the attached state is entered.
 */
using UnityEngine;

public class DebugBreakOnEntry : AIStateHelper
{
    public override void OnStateEntered()
    {
        Debug.Break();
    }
}
