/*
 * A shell whose interaction only fires its inspector-set OnInteract event.
 */
using UnityEngine;
using UnityEngine.Events;

public class FakeShell : Shell
{
    public UnityEvent OnInteract;

    public override void Interact()
    {
        OnInteract.Invoke();
    }
}
