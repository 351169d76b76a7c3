using UnityEngine;

public class SpokeToDuchessOnTrigger : ProgressReaderBase
{
    // The flag that says the player spoke to the Duchess
    public ProgressBool region;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Trigger()
    {
        region.ChangeActive(true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void UpdateState(ProgressData data)
    {
    }
}
