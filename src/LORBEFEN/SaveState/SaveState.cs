using UnityEngine.SceneManagement;

/// <summary>
/// Scene objects' saved states: kept per scene in the active file's progress data.
/// </summary>
public static class SaveState
{
    public static ProgressData save { get { return SaveDataMgr.data; } }

    public static string GetSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    public static void Save()
    {
        SaveDataMgr.SaveGameData();
    }
}
