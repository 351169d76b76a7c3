using UnityEngine;

/// <summary>
/// A progress counter kept in the save's value table under progressKey.
/// </summary>
public class ProgressInt : MonoBehaviour
{
    public string progressKey;

    public bool IsUnlocked(string fileId, int value)
    {
        return ProgressReader.instance.GetFile(fileId).GetInt(progressKey) >= value;
    }

    public void UnlockValue(int value)
    {
        CrabFile.current.SetInt(progressKey, value);
    }
}
