using UnityEngine;

/// <summary>
/// Changes reader active states.
/// </summary>
public class BeforeAfterProgress : ProgressReaderBase
{
    /// <summary>
    /// Used with old collectathon reward entity.
    /// </summary>
    public GameObject before;
    public GameObject after;

    public override void UpdateState(ProgressData data)
    {
        // before is optional, after must be assigned. Both follow the same flag, negated for
        // before.
        if (before != null)
            before.SetActive(!myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(ParseChoice(myChoice)));

        after.SetActive(myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(ParseChoice(myChoice)));
    }
}
