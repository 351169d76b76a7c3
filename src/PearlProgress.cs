/*
 * State updates are ignored, so progress never changes this object.
 */
using UnityEngine;

public class PearlProgress : ProgressReaderBase
{
    public override void UpdateState(ProgressData data)
    {
    }
}
