using UnityEngine;

/// <summary>
/// Default Fork Progress Reader.
/// Used with inter level fork states with opposing branches.
/// </summary>
public class ForkProgress : ProgressReaderBase
{
    /// <summary>
    /// Fires exactly one of the two events on every read, ignoring delayActivate.
    /// </summary>
    public override void UpdateState(ProgressData data)
    {
        if (myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(ParseChoice(myChoice)))
            IsUnlocked();
        else
            IsNotUnlocked();
    }
}
