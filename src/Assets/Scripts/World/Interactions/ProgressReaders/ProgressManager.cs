/*
 * One shared instance reads and writes the active crab file's progress data and raises
 * OnProgressUpdate after each change.
 */
using System;

/// <summary>
/// Story progress of the active save: dialogue and story steps seen (by index, in the speech history) and progress flags.
/// </summary>
public class ProgressManager
{
    public static readonly ProgressManager Instance = new ProgressManager();

    public event Action OnProgressUpdate;

    public bool finishedArea2;

    public static ProgressData data { get { return CrabFile.current.progressData; } }

    public bool CheckProgress(string index)
    {
        return data.speachHistoryList.Contains(index);
    }

    public void SetProgress(string index)
    {
        // Duplicates are skipped, but listeners are still notified when the index was already
        // present.
        if (!CheckProgress(index))
            data.speachHistoryList.Add(index);
        OnProgressUpdate?.Invoke();
    }

    public int CheckChoice(ProgressReaderBase.ChoiceEnum choice)
    {
        // A choice with a constant reads that integer from the file; otherwise it gives 1 if the
        // choice was reached, else 0.
        return !string.IsNullOrEmpty(choice.constant) ? CrabFile.current.GetInt(choice.constant) : data.ReachedChoice(choice) ? 1 : 0;
    }

    public void SetChoice(ProgressReaderBase.ChoiceEnum choice, int value)
    {
        if (!string.IsNullOrEmpty(choice.constant)) CrabFile.current.SetInt(choice.constant, value);
        else SaveDataMgr.SetProgress(ProgressReaderBase.ParseChoice(choice), value > 0);
        OnProgressUpdate?.Invoke();
    }

    public void UpdateValues(bool notify, bool save, bool reload)
    {
        if (reload)
            SaveDataMgr.NotifyLoaded(CrabFile.current);
        if (save)
            SaveDataMgr.SaveGameData();
        if (notify)
            OnProgressUpdate?.Invoke();
    }
}
