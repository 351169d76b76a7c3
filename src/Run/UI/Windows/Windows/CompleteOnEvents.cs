using UnityEngine;
using UnityEngine.Events;

// Runs its events when what it is attached to (a tutorial's video...) is done.
public class CompleteOnEvents : MonoBehaviour
{
    public UnityEvent onComplete;

    public void Complete()
    {
        onComplete?.Invoke();
    }
}
