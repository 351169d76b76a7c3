using UnityEngine;
using UnityEngine.Events;

// A part of a window that goes away with it, running its events when the window was left by confirming.
public class ExitWindow : MonoBehaviour
{
    public UnityEvent onDone;

    public void DestroySelf()
    {
        Destroy(gameObject);
    }

    public void DestroyAndRunWhenDone()
    {
        onDone?.Invoke();
        DestroySelf();
    }
}
