/*
 * Shows or hides this object depending on the player's shell. Awake makes it active only when
 * Player.instance.shell is null, and later shell changes go through UpdateStatus.
 */
using UnityEngine;

public class ToggleBasedOnShell : MonoBehaviour
{
    public bool activeWhenShelled;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if (Player.instance.shell == null)
        {
            gameObject.SetActive(true);
            return;
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Unsubscribed only in OnDestroy, so the handler keeps running while the object is
        // inactive and can switch it back on.
        Player.onShellChange += UpdateStatus;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        Player.onShellChange -= UpdateStatus;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateStatus(Shell s)
    {
        // Active when (s == null) differs from activeWhenShelled; for example, activeWhenShelled
        // true with a shell gives active.
        gameObject.SetActive(s == null != activeWhenShelled);
    }
}
