/*
 * Holds the mounted save (the static instance set by MountSave) with a string-keyed table of boxed
 * values, plus the file code that turns CrabFile objects into JSON and back. The typed getters are
 * not read-only: a missing key is added with a default ("", 0, 0f, false) before that default is
 * returned, so ContainsIndex is the way to test for a key without changing the table. Writes go
 * through SaveDataMgr.ToJson to paths under SaveDataMgr.saveFolder, and LoadFromFile falls back to
 * a backup copy when the file is missing or empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScriptableObjectsArchitecture.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class SaveData
{
    public static SaveData _i;
    public static SaveData instance
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set;
    }
    
    //player data
    public string filePathofChoice;
    /// <summary>
    /// Exposed both directly and through isBroken, which only reads and writes this field.
    /// </summary>
    public bool broken;
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void MountSave(SaveData s)
    {
        instance = s;
    }
    
    public bool isBroken
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return broken;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            broken = value;
        }
    }

    public string VERSION;
    public const string crabVersion = "crabVersion";
    /// <summary>
    /// Logs both versions, then reports any difference; a VERSION still null before ReadVersion, or
    /// empty because the key was missing, counts as a mismatch against a non-empty app version.
    /// </summary>
    public bool versionMismatch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            
            100.say($"versions: crab {Application.version} file {VERSION}".ToLogSpam());
            return (VERSION == Application.version) == false;
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Init()
    {
        //empty
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReadVersion()
    {
        // GetString adds an empty entry when crabVersion is absent, so reading a fresh table
        // leaves VERSION empty and the key present.
        VERSION = GetString(crabVersion);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteVersion()
    {
        SetString(crabVersion, Application.version);
    }

    /// <summary>
    /// Values are stored boxed, and each getter casts to its own type, so a key has to be read back
    /// with the same type it was stored as.
    /// </summary>
    public Dictionary<string, object> valueTable;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string GetString(string index)
    {
        string result = "";

        if (valueTable.ContainsKey(index) == true)
        {
            result = (string)valueTable[index];
            // A value equal to debugFuckedData (a lone NUL character) is treated as corrupt, and
            // the entry is reset to empty both in the table and in the returned value.
            if (result == debugFuckedData)
            {
                SetString(index, "");
                100.say("FOUND FUCK CHARACTER IN STRING DATA: " + index + " RESET TO EMPTY");
                result = "";
            }
        }
        else
        {
            valueTable.Add(index, result);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetString(string index, string value)
    {
        if (valueTable.ContainsKey(index) == true)
        {
            valueTable[index] = value;
        }
        else
        {
            valueTable.Add(index, value);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetInt(string index)
    {
        int result = 0;
        object objValue = 0;
        if (valueTable.ContainsKey(index) == true)
        {
            objValue = valueTable[index];
            // Unboxing needs an exact int: a boxed long or float under the key throws
            // InvalidCastException rather than converting.
            result = (int)objValue;
        }
        else
        {
            valueTable.Add(index, result);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int AddToInt(string index, int amt)
    {
        // Reads through GetInt, so a missing key starts at 0: AddToInt("k", 5) on an empty table
        // stores and returns 5.
        int x = GetInt(index);
        x += amt;
        SetInt(index, x);
        return x;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetIntFromArray(string index, int arrIndex)
    {
        int result = 0;
        object objValue = 0;
        if (valueTable.ContainsKey(index) == true)
        {
            // Accepts an int[] or a List<int> under the key; any other stored type, including the
            // plain 0 this method adds for a missing key, yields 0. With {4, 7}, index 1 gives 7
            // and index 2 gives 0. Only the upper bound is checked, so arrIndex must not be
            // negative.
            objValue = valueTable[index] as int[];
            if (objValue != null)
            {
                if (arrIndex < (objValue as int[]).Length)
                {
                    result = ((int[])objValue)[arrIndex];
                }
            }
            else
            {
                objValue = valueTable[index] as List<int>;
                if (objValue != null && arrIndex < (objValue as List<int>).Count)
                {
                    result = ((List<int>)objValue)[arrIndex];
                }
            }
        }
        else
        {
            valueTable.Add(index, result);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ContainsIndex(string index)
    {
        // The only lookup here that never adds a key to the table.
        if (valueTable.ContainsKey(index) == true)
        {
            return true;
        }

        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int AdjustInt(string index, int value)
    {
        // Same steps as AddToInt: read with a 0 default, add, write back and return the sum.
        int result = GetInt(index) + value;
        SetInt(index, result);
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInt(string index, int value)
    {
        if (valueTable.ContainsKey(index) == true)
        {
            valueTable[index] = value;
        }
        else
        {
            valueTable.Add(index, value);
        }

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public float GetFloat(string index)
    {
        float result = 0;
        object objValue = 0f;
        if (valueTable.ContainsKey(index) == true)
        {
            objValue = valueTable[index];
            // Needs a boxed float; an int stored under the key throws rather than widening.
            result = (float)objValue;
        }
        else
        {
            valueTable.Add(index, result);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool GetBool(string index)
    {
        bool result = false;
        object objValue = false;
        if (valueTable.ContainsKey(index) == true)
        {
            objValue = valueTable[index];
            // Needs a boxed bool; any other stored type throws InvalidCastException.
            result = (bool)objValue;
        }
        else
        {
            valueTable.Add(index, result);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetBool(string index, bool value)
    {
        if (valueTable.ContainsKey(index) == true)
        {
            valueTable[index] = value;
        }
        else
        {
            valueTable.Add(index, value);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string MoonShellStatusString(string moonShellID)
    {
        // For example "M1" becomes "M1_BlockID", the key GetMoonShellStatus reads.
        return moonShellID + "_BlockID";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    //For Moon Quest Purposes
    public int GetMoonShellStatus(string moonShellID)
    {
        int result;
        // A shell never seen gets status 0 stored before the read, so the read below always finds
        // the key.
        if (valueTable.ContainsKey(MoonShellStatusString(moonShellID)) == false)
        {
            //Never Run
            valueTable[MoonShellStatusString(moonShellID)] = 0;
            result = 0;
        }

        //The Numbering is exclusive for each shell
        result = (int) valueTable[MoonShellStatusString(moonShellID)];

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetValue(string index, object value)
    {
        if (valueTable.ContainsKey(index) == true)
        {
            valueTable[index] = value;
        }
        else
        {
            valueTable.Add(index, value);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void InitValue(string index, object value)
    {
        // Unlike SetValue, an existing value is kept; only a missing key is filled.
        if (valueTable.ContainsKey(index) == false)
        {
            valueTable.Add(index, value);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public WorldData CollectWorldData(WorldData oldData)
    {
        // Returns a new WorldData on each call.
        WorldData output = new WorldData();
        string levelTitle = SceneManager.GetActiveScene().name;

        return output;
    }

    #region Saves to File

    /// <summary>
    /// Marker string that GetString treats as corrupt data.
    /// </summary>
    public const string debugFuckedData = "\0";

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string CreateJsonFile(CrabFile fileToSave)
    {
        string json = SaveDataMgr.ToJson(fileToSave);
        string s = json;
        string backupPath;
        // GetSaveBackupPaths yields only the file's own path, so this writes one file at the
        // ToBackupPath location of fileToSave.filePath and leaves the main file alone.
        // StreamWriter replaces any existing contents there.
        foreach (var backupPathTemp in GetSaveBackupPaths(fileToSave.filePath))
        {
            backupPath = backupPathTemp.ToBackupPath(fileToSave.filePath);
            StreamWriter outputBackup = new StreamWriter(backupPath);
            outputBackup.Write(s);
            outputBackup.Close();
        }

        return json;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DebugSaveToFile()
    {
        string fileName = $"Debug_{SceneManager.GetActiveScene().name}";

        // The active file, as it stands in this scene
        CrabFile fileToSave = CrabFile.Replicate(CrabFile.current);
        fileToSave.currLocation = SceneManager.GetActiveScene().name;
        // Named Debug_ plus the scene name inside the save folder, so each scene gets its own
        // debug file.
        fileToSave.filePath = GetPathToSaveFile(fileName);

        // A fresh start here: the worn shell whole, half an umami meter
        var shell = AssetListCollection.GetShellPrefab(fileToSave.locationData.shellID);
        // If no prefab matches the shellID, the shell health copied from the active file is kept.
        if (shell != null)
        {
            fileToSave.locationData.shellHealth = shell.SHELL_HP_MAX;
        }
        fileToSave.locationData.umami = 50;

        string json = null;
        
        string message;
        // A failure while writing is caught and its text is logged in place of the JSON, so this
        // method does not throw from this step.
        try
        {
            json = CreateJsonFile(fileToSave);
            message = $"FILE_{fileName} CONTENT: \n {json}";
        }
        catch (Exception err)
        {
            message = "ERR" + err.ToString();
        }
        
        // LogError is used for both outcomes, so the result shows as an error in the console
        // either way.
        Debug.LogError(message);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string SaveActiveToFile(string file, string name = "")
    {
        // Serialises CrabFile.current at call time; the path depends only on file and is returned
        // so the caller knows where the save went.
        string save = SaveDataMgr.ToJson(CrabFile.current);
        string path = "";
        
        path = GetPathToSaveFile(file);
        FileStream f = path.CreateOrOpenFile();
        StreamWriter writer = new StreamWriter(f);
        writer.Write(save);
        writer.Close();
        return path;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string SaveScrobToFile(string file, CrabFile scrob, int slot, string name = "")
    {
        string path = GetPathToSaveFile(file);

        // The slot is checked only for this log line; an out-of-range slot still gets its file
        // written, at a path chosen by file.
        if (slot >= SaveDataMgr.SLOT_COUNT)
        {
            100.say("SAVING OUT OF BOUNDS " + slot);
        }

        string save = SaveDataMgr.ToJson(scrob);

        FileStream f = path.CreateOrOpenFile();
        StreamWriter writer = new StreamWriter(f);
        writer.Write(save);
        writer.Close();
        return path;
    }

    public static string cacheBossFile
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // Fixed file name of the checkpoint save that CacheBossSave copies from.
            return "Checkpoint_A1R8";
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void CacheBossSave(string bossName)
    {
        // Goes through LoadFromFile, so a missing checkpoint may be restored from its backup; with
        // neither, nothing is cached.
        CrabFile file = SaveData.instance.LoadFromFile(GetPathToSaveFile(cacheBossFile));
        if (file == null)
        {
            return;
        }
        // The loaded copy is renamed, then written to a file named bossName in the save folder.
        file.name = bossName;
        
        string path = GetPathToSaveFile(bossName);

        string save = SaveDataMgr.ToJson(file);

        FileStream f = path.CreateOrOpenFile();
        StreamWriter writer = new StreamWriter(f);
        100.say($"CACHE BOSS FILE {bossName}");
        writer.Write(save);
        writer.Close();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    //returns null if file does not exist
    public CrabFile LoadFromFile(string path)
    {
        // Missing file: a backup that parses and matches the current CrabFile VERSION is copied
        // into place and parsed; otherwise the result is null. No overwrite is needed, since the
        // file is absent.
        if (File.Exists(path) == false)
        {
            if (TryLoadJsonFromFileBackup(path, out var json))
            {
                File.Copy(path.ToBackupPath(path), path);
                
                return ParseCrabJson(json);
            }
            return null;
        }
        CrabFile result;
        string fileContents;
        // detectEncodingFromByteOrderMarks is true, so a byte order mark picks the encoding.
        using (StreamReader reader = new StreamReader(path, true))
        {
            fileContents = reader.ReadToEnd();
            reader.Close();
        }
        
        // Text that parses, or empty text, passes; a parsed file is returned as is, with its
        // filePath and backups left untouched.
        if (RequirementCheckForCrabFile(fileContents, path, out result))
        {
            // An empty file yields no CrabFile from the check, so the backup is tried and copied
            // over the empty file; with no usable backup the result stays null.
            if (string.IsNullOrEmpty(fileContents))
            {
                100.say("FILE DATA SAMPLE GAVE EMPTY RESULTS");
                if (TryLoadJsonFromFileBackup(path, out var json))
                {
                    File.Copy(path.ToBackupPath(path), path, true);

                    result = ParseCrabJson(json);
                }
            }
            
            return result;
        }

        // Text that failed to parse: the checkpoint file, given either as a full path or as a bare
        // name, is rebuilt from the active file instead of being read.
        if (path.Equals(GetPathToSaveFile(cacheBossFile)) || path.Equals(cacheBossFile))
        {
            // Rebuilt from the active file at the current scene
            result = CrabFile.Replicate(CrabFile.current);
            string checkSceneName = SceneManager.GetActiveScene().name;
            result.currLocation = checkSceneName;
            
            100.say($"Rebuilding cache boss data with scene {checkSceneName}");
        }
        else
        {
            // For any other path CreateFromJSON runs the same check, which fails again, so it
            // returns null and ParseCrabJson turns that into a null result.
            var json = CreateFromJSON(fileContents);
            result = ParseCrabJson(json);
        }

        if (result == null)
        {
            return result;
        }
        // Only a rebuilt file reaches this point: it takes the requested path as its filePath, and
        // its JSON is written to the backup location.
        string s = result.filePath = path;
        foreach (var backupPathTemp in GetSaveBackupPaths(s))
        {
            string backupPath = backupPathTemp.ToBackupPath(s);
            //Double check data
            StreamWriter outputBackup = new StreamWriter(backupPath);
            outputBackup.Write(SaveDataMgr.ToJson(result));
            outputBackup.Close();
        }
        
        string message = "FILE_" + path.GetSaveFileNameFromPath() + "\n CONTENT_JSON";
        message.say();
        Debug.LogError(message);
        
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool TryLoadJsonFromFileBackup(string path, out string c)
    {
        // c is set before each return, so on a version mismatch the caller still receives the
        // backup text.
        c = default;
        path = path.ToBackupPath(path);
        if (File.Exists(path) == false)
        {
            return false;
        }
        string fileContents;
        using (StreamReader reader = new StreamReader(path, true))
        {
            fileContents = reader.ReadToEnd();
            reader.Close();
        }
        
        // Null when the text fails to parse; an empty backup also ends here, as an empty string.
        c = CreateFromJSON(fileContents);
        if (string.IsNullOrEmpty(c))
        {
            return false;
        }
        // A new CrabFile instance supplies the current default VERSION, and a backup saved with
        // any other VERSION is refused.
        if (ParseCrabJson(c).VERSION != ScriptableObject.CreateInstance<CrabFile>().VERSION)
        {
            return false;
        }

        return true;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static CrabFile ParseCrabJson(string cJson)
    {
        // Null in, null out; any other text goes to SaveDataMgr.FromJson.
        CrabFile cf = cJson == null ? null : SaveDataMgr.FromJson(cJson);
        return cf;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    // The text if it holds a crab file, else null
    public static string CreateFromJSON(string jsonString)
    {
        // Because empty text passes the check, "" comes back as "" rather than null.
        var c = RequirementCheckForCrabFile(jsonString, null, out _) ? jsonString : null;
        return c;
    }

    // The named files (boss caches, debug files) lie beside the slots
    public static string GetPathToSaveFile(string file)
    {
        // For example, file "Checkpoint_A1R8" maps to saveFolder + "/Checkpoint_A1R8".
        return SaveDataMgr.saveFolder + "/" + file;
    }

    // The places a file's backups are kept: beside it
    public static string[] GetSaveBackupPaths(string path)
    {
        // Callers map each entry through ToBackupPath, so one array item means one backup file.
        return new[] { path };
    }

    // Whether the text reads as a crab file (an empty text passes, with no file)
    public static bool RequirementCheckForCrabFile(string contents, string path, out CrabFile result)
    {
        result = null;
        try
        {
            // Only a Newtonsoft JsonException counts as failure; other exceptions from FromJson
            // propagate to the caller.
            if (!string.IsNullOrEmpty(contents)) result = SaveDataMgr.FromJson(contents);
            return true;
        }
        catch (Newtonsoft.Json.JsonException)
        {
            return false;
        }
    }
    
    #endregion
}
