/*
 * Subscribes one-shot listeners to UnityEvents, with or without an argument; each wrapper
 * unsubscribes itself before running the callback.
 */
using UnityEngine.Events;

public static class UnityEventExtensions
{
    // A listener that removes itself after its first call.
    public static void AddListenerOnce(this UnityEvent e, UnityAction call)
    {
        // Declared null first so the lambda can refer to itself when removing itself.
        UnityAction once = null;
        once = () =>
        {
            e.RemoveListener(once);
            call();
        };
        e.AddListener(once);
    }

    public static void AddListenerOnce<T>(this UnityEvent<T> e, UnityAction<T> call)
    {
        UnityAction<T> once = null;
        once = arg =>
        {
            e.RemoveListener(once);
            call(arg);
        };
        e.AddListener(once);
    }
}
