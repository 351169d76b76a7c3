/*
 * Holds one save slot's state as a ScriptableObject. Loose keyed values live in valueTable and
 * assist settings in assistTable, with sub-assets for unlocks, progress, inventory, location and
 * store, plus run fields the game keeps between scenes. A new game builds every sub-asset in
 * NewGameInitial, applies the Easy assist preset, seeds defaults through Init, then calls Load,
 * which makes the file the one GameManager serves through CrabFile.current. The static tutorial
 * helpers and CompareCrabdata go through that active file, so they need a GameManager instance.
 * Version strings are parsed into integer parts so CheckPatch can re-save files older than a fixed
 * patch version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UI.Journal;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;


[CreateAssetMenu(fileName = "NewCrabFile", menuName = "Game Data/Crab File")]
public class CrabFile : ScriptableObject
{
    [ReadOnly]
    public string VERSION = "alpha 1.0.3";

    // KEY SAVES
    public const string save_corpseLocation = "corpseLocation";
    public const string save_corpseShellName = "corpseShellName";
    public const string save_corpseShellHealth = "corpseShellHealth";
    public const string save_corpseBreadClips = "corpseBreadClips";
    public enum AssistPreset
    {
        Hard,
        Easy,
        Story,
        Custom
    }

    /// <summary>
    /// Loose save values keyed by string and stored boxed. Each typed getter casts back to the type
    /// its setter wrote, so a key must be read with the matching pair: SetInt and SetBool store
    /// ints, while SetString and SetVector3 store strings.
    /// </summary>
    public Dictionary<string, object> valueTable = new();
    /// <summary>
    /// Assist options, one int per key. The shown code fills this table with copies of the presets
    /// below, so editing it leaves the presets intact.
    /// </summary>
    public Dictionary<string, int> assistTable = new();
    /// <summary>
    /// Shared preset tables. GetAssistPreset hands these out directly, so a caller that writes to
    /// the returned dictionary changes the preset for every file.
    /// </summary>
    public static Dictionary<string, int> assistPresetHard = 
        new Dictionary<string,int>()
        { 
            { "current", 0 }, { "mission", 0 }, { "tutorialHints", 0 }, { "weaponHints", 0 }, { "queueHints", 0 }, 
            { "platformingSpikeProtection", 0 }, { "contextualHints", 0 } 
        };

    public static Dictionary<string, int> assistPresetStory =
        new Dictionary<string, int>()
        {
            { "current", 1 }, { "mission", 0 }, { "tutorialHints", 1 }, { "weaponHints", 1 }, { "queueHints", 1 },
            { "platformingSpikeProtection", 1 }, { "contextualHints", 1 }
        };
    
    public static Dictionary<string, int> assistPresetEasy =
        new Dictionary<string, int>()
        {
            { "current", 2 }, { "mission", 1 }, { "tutorialHints", 1 }, { "weaponHints", 1 }, { "queueHints", 1 },
            { "platformingSpikeProtection", 1 }, { "contextualHints", 1 },
        };
    
    [ExpandableAttribute]
    public UnlockableData unlocks;

    [ExpandableAttribute]
    public ProgressData progressData;

    [ExpandableAttribute]
    public InventoryData inventoryData;

    [ExpandableAttribute]
    public PlayerLocationData locationData;

    [ExpandableAttribute]
    public StoreSaveData storeData;

    CrabFile()
    {
        
    }

    /// <summary>
    /// Sets only isNewGame; the sub-asset fields stay null until NewGameInitial builds them.
    /// </summary>
    public CrabFile(bool isNewGame)
    {
        this.isNewGame = isNewGame;
    }

    /// <summary>
    /// Marked NonSerialized, so Unity does not write it and it does not survive a save and reload
    /// of the asset.
    /// </summary>
    [NonSerialized]
    public bool isNewGame;

    // Run state GameManager keeps in the file (location, shell/hammer, debug flags, session timing)
    [Serializable] public class RecentSave { public string lastLocation; }
    /// <summary>
    /// Holds time-attack switches plus a level influence that GetNewLevelInfluenceData copies from
    /// a file's timeInRun.
    /// </summary>
    [Serializable] public class TimeAttack
    {
        public bool isOn, refreshData;
        public float levelInfluence;

        public bool isRefreshData()
        {
            return refreshData;
        }

        public void SetRefreshData(bool refresh)
        {
            refreshData = refresh;
        }

        public void GetNewLevelInfluenceData(CrabFile file)
        {
            levelInfluence = file.timeInRun;
        }
    }
    public string currLocation, currWorld, savePathExtra, timeStarted, lastControllerGUID, currShellName = "None", currHammerName = "None";
    public bool isNew, isActive, isAlive = true, debugModeOn, isInGodmode;
    // The button prompts the HUD shows: whether to show them, for which platform, and that platform's short name
    public bool HUDShowButtonPrompts = true;
    public Platform ActingPlatform;
    public string hudAgentName = "PC";
    public float timeInRun, engagementStart;
    public DateTime lastSaveTime;
    public Vector3 lastPosition;
    public List<GameObject> npcInTransit = new List<GameObject>();
    public RecentSave mostRecentSave = new RecentSave();
    public TimeAttack timeAttack = new TimeAttack();
    public Player.TriggerType triggerType;

    // -1: the file on disk agrees with the active one; 1: it was saved later elsewhere; 0: it is older
    public int CompareCrabdata()
    {
        CrabFile active = GameManager.instance.activeCrabfile;
        // Location decides only when this file's lastSaveTime is strictly later than the active
        // file's. Both saved at the same moment gives -1, a later save whose lastLocation differs
        // from the active currLocation gives 1, and a later save at the same location gives 0.
        if (active == null || active == this || lastSaveTime <= active.lastSaveTime) return -1;
        return mostRecentSave.lastLocation != active.currLocation ? 1 : 0;
    }

    // The file this was read from or last written to
    [NonSerialized]
    public string filePath;

    /// <summary>
    /// Order matters here. Each sub-asset is created and reset first, and the progress version is
    /// stamped with VERSION for CheckPatch to compare against. The Easy preset is then copied into
    /// assistTable, Init seeds default values, and Load runs last to make the finished file active.
    /// </summary>
    public void NewGameInitial()
    {
        unlocks = CreateInstance<UnlockableData>();
        unlocks.NewGame();
        progressData = CreateInstance<ProgressData>();
        progressData.NewGame();
        progressData.version = VERSION;
        inventoryData = CreateInstance<InventoryData>();
        locationData = CreateInstance<PlayerLocationData>();
        locationData.Init();
        storeData = CreateInstance<StoreSaveData>();
        // Copied, not assigned, so later assist edits don't write into the shared static preset.
        assistTable = new Dictionary<string, int>(assistPresetEasy);
        Init();
        Load();
    }

    // Makes this the active file and lets the scene's readers read it
    public void Load()
    {
        // A new game's file is made active blank, then filled (NewGameInitial loads it again)
        inventoryData?.LoadSections();
        // Assigned before the notification, so CrabFile.current already returns this file while
        // SaveDataMgr is told it loaded.
        AssignToActiveGameManager();
        SaveDataMgr.NotifyLoaded(this);
    }

    /// <summary>
    /// Reads through GameManager.instance, so it throws a NullReferenceException when no
    /// GameManager exists; the static tutorial helpers below depend on it.
    /// </summary>
    public static CrabFile current
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return GameManager.instance.activeCrabfile;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Dictionary<string, int> GetAssistPreset(AssistPreset choice)
    {
        // Custom has no case, so it falls through to null.
        switch (choice)
        {
            case AssistPreset.Hard:
                return assistPresetHard;
            case AssistPreset.Easy:
                return assistPresetEasy;
            case AssistPreset.Story:
                return assistPresetStory;
        }

        return null;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetAssistPreset(AssistPreset choice)
    {
        Dictionary<string, int> preset = GetAssistPreset(choice);
        // A null preset (Custom) leaves the current table untouched; otherwise the table becomes a
        // private copy of the preset.
        if (preset != null) assistTable = new Dictionary<string, int>(preset);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button()]
    public void DebugEnemyTracking()
    {
        Debug.Log($"Currectly Tracking -> {GetAssistInt("current") > 0}, {PhaseManager.current} / {PhaseManager.current.isActive}");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button()]
    public void DebugAssit()
    {
        foreach (KeyValuePair<string,int> pair in assistTable) {
            Debug.Log("Assit: "+pair);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button()]
    public void DebugTutorials()
    {
        foreach (KeyValuePair<string,int> pair in progressData.tutorials.tutorialTable) {
            Debug.Log("Tutorial: "+pair);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DebugTutorial(TutorialCollection.Tutorials id)
    {
        // Throws KeyNotFoundException when the table has no entry named exactly like the enum
        // value.
        Debug.Log("Tutorial " + id + ": " + progressData.tutorials.tutorialTable[id.ToString()]);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void TutorialSeen(string id, bool isSidePrompt)
    {
        Debug.Log("SeenTutorial: " + id);
        
        // Unknown tutorial ids return before anything changes, so neither the layers nor the HUD
        // flags are touched for them.
        string index = GetTutorialID(id, isSidePrompt);
        if (!current.progressData.tutorials.tutorialTable.ContainsKey(index)) return;
        // 1 marks seen; TutorialUnseen writes 2 instead.
        current.progressData.tutorials.tutorialTable[index] = 1;

        GameManager.instance.ToggleLayers(false);

        if (ExplorationCanvas.current != null)
        {
            // The &= only ever clears. A side prompt clears bottomRightTutorialsActive and keeps
            // topRightTutorialsActive, and a non-side prompt does the reverse; neither flag is set
            // true here.
            ExplorationCanvas.current.bottomRightTutorialsActive &= !isSidePrompt;
            ExplorationCanvas.current.topRightTutorialsActive &= isSidePrompt;
        }
        
        if (JournalUI.current) {
            JournalUI.current.RefreshCounts();
            JournalUI.current.RefreshTutorialState();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void TutorialUnseen(string id, bool isSidePrompt)
    {
        string index = GetTutorialID(id, isSidePrompt);
        if (!current.progressData.tutorials.tutorialTable.ContainsKey(index)) return;
        current.progressData.tutorials.tutorialTable[index] = 2;
        
        if (JournalUI.current) {
            JournalUI.current.RefreshCounts();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool IsTutorialSeen(string id, bool isSidePrompt)
    {
        // Any stored value of 1 or more counts as seen. Unlike the two setters above, a missing
        // key is not skipped but throws KeyNotFoundException.
        return current.progressData.tutorials.tutorialTable[GetTutorialID(id, isSidePrompt)] >= 1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string GetTutorialID(string id, bool isSidePrompt)
    {
        // Appends 0 for a side prompt and 1 otherwise, so one tutorial has two separate entries:
        // id "dash" becomes "dash0" as a side prompt and "dash1" otherwise.
        return $"{id}{(isSidePrompt ? 0 : 1)}";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static CrabFile Replicate(CrabFile original)
    {
        // Instantiate clones the asset, then the location data and both tables are replaced with
        // copies of their own so that edits to the replica don't reach the original's.
        var newCrab = ScriptableObject.Instantiate(original);

        newCrab.locationData = original.locationData.Replicate();
        // Dictionary copies are shallow: keys and values are copied, but a stored reference value
        // such as an int[] stays shared with the original.
        newCrab.valueTable = new Dictionary<string, object>(original.valueTable);
        newCrab.assistTable = new Dictionary<string, int>(original.assistTable);

        return newCrab;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ProgressCheckValidate()
    {
        // The indexer throws KeyNotFoundException if missionCompleteCheck was never stored. A
        // wrong type or a null is only logged, not corrected.
        if (valueTable["missionCompleteCheck"] is not int && valueTable["missionCompleteCheck"] is not null) {
            Debug.Log($"current missionCompleteCheck Is not an int {valueTable["missionCompleteCheck"]} of type {valueTable["missionCompleteCheck"].GetType()}");
        }
        else if (valueTable["missionCompleteCheck"] is null) {
            Debug.Log("current missionCompleteCheck Is null");
        }
        // The one repair made here: a negative mission assist value is clamped to 0.
        if (assistTable["mission"] < 0)
        {
            assistTable["mission"] = 0;
            Debug.Log("Mission Complete Check Was Invalid");
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button()]
    public void DebugOptionsState()
    {
        // The three values are joined with no separators, so 0, 1 and 0 print as 010.
        Debug.Log("Options State: \n" +
                  valueTable["bell--muffleAmbience"] +
                  valueTable["bell--muffleMusic"] +
                  valueTable["bell--muffleDialogue"]);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button()]
    public bool Init()
    {
        // Each call writes all five values, overwriting whatever the file held under these keys.
        SetInt("_crabEssenceMaxCount", 12);
        SetInt("_crabEssenceMaxIndex", 11);
        // No map piece is placed yet
        SetBool("mapFlotsam", false);
        SetBool("mapPagurus", false);
        SetBool("mapGrove", false);

        return true;
    }

    // access by value
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string GetString(string index)
    {
        // A missing key is inserted with an empty string before returning, so reading a key also
        // creates it in the file.
        if (!valueTable.ContainsKey(index)){
            SetString(index, "");
            Debug.Log($"Getting string {index} which was not in file, setting default to empty");
            return "";
        }
        // A non-string value under this key makes the cast throw InvalidCastException.
        return (string)valueTable[index];
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetString(string index, string value)
    {
        valueTable[index] = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetInt(string index, bool debug = false)
    {
        // As in GetString, a missing key is written as 0, so the read also adds the key to
        // valueTable.
        if (!valueTable.ContainsKey(index)){
            SetInt(index, 0);
            Debug.Log($"Getting int {index} which was not in file, setting default to 0");
            return 0;
        }
        if (debug) { Debug.Log(valueTable[index]); }
        // Unboxing needs an exact boxed int: a value stored as long, float or string throws
        // InvalidCastException here.
        return (int)valueTable[index];
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetAssistInt(string index, bool debug = false)
    {
        // Same lazy default as GetInt, but on assistTable.
        if (!assistTable.ContainsKey(index)){
            SetAssistInt(index, 0);
            Debug.Log($"Getting int {index} which was not in file, setting default to 0");
            return 0;
        }
        if (debug) { Debug.Log(assistTable[index]); }
        return assistTable[index];
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int AddToInt(string index, int amt)
    {
        // A missing key starts from 0 through GetInt, so AddToInt("x", 5) on a new key stores and
        // returns 5.
        int result = GetInt(index) + amt;
        SetInt(index, result);
        return result;
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetIntFromArray(string index, int arrIndex)
    {
        // Expects an int[] under the key, with no default: a missing key, another stored type or
        // an out-of-range arrIndex throws.
        return ((int[])valueTable[index])[arrIndex];
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ContainsIndex(string index)
    {
        return valueTable.ContainsKey(index);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int AdjustInt(string index, int value)
    {
        // Gives the same result as AddToInt, but reads the value back through GetInt after the
        // write.
        SetInt(index, GetInt(index) + value);
        return GetInt(index);
    }

    // The microplastics in the wallet, the levels refunded so far, and the level bought last
    public int microplastics
    {
        get
        {
            return inventoryData.wallet.clips;
        }
        set
        {
            inventoryData.wallet.clips = value;
        }
    }

    /// <summary>
    /// Reading this creates refundedLevels at 0 if the file lacks it, through GetInt's default.
    /// </summary>
    public int refundedLevels { get { return GetInt("refundedLevels"); } }

    public void SetLevel(int level)
    {
        SetInt("playerLevel", level);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInt(string index, int value)
    {
        valueTable[index] = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetAssistInt(string index, int value)
    {
        assistTable[index] = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public float GetFloat(string index)
    {
        // No default: a missing key throws KeyNotFoundException, and a value boxed as int or
        // double rather than float throws InvalidCastException.
        return (float)valueTable[index];
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool GetAssistBool(string index)
    {
        // Any nonzero value reads as true; a missing key throws rather than defaulting.
        if (assistTable[index] == 0) return false;
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool GetBool(string index)
    {
        // SetBool stores 0 or 1 as ints, so this unboxes an int; a value stored as a real bool
        // would throw InvalidCastException.
        if ((int)valueTable[index] == 0)
        {
            return false;
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetAssistBool(string index, bool value)
    {
        if (!value) { assistTable[index] = 0; return; }
        assistTable[index] = 1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetBool(string index, bool value)
    {
        if (!value) { valueTable[index] = 0; return; }
        valueTable[index] = 1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 GetVector3(string index)
    {
        // Vectors are kept as three string entries, so SetVector3("spawn", v) writes spawn.x,
        // spawn.y and spawn.z. Formatting in SetVector3 and float.Parse here both follow the
        // current culture, so a value must be read under the same decimal separator it was written
        // with.
        return new Vector3(float.Parse((string)valueTable[index + ".x"]), float.Parse((string)valueTable[index + ".y"]), float.Parse((string)valueTable[index + ".z"]));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string[] GetXYZIndices(string index)
    {
        // Returns the three stored strings without parsing them.
        return new string[] { $"{(string)valueTable[index + ".x"]}", $"{(string)valueTable[index + ".y"]}", $"{(string)valueTable[index + ".z"]}" };
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetVector3(string index, Vector3 value)
    {
        valueTable[index + ".x"] = $"{value.x}";
        valueTable[index + ".y"] = $"{value.y}";
        valueTable[index + ".z"] = $"{value.z}";
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Button()]
    public void AssignToActiveGameManager()
    {
        // With no GameManager the file is not made active; only a warning is logged.
        if (GameManager.instance != null)
        {
            GameManager.instance.activeCrabfile = this;
        }
        else
        {
            Debug.LogWarning("Tried to assign " + this.ToString() + " to GameManager but found none.");
        }
    }

    // The share of the progress flags set, as "NN%"
    public string GetCompletionText()
    {
        // Region lists are flattened, skipping any list that is null. The percentage uses integer
        // division, so 3 of 8 flags unlocked gives 300 / 8 = 37, shown as "37%", and no flags at
        // all give "0%".
        var flags = new IEnumerable<ProgressData.ProgressBool>[] { progressData.shallowsBools, progressData.expiredGroveBools, progressData.openOceanBools, progressData.newCarciniaBools,
            progressData.scuttleportBools, progressData.theUnfathomBools, progressData.theBleachedCityBools, progressData.trashIslandBools }.Where(l => l != null).SelectMany(l => l).ToList();
        return (flags.Count == 0 ? 0 : flags.Count(f => f.unlocked) * 100 / flags.Count) + "%";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int CountUmamiTechniques()
    {
        return unlocks.umamiSlots.Count(Technique => Technique.name != "");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static AdaptationCollectable GetAdaptation(Adaptation adaptation)
    {
        // Maps each adaptation to its collectable on the AssetListCollection singleton; a value
        // without a case returns null.
        switch (adaptation)
        {
            case Adaptation.Tripwire:
                return AssetListCollection.instance.tripwireCollectable;
            case Adaptation.DirectedTar:
                return AssetListCollection.instance.directedTarCollectable;
            case Adaptation.HardPlates:
                return AssetListCollection.instance.hardPlatesCollectable;
            case Adaptation.CrippleWeb:
                return AssetListCollection.instance.crippleWebCollectable;
            case Adaptation.SpeedBubbles:
                return AssetListCollection.instance.speedBubblesCollectable;
            case Adaptation.HedgeHop:
                return AssetListCollection.instance.hedgeHopCollectable;
            case Adaptation.LongJump:
                return AssetListCollection.instance.longJumpCollectable;
        }
        return null;
    }


    // UPDATE DATA
    // Use this alongside the version number update below to register saves
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool AnyTrue()
    {
        return false;
    }
    
    // Update the VERSION num on the Scriptable Object in the Data folder so that new saves will register this event as happened
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CheckPatch(int slot)
    {
        // A loaded version "alpha 1.0.0" parses to [1, 0, 0], which is older than 1.0.1, so the
        // file is saved back into the same slot. Versions 1.0.1 and later are left as they are.
        if (ShouldPatch(ParseVersion(progressData.version), "alpha 1.0.1")) {
            FinishPatch(slot);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void FinishPatch(int slot)
    {
        SaveDataMgr.Save(this, slot);
    }

    // Update Save File Handling

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string TrimVersion(string versionString)
    { 
        // Removes spaces, lowercases, then strips only leading letters, so "alpha 1.0.3" becomes
        // "1.0.3". Letters after the first digit remain and make Int32.Parse in ParseVersion throw
        // FormatException.
        return versionString.Replace(" ", string.Empty).ToLower().TrimStart(string.Concat(LowercaseAlphabet).ToCharArray());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int[] ParseVersion(string versionString)
    {
        // Splits on dots into integer parts, so "1.0.3" gives [1, 0, 3].
        return TrimVersion(versionString)
            .Split(".")
            .Select(Int32.Parse).ToArray();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ShouldPatch(int[] loadedNumber, string patchVersion) {
        // Compares part by part from the left and stops at the first difference. Patch [1, 0, 1]
        // returns true against loaded [1, 0, 0] at the third part and false against [1, 0, 3],
        // while equal versions return false. loadedNumber needs at least as many parts as the
        // patch version, since it is indexed by the patch's positions.
        int[] patchNumber = TrimVersion(patchVersion).Split(".").Select(Int32.Parse).ToArray();

        int position = 0;
        foreach (int patch in patchNumber) {
            if (patch > loadedNumber[position]) {
                return true;
            }
            if (patch < loadedNumber[position]) {
                return false;
            }
            position++;
        }
        return false;
    }
    
    /// <summary>
    /// The letters TrimVersion strips from the start of a version string.
    /// </summary>
    public static readonly string[] LowercaseAlphabet = {
        "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m",
        "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z",
    };
}
