using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScriptableObjectsArchitecture.Collections;
using UnityEngine;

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
    public bool versionMismatch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            
            100.say($"versions: crab {VALUES.PRODUCT_VERSION} file {VERSION}".ToLogSpam());
            return (VERSION == VALUES.PRODUCT_VERSION) == false;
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
        VERSION = GetString(Saving.crabVersion);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteVersion()
    {
        SetString(Saving.crabVersion, VALUES.PRODUCT_VERSION);
    }

    public Dictionary<string, object> valueTable;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string GetString(string index)
    {
        string result = "";

        if (valueTable.ContainsKey(index) == true)
        {
            result = (string)valueTable[index];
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
        if (valueTable.ContainsKey(index) == true)
        {
            return true;
        }

        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int AdjustInt(string index, int value)
    {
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
        return moonShellID + "_BlockID";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    //For Moon Quest Purposes
    public int GetMoonShellStatus(string moonShellID)
    {
        int result;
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
        if (valueTable.ContainsKey(index) == false)
        {
            valueTable.Add(index, value);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public WorldData CollectWorldData(WorldData oldData)
    {
        WorldData output = new WorldData();
        string levelTitle = GameHook.instance.GetLevelEntityName();

        return output;
    }

    #region Saves to File

    public const string debugFuckedData = "\0";

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static CRABJson CreateJsonFile(CrabFile fileToSave)
    {
        CRABJson json = new CRABJson(fileToSave);
        string s = json.ToJson();
        string backupPath;
        foreach (var backupPathTemp in Saving.GetSaveBackupPaths(fileToSave.filePathSave))
        {
            backupPath = backupPathTemp.ToBackupPath(fileToSave.filePathSave);
            StreamWriter outputBackup = new StreamWriter(backupPath);
            outputBackup.Write(s);
            outputBackup.Close();
        }

        return json;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DebugSaveToFile()
    {
        var level = DebugManager.instance.GetLevel();
        var shell = level.shellPrefab.GetComponent<SimpleShellBehaviour>();
        
        var im = new Instance();
        table.SetString(CrabFile.CRAB_LOCATION, GameManager.instance.lastCheckpointSceneName, im);
        table.SetFloat(ValueKeys.SHELL_HEALTH, shell.maxHealth, im);
        table.SetFloat(ValueKeys.SHELL_HEALTH_MAX, shell.maxHealth, im);
        table.SetInt(StatManager.INT_UMAMI, 50, im);
        table.SetInt(StatManager.INT_UMAMI_BOX, 0, im);
        table.SetFloat(PlayTimeTracker.FLOAT_SECONDS_PLAYED, 0, im);
        table.SetString(CrabFile.CRAB_NEXT_UI, "", im);

        string fileName = $"Debug_{level.stringTitle}";
        string scenenameTemporary = level.loadSceneInfo.sceneRef.ScenePath;

        int versionTemp = StatManager.instance.shellIntegrityLevel;
        StatManager.instance.shellIntegrityLevel = 0;
        CrabFile fileToSave = CrabFile.Create(scenenameTemporary, GameManager.instance.playingBossName.v, fileName);
        StatManager.instance.shellIntegrityLevel = versionTemp;

        CRABJson json = null;
        
        ShellInsuranceData.WriteDataIntoFusionSave(SaveManager.currentSaveReal, fileToSave);
        
        string message;
        try
        {
            json = CreateJsonFile(fileToSave);
            message = $"FILE_{fileName} CONTENT: \n {json.ToJson()}";
        }
        catch (Exception err)
        {
            message = "ERR" + err.ToString();
        }
        
        Debug.LogError(message);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string SaveActiveToFile(string file, string name = "")
    {
        string save = "asdasdjkasdadasdasjkhajdshkjasdhjkad";
        string path = "";
        
        path = Saving.GetPathToSaveFile(file);
        FileStream f = path.CreateOrOpenFile();
        StreamWriter writer = new StreamWriter(f);
        writer.Write(save);
        writer.Close();
        return path;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string SaveScrobToFile(string file, CrabFile scrob, int slot, string name = "")
    {
        string path = Saving.GetPathToSaveFile(file);

        if (slot >= VALUES.SAVE_FILE_MAX)
        {
            100.say("SAVING OUT OF BOUNDS " + slot);
        }

        string save = scrob.ToJson();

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
            return "Checkpoint_A1R8";
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void CacheBossSave(string bossName)
    {
        CrabFile file = SaveData.instance.LoadFromFile(Saving.GetSavePath(cacheBossFile));
        if (file == null)
        {
            return;
        }
        file.OverwriteName(bossName);
        
        string path = Saving.GetPathToSaveFile(bossName);

        string save = file.ToJson();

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
        using (StreamReader reader = new StreamReader(path, true))
        {
            fileContents = reader.ReadToEnd();
            reader.Close();
        }
        
        if (Saving.RequirementCheckForCrabFile(fileContents, path, out result))
        {
            if (string.IsNullOrEmpty(fileContents))
            {
                100.say("FILE DATA SAMPLE GAVE EMPTY RESULTS");
                if (TryLoadJsonFromFileBackup(path, out var json))
                {
                    File.Copy(path.ToBackupPath(path), path, true);

                    result = ParseCrabJson(json);
                    Saving.RequirementCheckForCrabFile(result, path);
                }
            }
            
            return result;
        }

        if (path.Equals(cacheBossFile))
        {
            result = Saving.CheckpointA1R8();
            SaveManager.flagCheckpointCacheFileIsFuckedAndNeedsToBeReGenerated.v = true;
            string checkSceneName = GameManager.instance.lastCheckpointSceneName;
            SaveData.instance.SetString(CrabFile.CRAB_LOCATION, checkSceneName);
            
            100.say($"Rebuilding cache boss data with scene {checkSceneName}");
        }
        else
        {
            var json = CreateFromJSON(fileContents);
            result = ParseCrabJson(json);
        }

        if (result == null)
        {
            return result;
        }
        string s = result.filePathSave;
        foreach (var backupPathTemp in Saving.GetSaveBackupPaths(s))
        {
            string backupPath = backupPathTemp.ToBackupPath(s);
            //Double check data
            StreamWriter outputBackup = new StreamWriter(backupPath);
            outputBackup.Write(result.ToJson());
            outputBackup.Close();
        }
        
        string message = "FILE_" + path.GetSaveFileNameFromPath() + "\n CONTENT_JSON";
        message.say();
        Debug.LogError(message);
        
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool TryLoadJsonFromFileBackup(string path, out CRABJson c)
    {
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
        
        c = CreateFromJSON(fileContents);
        if (c == null)
        {
            return false;
        }
        if (c.VERSION != VALUES.PRODUCT_VERSION)
        {
            return false;
        }

        return true;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static CrabFile ParseCrabJson(CRABJson cJson)
    {
        CrabFile cf = new CrabFile(cJson);
        return cf;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static CRABJson CreateFromJSON(string jsonString)
    {
        var c = JsonUtility.FromJson<CRABJson>(jsonString);
        return c;
    }
    
    #endregion
}
