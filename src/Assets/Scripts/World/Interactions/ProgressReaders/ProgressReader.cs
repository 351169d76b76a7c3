using System.IO;

/// <summary>
/// Reads the progress kept by name in the active file's value table (see ProgressWriter).
/// </summary>
public class ProgressReader
{
    public static readonly ProgressReader instance = new ProgressReader();

    // Treats every item as not yet obtained
    public bool testing;

    static object Get(string key)
    {
        return CrabFile.current.valueTable.TryGetValue(key, out object v) ? v : null;
    }

    public string GetProgress(string key)
    {
        return Get(key) as string ?? "";
    }

    // Whether key was set with this choice
    public bool GetProgress(string key, ProgressReaderBase.ChoiceEnum choice)
    {
        return Get(key) is ProgressReaderBase.ChoiceEnum c && c == choice;
    }

    public ProgressReaderBase.ChoiceEnum GetChoice(string key, ProgressReaderBase.ChoiceEnum fallback)
    {
        return Get(key) as ProgressReaderBase.ChoiceEnum ?? fallback;
    }

    public ProgressReaderBase.ChoiceEnum CheckProgress(string key, ProgressReaderBase.ChoiceEnum fallback)
    {
        return GetChoice(key, fallback);
    }

    public bool GetItem(string key)
    {
        return Get(key) is ProgressReaderBase.ChoiceEnum;
    }

    public bool GetCompleted(string key)
    {
        return GetItem(key);
    }

    // The id of the file progress is read from: the active file's path
    public string GetId()
    {
        return CrabFile.current.filePath;
    }

    public CrabFile GetFile(string id)
    {
        return id == CrabFile.current.filePath ? CrabFile.current : SaveDataMgr.FromJson(File.ReadAllText(id));
    }
}

/// <summary>
/// Writes progress by name into the active file's value table: a text, a counter, or an item obtained with its choice.
/// </summary>
public class ProgressWriter
{
    public static readonly ProgressWriter instance = new ProgressWriter();

    public void SetProgress(string key, string value)
    {
        CrabFile.current.SetString(key, value);
    }

    public void SetProgress(string key, ProgressReaderBase.ChoiceEnum choice, bool value = true)
    {
        if (value) CrabFile.current.valueTable[key] = choice;
        else CrabFile.current.valueTable.Remove(key);
    }

    public void SetItem(string key, ProgressReaderBase.ChoiceEnum choice, bool value)
    {
        SetProgress(key, choice, value);
    }

    public void ModifyProgress(string key, int amount)
    {
        CrabFile.current.AddToInt(key, amount);
    }
}
