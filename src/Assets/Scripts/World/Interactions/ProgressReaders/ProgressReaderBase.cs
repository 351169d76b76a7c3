using NaughtyAttributes;
using System;
using UnityEngine;

/// <summary>
/// Base Progress Reader.
/// </summary>
public class ProgressReaderBase : ReaderBase
{
    [BoxGroup("SaveData Flag")]
    [HideIf(EConditionOperator.Or, "overrideChoiceValues","forceUnlock")]
    [SerializeField]
    public ChoiceEnum choice;

    [BoxGroup("SaveData Flag")]
    [ShowIf("showDefaultEvents")]
    public SaveStateInteractableEntity choiceOverrideInteractable;

    [BoxGroup("Debug")]
    [ShowIf("showDefaultEvents")]
    public bool forceUnlock;

    public bool delayActivate;

    public ProgressBool boolProgress;

    // crossfade the animator's audio to track index when the flag is set
    public bool manageAudio;
    public int index;

    public override bool overrideChoiceValues => false;


    public ChoiceEnum myChoice
    {
        get
        {
            return choice;
        }
    }


    public virtual void OnEnable()
    {
        SaveDataMgr.OnProgressDataLoaded += CheckProgressData;
    }

    public virtual void OnDisable()
    {
        SaveDataMgr.OnProgressDataLoaded -= CheckProgressData;
    }

    public void CheckProgressData(ProgressData data)
    {
        if (forceUnlock)
        {
            IsUnlocked();
        }
        else
            UpdateState(data);
    }

    public virtual void UpdateState(ProgressData data)
    {
        Enum target = ParseChoice(myChoice);
        bool value = myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(target);

        if (value)
        {
            if (delayActivate)
            {
                SaveDataMgr.OnSaveDataFinishedLoad += IsUnlocked;
            }
            else
            {
                IsUnlocked();
            }
        }
        else
            IsNotUnlocked();
    }

    [Button]
    public void TestParse()
    {
        Enum target = ParseChoice(choice);
        choice.levelEnum.getterFunc(choice.levelEnum)(SaveDataMgr.data)(target);
    }

    public static Enum ParseChoice(ChoiceEnum choice)
    {
        return choice.levelEnum switch
        {
            ChoiceEnum.ProgressType.ShallowsProgress => (Enum)choice.shallowsChoice,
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

    public void TestEvent()
    {
        ProgressData d = new ProgressData();

        d.openOceanCompletionData.reactorValveChoice = ProgressData.ReactorValveChoice.ActivatedValveTwo;
        d.shallowsCompletionData.shallowsChoice = ProgressData.ShallowsChoice.Loose;

        UpdateState(d);
    }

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
