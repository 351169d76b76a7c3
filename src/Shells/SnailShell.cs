/*
 * A Shell whose interaction calls straight through to the base Shell.
 */
using UnityEngine;

public class SnailShell : Shell
{
    public override void Interact()
    {
        base.Interact();
    }
}
