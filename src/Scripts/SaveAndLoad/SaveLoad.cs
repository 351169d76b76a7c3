using UnityEngine;

public static class SaveLoad
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SaveGame()
    {
        SaveGame(DataStored.playerFileChoice.v);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SaveGame(int index)
    {
        100.say($"Saving GAME, {SaveData.instance.filePathofChoice}");
        CrabFile fileToSave = GameHook.instance.CollectCrabFileToSave(SaveManager.currentSaveReal);
        string s = fileToSave.filePathSave.ToPersistentPath();
        SaveData.instance.SaveActiveToFile(s, fileToSave.fileName);
        100.say($"Saving GAME TO {s}");
        SaveManager.currentSaveReal.AddToRecentSaves(fileToSave.fileName);
        Instance.SaveAllDataInstance(fileToSave);
    }

    public static float lastSaveTime;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SaveSettings()
    {
        SaveData data = SaveData.instance;
        string persPath = DataStored.settingsFilePath.v;
        data.SaveActiveToFile(persPath);
        lastSaveTime = Time.realtimeSinceStartup;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void UpdatePlayTime()
    {
        lastSaveTime = Time.realtimeSinceStartup;
    }
}
