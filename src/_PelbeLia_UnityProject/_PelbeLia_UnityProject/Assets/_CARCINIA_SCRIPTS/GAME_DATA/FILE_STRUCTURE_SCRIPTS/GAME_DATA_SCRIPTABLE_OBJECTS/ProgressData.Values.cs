/*
 * Holds a save's progress: per-scene int and bool tables of object states, checkpoints by scene,
 * tutorial states, play times and story choices. Scene tables take two lookups, LevelList by scene
 * name then SaveTable by object id, and a missing key gives null or default rather than an
 * exception. NewGame fills a fresh save in order: reset arrays, add trash island flags, call
 * ChangeName on each flag, CreateLT, then mark each tutorial never shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class ProgressData
{
    [Serializable]
    public class TutorialTable
    {
        // Key: tutorial id + 0 (side prompt) or 1; value: 0 never shown, 1 seen, 2 shown but unseen
        public Dictionary<string, int> tutorialTable = new Dictionary<string, int>();
    }

    public enum ShallowsChoice { NotSelected, Loose }
    public enum ReactorValveChoice { NotSelected, ActivatedValveOne, ActivatedValveTwo }

    [Serializable]
    public class ShallowsCompletionData { public ShallowsChoice shallowsChoice; }

    [Serializable]
    public class OpenOceanCompletionData { public ReactorValveChoice reactorValveChoice; }

    /// <summary>
    /// Both choices start NotSelected, each enum's zero value.
    /// </summary>
    public ShallowsCompletionData shallowsCompletionData = new ShallowsCompletionData();
    public OpenOceanCompletionData openOceanCompletionData = new OpenOceanCompletionData();
    // A toggled object's state (e.g. a faucet's): which of its states it is in, and its progress towards the next
    public int currentState, state;
    public float progressAmount;

    // Saved states of scene objects, per scene, by object id
    [Serializable]
    public class SaveTable<T>
    {
        public Dictionary<string, T> values = new Dictionary<string, T>();

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public T Get(string key)
        {
            // A missing key gives default, 0 or false, the same as a stored 0 or false; Contains
            // tells the two apart.
            return values.TryGetValue(key, out var value) ? value : default;
        }
    }

    [Serializable]
    public class LevelData
    {
        public string sceneName;
        public SaveTable<int> intArray = new SaveTable<int>();
        public SaveTable<bool> boolArray = new SaveTable<bool>();

        public LevelData(string sceneName)
        {
            this.sceneName = sceneName;
        }
    }

    [Serializable]
    public class LevelList
    {
        public List<LevelData> values = new List<LevelData>();

        public LevelData Get(string sceneName)
        {
            return values.Find(l => l.sceneName == sceneName);
        }

        public bool Contains(string sceneName)
        {
            return Get(sceneName) != null;
        }

        /// <summary>
        /// Appends without checking the scene name, and Get returns only the first match, so a
        /// duplicate scene entry is never read.
        /// </summary>
        public void Add(LevelData level)
        {
            values.Add(level);
        }
    }

    public LevelList levels = new LevelList();

    // Active respawn point per scene
    public Dictionary<string, int> checkPoints = new Dictionary<string, int>();

    public string version = "alpha 1.0.0";

    public TutorialTable tutorials = new TutorialTable();

    public List<string> speachHistoryList = new List<string>();

    public float TotalPlayTime;
    public float TimeAtLastCheckPoint;
    public long totalPlayTimeLong;

    public bool ReachedChoice(ProgressReaderBase.ChoiceEnum choice)
    {
        return this[ProgressReaderBase.ParseChoice(choice)].unlocked;
    }

    public List<int> getIntFromList<T>() where T : Enum
    {
        // Unboxes each member to its int value, e.g. {A, B, C} gives [0, 1, 2]; an enum not backed
        // by int throws on enumeration.
        return Enum.GetValues(typeof(T)).Cast<int>().ToList();
    }

    public T GetValue<T>(string valueName) where T : struct, Enum
    {
        // Matches the member name case-sensitively; an unknown name throws.
        return Enum.Parse<T>(valueName);
    }

    /// <summary> A new game's flags: every flag once, none set, every tutorial unseen. </summary>
    public void NewGame()
    {
        ResetArraysToMax();
        foreach (var e in getIntFromList<TrashIslandProgress>())
        {
            trashIslandBools.Add(new TrashIslandBool((TrashIslandProgress)e));
        }
        // Casting the first list to ProgressBool lets all eight lists, the new trash island flags
        // included, run ChangeName in one pass.
        foreach (var b in shallowsBools.Cast<ProgressBool>().Concat(expiredGroveBools).Concat(openOceanBools).Concat(newCarciniaBools)
                     .Concat(scuttleportBools).Concat(theUnfathomBools).Concat(theBleachedCityBools).Concat(trashIslandBools))
        {
            b.ChangeName();
        }
        CreateLT();
        foreach (TutorialCollection.Tutorials t in Enum.GetValues(typeof(TutorialCollection.Tutorials)))
        {
            // Two keys per tutorial, one per flag value; indexer assignment overwrites any key
            // already there.
            tutorials.tutorialTable[CrabFile.GetTutorialID(t.ToString(), true)] = 0;
            tutorials.tutorialTable[CrabFile.GetTutorialID(t.ToString(), false)] = 0;
        }
    }
}
