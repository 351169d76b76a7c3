using System;

// A controller map as written to the save folder
[Serializable]
public class FullControllerData
{
    public string data;
}

/// <summary>
/// The player's controller maps: kept by key in the user settings and in the save folder.
/// </summary>
public static class RewiredConfigLoader
{
    // The maps were read from the save folder (or must not be read again)
    public static bool configDataLoaded;

    public static string GetData(string key)
    {
        var table = UserSettings.current.controllerMapTable;
        if (!table.ContainsKey(key) && !configDataLoaded)
        {
            table[key] = SaveDataMgr.Load<FullControllerData>(key)?.data;
        }
        return table.TryGetValue(key, out var data) ? data : null;
    }

    public static void SetData(string key, string value)
    {
        UserSettings.current.controllerMapTable[key] = value;
        SaveDataMgr.Save(key, new FullControllerData { data = value });
    }

    // Forget the maps in memory: they are read from the save folder again
    public static void ResetConfig()
    {
        UserSettings.current.controllerMapTable.Clear();
        configDataLoaded = false;
    }

    public static void PreventRewiredLoad()
    {
        configDataLoaded = true;
    }

    // The player's maps are dropped, in memory and in the save folder: Rewired's own maps stay
    public static void ResetControllerMapToFactory()
    {
        foreach (var key in new System.Collections.Generic.List<string>(UserSettings.current.controllerMapTable.Keys))
        {
            SetData(key, null);
        }
        configDataLoaded = false;
    }
}
