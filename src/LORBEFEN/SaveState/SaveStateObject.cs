/*
 * Stores one integer state per object in the current scene's level data, keyed by saveID or, when
 * that is empty, the instance ID as a string. With loadOnAwake, enabling in play mode loads the
 * stored value when a saveID is set and otherwise writes the current state. Loading defaults state
 * to 0 when nothing is stored and then sets loaded.
 */
using UnityEngine;

[ExecuteAlways]
public class SaveStateObject : SaveStateID
{
    public bool loadOnAwake = false;
    public bool debugPrint;
    [NaughtyAttributes.ReadOnly]
    public int state;
    public bool loaded;


    public virtual void OnEnable()
    {
        loaded = false;
        if (Application.isPlaying && loadOnAwake)
        {
            var levelName = SaveState.GetSceneName();
            var saveindex = GetSaveIndex();
            // Equal only when saveID is empty and GetSaveIndex fell back to the instance ID.
            if (saveindex != GetInstanceID().ToString())
            {
                LoadFromFile();
            }
            else
            {
                SaveToFile();
            }
        }
    }

    public virtual void SaveToFile(int newState)
    {
        state = newState;
        SaveToFile();
    }

    public virtual void SaveToFile()
    {
        var saveData = SaveDataMgr.data.levels.Get(SaveState.GetSceneName());
        // Creates the scene's level entry on first save so the write below has a target.
        if (saveData == null)
        {
            SaveDataMgr.data.levels.values.Add(new ProgressData.LevelData(SaveState.GetSceneName()));
            saveData = SaveDataMgr.data.levels.Get(SaveState.GetSceneName());
        }
        
        var saveIndex = GetSaveIndex();
        saveData.intArray.values[saveIndex] = state;
        if (debugPrint)
        {
            Debug.Log($"SaveStateObject {gameObject} with saveIndex of {saveIndex} ({name}) succesfully saved due to call with value of {state}", gameObject);
        }
    }

    public virtual void LoadFromFile()
    {
        // Reset first, so a key absent from the save reads as 0 rather than keeping the previous
        // value.
        state = 0;

        //Hold up.. load the state.
        if (!SaveDataMgr.data.levels.Contains(SaveState.GetSceneName()))
        {
            SaveDataMgr.data.levels.Add(new ProgressData.LevelData(SaveState.GetSceneName()));
        }

        var data = SaveDataMgr.data.levels.Get(SaveState.GetSceneName());

        var saveIndex = GetSaveIndex();
        if (data.intArray.Contains(saveIndex))
        {
            state = data.intArray.Get(saveIndex);
            if (debugPrint)
            {
                Debug.Log($"SaveStateObject {gameObject} with saveIndex of {saveIndex} ({name}) succesfully loaded on call with value of {state}", gameObject);
            }
        }
        loaded = true;
    }

    public string GetSaveIndex()
    {
        return (string.IsNullOrEmpty(saveID))?GetInstanceID().ToString():saveID;
    }
}
