using UnityEngine;

/// <summary>
/// Debug Progress Reader.
///  Used to manage debug level progress.
/// </summary>
public class DebugProgressReader : ProgressReaderBase
{
    /// <summary>
    /// Behaves exactly as ProgressReaderBase.UpdateState, delayActivate included.
    /// </summary>
    public override void UpdateState(ProgressData data)
    {
        base.UpdateState(data);
    }
}
