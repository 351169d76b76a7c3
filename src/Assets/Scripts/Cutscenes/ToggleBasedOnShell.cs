/*
 * Shows or hides this object by whether the player has a shell, and updates it on each shell
 * change.
 */
using UnityEngine;

public class ToggleBasedOnShell : MonoBehaviour
{
    public bool activeWhenShelled;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        Player.onShellChange += UpdateStatus;
        // Applies the current shell state at startup instead of waiting for the next change event.
        UpdateStatus(Player.instance.shell);
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Unsubscribes so the static event no longer calls this destroyed object.
        Player.onShellChange -= UpdateStatus;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateStatus(Shell s)
    {
        // Reads as (s == null) != activeWhenShelled, so the object is active with a shell when the
        // flag is set, or without a shell when it is clear.
        gameObject.SetActive(s == null != activeWhenShelled);
    }
}
