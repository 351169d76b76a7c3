using System;

public static class ProgressTypeExtensions
{
    /// <summary> The getter of a region's flags: data => flag => is the flag set. </summary>
    public static Func<ProgressData, Func<Enum, bool>> getterFunc(this ProgressReaderBase.ChoiceEnum.ProgressType type, ProgressReaderBase.ChoiceEnum.ProgressType levelEnum)
    {
        return data => flag => data[flag].unlocked;
    }

    public static Func<ProgressData, Func<Enum, bool>> getterFunc(this ProgressSetterBase.ChoiceEnum.ProgressType type, ProgressSetterBase.ChoiceEnum.ProgressType levelEnum)
    {
        return data => flag => data[flag].unlocked;
    }
}
