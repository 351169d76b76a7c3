/*
 * Static entry points for saving. SaveGame writes CrabFile.current through SaveDataMgr to a slot,
 * the GameManager's current slot by default, and SaveSettings writes user settings. lastSaveTime
 * records Time.realtimeSinceStartup, which ignores time scale, at the last settings save or
 * UpdatePlayTime call.
 */
using UnityEngine;

public static class SaveLoad
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SaveGame()
    {
        SaveGame(GameManager.instance.saveSlot);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SaveGame(int index)
    {
        100.say($"Saving GAME, {SaveDataMgr.GetSavePath(index)}");
        CrabFile fileToSave = CrabFile.current;
        string s = SaveDataMgr.GetSavePath(index);
        SaveDataMgr.Save(fileToSave, index);
        100.say($"Saving GAME TO {s}");
        // Both values are set on the in-memory file after Save has been called with it.
        fileToSave.mostRecentSave.lastLocation = fileToSave.currLocation;
        fileToSave.filePath = s;
    }

    public static float lastSaveTime;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SaveSettings()
    {
        SaveData data = SaveData.instance;
        string persPath = UserSettings.MAINPATH;
        UserSettings.SaveSettingsToFile();
        lastSaveTime = Time.realtimeSinceStartup;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void UpdatePlayTime()
    {
        lastSaveTime = Time.realtimeSinceStartup;
    }
}
