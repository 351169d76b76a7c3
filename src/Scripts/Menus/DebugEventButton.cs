using UnityEngine;
using UnityEngine.Events;

// A debug panel button running a test event; the panel undoes it when the pause menu closes.
public class DebugEventButton : MonoBehaviour {
    public UnityEvent onDeactivate;

    public void DeactivateEvent() {
        onDeactivate?.Invoke();
    }
}
