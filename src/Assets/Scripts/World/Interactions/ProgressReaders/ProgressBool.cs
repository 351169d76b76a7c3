using UnityEngine;

/// <summary>
/// A progress flag an object sets: the setters and readers beside it unlock it.
/// </summary>
public class ProgressBool : MonoBehaviour
{
    public ProgressReaderBase.ChoiceEnum choice;

    public string progressKey { get { return ProgressReaderBase.ParseChoice(choice).ToString(); } }

    public bool unlocked { get { return SaveDataMgr.data[ProgressReaderBase.ParseChoice(choice)].unlocked; } }

    public bool IsUnlocked(string fileId)
    {
        return ProgressReader.instance.GetFile(fileId).progressData[ProgressReaderBase.ParseChoice(choice)].unlocked;
    }

    public void Unlock()
    {
        SaveDataMgr.SetProgress(ProgressReaderBase.ParseChoice(choice), true);
    }

    public void ChangeActive(bool active)
    {
        SaveDataMgr.SetProgress(ProgressReaderBase.ParseChoice(choice), active);
    }
}
