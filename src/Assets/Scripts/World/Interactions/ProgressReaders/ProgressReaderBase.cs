/*
 * Reads one story-progress flag from SaveDataMgr's data and switches the object between its
 * unlocked and locked states through IsUnlocked and IsNotUnlocked. While enabled, it listens for
 * progress-data loads. Each load, or a direct ReadProgress call, passes through CheckProgressData,
 * which applies debounce and forceUnlock before UpdateState reads the flag. ChoiceEnum names a
 * flag either by an area type plus that area's enum value or by a fixed constant. ParseChoice
 * picks the field that matches the area, and equality compares string forms.
 */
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
    public ProgressInt intProgress;
    public int intValue;
    // Keep reading after the flag has been read once
    public bool boolEnable;
    // A save flag set once the reader's owner has run its first dialogue (see MoonSnailShell_Domain)
    public PersistenceManager.SetBoolReader trackReader;

    // Choices an entity fills in (see overrideChoiceValues)
    public bool updateChoiceValues;
    public ChoiceEnum[] choiceValues = new ChoiceEnum[0];

    // Crossfade the animator's audio to track index when the flag is set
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
        // Subscribing on enable and unsubscribing on disable keeps a disabled reader from reacting
        // to loads.
        SaveDataMgr.OnProgressDataLoaded += CheckProgressData;
    }

    public virtual void OnDisable()
    {
        SaveDataMgr.OnProgressDataLoaded -= CheckProgressData;
    }

    // While set, progress changes are not read (see ReadProgress)
    public bool debounce;

    public bool DataComplete { get { return SaveDataMgr.data[ParseChoice(myChoice)].unlocked; } }

    public void FinishTrigger()
    {
        SaveDataMgr.SetProgress(ParseChoice(myChoice), true);
    }

    public void ReadProgress()
    {
        CheckProgressData(SaveDataMgr.data);
    }

    public void CheckProgressData(ProgressData data)
    {
        // While debounce is set, both loads and ReadProgress calls are ignored entirely.
        if (debounce) return;
        if (forceUnlock)
        {
            // Unlocks without reading the data at all.
            IsUnlocked();
        }
        else
            UpdateState(data);
    }

    public virtual void UpdateState(ProgressData data)
    {
        Enum target = ParseChoice(myChoice);
        // getterFunc returns a chain of functions: the area yields a reader over the data, which
        // yields a lookup of the target value's flag.
        bool value = myChoice.levelEnum.getterFunc(myChoice.levelEnum)(data)(target);

        if (value)
        {
            if (delayActivate)
            {
                // Removing before adding keeps at most one subscription from this reader, however
                // often the flag is read as set.
                SaveDataMgr.OnSaveDataFinishedLoad -= IsUnlocked;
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

    public void UpdateState()
    {
        UpdateState(SaveDataMgr.data);
    }

    // Whether the flag is set in the active file; Read sets it
    public bool isRead { get { return IsSet(choice); } }

    public void Read()
    {
        SaveDataMgr.SetProgress(ParseChoice(choice), true);
    }

    // True if none of hideIf and all of showIf (from index start) are set in the active file
    public bool checkStatus(ChoiceEnum[] showIf, ChoiceEnum[] hideIf, int start)
    {
        // Hidden flags are checked from index 0 and shown ones from start, so with start 1,
        // showIf[0] is ignored. Empty arrays give true.
        for (int i = 0; i < hideIf.Length; i++)
            if (IsSet(hideIf[i])) return false;
        for (int i = start; i < showIf.Length; i++)
            if (!IsSet(showIf[i])) return false;
        return true;
    }

    public static bool IsSet(ChoiceEnum c)
    {
        // && binds tighter than ||. True is set and False is not, without looking at the data; any
        // other choice reads its flag from the active file.
        return c == ChoiceEnum.True || c != ChoiceEnum.False && SaveDataMgr.data[ParseChoice(c)].unlocked;
    }

    [Button]
    public void TestParse()
    {
        Enum target = ParseChoice(choice);
        choice.levelEnum.getterFunc(choice.levelEnum)(SaveDataMgr.data)(target);
    }

    public static Enum ParseChoice(ChoiceEnum choice)
    {
        // The area type selects which of the eight enum fields holds the value; the fields for
        // other areas are ignored.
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

    public void TestEvent()
    {
        // A fresh ProgressData with two outcomes filled in, checked in place of the loaded data.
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

        // Fixed choices of the key-value progress (ProgressReader/ProgressWriter); None is the unselected choice
        public string constant;
        /// <summary>
        /// None has no constant and every area field at its default, so it prints as "None" when
        /// that default converts to 0.
        /// </summary>
        public static readonly ChoiceEnum None = new ChoiceEnum(), Default = new ChoiceEnum { constant = "Default" },
            Alive = new ChoiceEnum { constant = "Alive" }, True = new ChoiceEnum { constant = "True" }, False = new ChoiceEnum { constant = "False" };
        // Story choices kept by name in the file's value table (see ProgressManager)
        public static readonly ChoiceEnum MSSShellSpit = new ChoiceEnum { constant = "MSSShellSpit" }, postVhsBingusVillagePhase = new ChoiceEnum { constant = "postVhsBingusVillagePhase" };

        public override string ToString()
        {
            // A non-empty constant wins. Otherwise, a value converting to 0 prints as "None"
            // whatever the area, and any other value prints as the area name, a dot, then the
            // value name.
            return !string.IsNullOrEmpty(constant) ? constant : Convert.ToInt32(ParseChoice(this)) == 0 ? "None" : levelEnum + "." + ParseChoice(this);
        }

        public override bool Equals(object obj)
        {
            // Equality goes by string form. Any two choices whose selected value converts to 0 are
            // equal to each other and to None, even across areas.
            return obj is ChoiceEnum c && c.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            // Hashes the same string that Equals compares, so equal choices hash alike.
            return ToString().GetHashCode();
        }

        public static bool operator ==(ChoiceEnum a, ChoiceEnum b)
        {
            // Null-safe: two nulls are equal, and a null never equals a non-null choice.
            return a is null ? b is null : a.Equals(b);
        }

        public static bool operator !=(ChoiceEnum a, ChoiceEnum b)
        {
            return !(a == b);
        }
    }
}
