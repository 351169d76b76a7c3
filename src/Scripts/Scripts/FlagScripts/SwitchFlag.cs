using System;

// The menus' switches (a stat's left/right buttons...): when one changes a value, its listeners show the new results.
public static class SwitchFlag
{
    static event Action onResults;

    public static void Subscribe(Action listener)
    {
        onResults += listener;
    }

    public static void UnSubscribe(Action listener)
    {
        onResults -= listener;
    }

    public static void Switched()
    {
        onResults?.Invoke();
    }
}
