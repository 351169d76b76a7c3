using NaughtyAttributes;
using System;
using UnityEngine;

/// <summary>
/// Changes progress state when this script is loaded.
/// </summary>
public class ProgressSetterBase : MonoBehaviour
{
    /// <summary>
    /// Applies its choice on Awake, whichever branch runs.
    /// </summary>
    public bool setUnlocked = false;

    public ProgressData progressData;

    public ChoiceEnum choice;

    // The flag or counter a subclass sets, and the counter's value
    public ProgressBool boolProgress;
    public ProgressInt intProgress;
    public int intValue;

    public virtual void SetProgress()
    {
        //can be overwritten in child classes if need further logic
        //This very primitive progressSetterBase is meant for small use cases like when having to manually unlock doors
        SaveDataMgr.SetProgress(ParseChoice(choice), true);
    }

    public void Awake()
    {
        if (setUnlocked)
        {
            //could also just return, but this is more flexible!
            if (SaveDataMgr.data[ParseChoice(choice)].unlocked)
            {
                SaveDataMgr.SetProgress(ParseChoice(choice), true);
                SaveDataMgr.SaveGameData();
            }
            else
            {
                SetProgress();
            }
        }
        else
            SetProgress();
    }
        
    /// <summary>
    /// Reads the flag and discards the result; null data is skipped.
    /// </summary>
    public void GetProgressData(ProgressData data)
    {
        //Get Current Region Data
        Enum levelEnum = ParseChoice(choice);

        //maybe we also want to unlock the next region here
        if (data != null)
            choice.levelEnum.getterFunc(choice.levelEnum)(data)(levelEnum);
    }

    [Button]
    public void TestParse()
    {
        Enum levelEnum = ParseChoice(choice);

        choice.levelEnum.getterFunc(choice.levelEnum)(SaveDataMgr.data)(levelEnum);
    }

    /// <summary>
    /// Same mapping as ProgressReaderBase.ParseChoice, but over this class's own ChoiceEnum type,
    /// so the two switches must list the same regions.
    /// </summary>
    public Enum ParseChoice(ChoiceEnum choice)
    {
        return choice.levelEnum switch
        {
            ChoiceEnum.ProgressType.ShallowsProgress => choice.shallowsChoice,
            ChoiceEnum.ProgressType.GroveProgress => choice.groveProgress,
            ChoiceEnum.ProgressType.OpenOceanProgress => choice.openOceanProgress,
            ChoiceEnum.ProgressType.NewCarcniaProgress => choice.newCarciniaProgress,
            ChoiceEnum.ProgressType.ScuttleportProgress => choice.scuttleportProgress,
            ChoiceEnum.ProgressType.UnfathomProgress => choice.unfathomProgress,
            ChoiceEnum.ProgressType.TheBleachedCityProgress => choice.theBleachedCityProgress,
            ChoiceEnum.ProgressType.TrashIslandProgress => choice.trashIslandProgress,
            _ => throw new InvalidOperationException("Impossible level enum type"),
        };
    }

    /// <summary>
    /// A separate type from ProgressReaderBase.ChoiceEnum, with no constants and no equality
    /// override, so == compares references.
    /// </summary>
    [Serializable]
    public class ChoiceEnum
    {
        public enum ProgressType
        {
            ShallowsProgress,
            GroveProgress,
            OpenOceanProgress,
            NewCarcniaProgress,
            ScuttleportProgress,
            UnfathomProgress,
            TheBleachedCityProgress,
            TrashIslandProgress,
        }

        public ProgressType levelEnum;

        public ProgressData.ShallowsProgress shallowsChoice;
        public ProgressData.ExpiredGroveProgress groveProgress;
        public ProgressData.OpenOceanProgress openOceanProgress;
        public ProgressData.NewCarciniaProgress newCarciniaProgress;
        public ProgressData.ScuttleportProgress scuttleportProgress;
        public ProgressData.TheUnfathomProgress unfathomProgress;
        public ProgressData.TheBleachedCityProgress theBleachedCityProgress;
        public ProgressData.TrashIslandProgress trashIslandProgress;
    }
}
