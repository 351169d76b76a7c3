using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// same as ProgressReaderAnimator, but with two states... less elegant as we need two enums per instance, but it is nice to have the second pass handled automatically.
/// </summary>
public class DoubleProgressReaderAnimator : ProgressReaderAnimator
{
    public ProgressReaderBase.ChoiceEnum choice2;

    /// <summary>
    /// Active when either choice is set. choice2 always reads SaveDataMgr.data.
    /// </summary>
    public override bool boolIsActive => base.boolIsActive || choice2.levelEnum.getterFunc(choice2.levelEnum)(SaveDataMgr.data)(ParseChoice(choice2));
}
