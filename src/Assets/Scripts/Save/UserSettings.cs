/*
 * Keeps the game's settings as a string-to-int table in memory, mirrored to a binary file of
 * key/value pairs under the persistent data path, and turns stored values into Unity screen,
 * quality and post-processing changes. The current and defaults accessors create their instances
 * on first read through InitSettings, which loads the file or, when none exists, builds and saves
 * a fresh one through FirstInitialization. The typed getters and setters all work on the current
 * table, and toggles, sliders and enums rewrite the whole file after each change. Resolution
 * choices index into width and height tables that InitResolutions fills from the display's modes,
 * and SetVSync and SetFramerateCap do nothing until those tables exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using Rewired;
using Debug = UnityEngine.Debug;
using System.IO;
using UnityEngine.Rendering;
using TMPro;
using Cinemachine;
using Cinemachine.PostFX;
using FMODUnity;
using NaughtyAttributes;
using System.Linq;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Size efficient way of storing our user settings
/// </summary>
public class UserSettings
{
    /// <summary>
    /// Backing field for current. While it is null, reading current runs InitSettings.
    /// FirstInitialization and LoadUserSettings each replace it with a new instance.
    /// </summary>
    public static UserSettings _current;

    /// <summary>
    /// Factory defaults, meant for "Reset to Defaults" button
    /// </summary>
    public static UserSettings _defaults;

    /// <summary>
    /// A unified representation of different bool values
    /// the key represents what gets checked, I.E ["MotionBlur"] checks if Motion Blur is enabled
    /// the value 0 or 1, stores the bool val...
    /// a value of -1 implies a key exits for another version of the app, but is invalid for this version
    /// </summary>
    public Dictionary<string,int> valueTable = new Dictionary<string, int>();

    /// <summary>
    /// Controller map entries by key, checked by HasRewiredData before it asks SaveDataMgr.
    /// SaveSettingsToFile writes only valueTable, so these entries never reach settings.dat, and a
    /// reload starts with an empty map.
    /// </summary>
    public Dictionary<string, string> controllerMapTable = new Dictionary<string, string>();

    /// <summary>
    /// The file that LoadUserSettings reads and SaveSettingsToFile overwrites.
    /// </summary>
    public static string MAINPATH = Application.persistentDataPath + "/settings.dat";
    /// <summary>
    /// File.Exists returns false for a null path, so while this is unassigned ResetDefaults takes
    /// its factory-reset branch.
    /// </summary>
    public static string REWIREDPATH;

    /// <summary>
    /// Parallel tables indexed by resolution choice, where slot i of the widths pairs with slot i
    /// of the heights. While they are null, SetResolution calls InitResolutions to build them.
    /// </summary>
    public static int[] validResolutionWidths;
    public static int[] validResolutionHeights;
    /// <summary>
    /// Distinct display modes collected by InitResolutions. Entries stay across calls until
    /// UpdatePostEffects replaces the list.
    /// </summary>
    public static List<Resolution> resolutions = new List<Resolution>();

    public static UserSettings current
    {
        get
        {
            // InitSettings loads the file and may create it, so the first read of current can
            // touch the disk.
            if (_current == null)
                InitSettings();

            return _current;
        }
    }

    public static UserSettings defaults
    {
        get
        {
            // InitSettings creates _defaults only while it is still null, so an existing defaults
            // instance is kept.
            if (_defaults == null)
                InitSettings();

            return _defaults;
        }
    }

    /// <summary>
    /// hopefully the lowest performing option we need to process...
    /// references a different cached value set, as we know if Stereo Enabled at startup, and can thus save a few cylces when querrying this value.
    /// </summary>
    public static bool stereoEnabled { get { return GetBool(SettingsOptionsStruct.stereoRender.stringIndex); } }

    /// <summary>
    /// An entry counts only when its int is exactly 1; 0, -1 and every other value are ignored. An
    /// empty table gives false.
    /// </summary>
    public static bool AnyTrue()
    {
        foreach (var item in current.valueTable.Values)
        {
            if(item == 1)
                return true;
        }

        return false;
    }

    public static string[] GetKeys()
    {
        // ToArray takes a snapshot, so later changes to the table do not show in the returned
        // array.
        return current.valueTable.Keys.ToArray();
    }

    public static bool DefaultsContainKey(string index)
    {
        return defaults.valueTable.ContainsKey(index);
    }

    // just reload existing default users file
    public static void ResetDefaults()
    {
        //needed for debug actions
        SettingsOptionsStruct.UpdateStrings();

        // LoadUserSettings fills _current but sets _defaults only when it has to create the file.
        // The defaults getter below creates _defaults if it is still null.
        if (_defaults == null)
            LoadUserSettings();

        if (!File.Exists(REWIREDPATH))
        {
            if (RewiredConfigLoader.configDataLoaded)
                RewiredConfigLoader.ResetControllerMapToFactory();
        }

        // These are copies, so later edits to current do not reach defaults. From here on defaults
        // mirrors what current held at this moment, and ResetToDefaults restores that snapshot.
        defaults.valueTable = new Dictionary<string, int>(current.valueTable);
        defaults.controllerMapTable = new Dictionary<string, string>(current.controllerMapTable);
        Debug.Log("Loaded Default Settings File");
    }

    public static void DebugOptionsState()
    {
        foreach (var item in current.valueTable)
        {
            Debug.Log($"{item.Key} : {item.Value}");
        }
    }

    public static void DebugDefaultsOptionsState()
    {
        foreach (var item in defaults.valueTable)
        {
            Debug.Log($"{item.Key} : {item.Value}");
        }
    }

    public static int GetInt(string index)
    {
        Dictionary<string, int> target = current.valueTable;

        // A missing key reads as 0. A setting never written therefore gives false from GetBool and
        // allEnumOptions[0] from GetEnum.
        if (!target.ContainsKey(index))
            return 0;

        return target[index];
    }

    public static bool GetBool(string index)
    {
        // Only 1 is true. 0, -1 (the marker for keys of another version) and any other value are
        // false.
        return GetInt(index) == 1;
    }

    public static void SetBool(string index, bool val)
    {
        SetInt(index, val ? 1 : 0);
    }

    /// <summary>
    /// Writes only the in-memory table. Persistence needs SaveSettingsToFile, which SetToggle,
    /// SetSlider and SetEnum call themselves.
    /// </summary>
    public static void SetInt(string index, int value)
    {
		Dictionary<string, int> target = current.valueTable;
        try
        {
            // The indexer adds a missing key or overwrites an existing one.
            target[index] = value;
        }
        catch
        {
            target.Add(index, value);
        }
    }

    // The options menu's settings by name: an enum keeps its value's index in allEnumOptions, a slider its float's bits
    public static string[] allToggleOptions = { "EnemyHealthBars", "MenuMusicToggle", "InvertXAimAim", "InvertYAimAim" };
    public static string[] allSliderOptions = { "MasterVolume", "MusicVolume", "SFXVolume" };
    /// <summary>
    /// Index layout is every AssistPreset name in declaration order, then "Off" and "On". With N
    /// preset names, "Off" sits at N and "On" at N+1.
    /// </summary>
    public static string[] allEnumOptions = Enum.GetNames(typeof(CrabFile.AssistPreset)).Concat(new[] { "Off", "On" }).ToArray();

    public static bool GetToggle(string index)
    {
        return GetBool(index);
    }

    public static void SetToggle(string index, bool on)
    {
        SetBool(index, on);
        // Each toggle change rewrites the whole settings file.
        SaveSettingsToFile();
    }

    // A volume never set plays at the audio's default (see AudioManager.InitBusses)
    public const float defaultSlider = 0.66f;

    public static float GetSlider(string index)
    {
        // The key is checked directly because GetInt would return 0 for a missing key, and bits 0
        // read back as 0.0f.
        if (!current.valueTable.ContainsKey(index))
            return defaultSlider;
        // Reinterprets the stored int as float bits. For example, 0.5f is stored as 1056964608
        // (0x3F000000) and reads back exactly as 0.5f.
        return BitConverter.Int32BitsToSingle(GetInt(index));
    }

    public static void SetSlider(string index, float value)
    {
        // Stores the exact bits, so the float round-trips without any rounding.
        SetInt(index, BitConverter.SingleToInt32Bits(value));
        SaveSettingsToFile();
    }

    public static int GetEnumIndex(string value)
    {
        // IndexOf gives -1 for an unknown or null name, and Max turns that into 0, so an unknown
        // value is stored as the first option.
        return Math.Max(0, Array.IndexOf(allEnumOptions, value));
    }

    public static string GetEnum(string index)
    {
        // The stored int is used directly as an array index. A value below 0, such as -1, or one
        // past the array's end throws IndexOutOfRangeException.
        return allEnumOptions[GetInt(index)];
    }

    public static string GetString(string index)
    {
        return GetEnum(index);
    }

    public static void SetEnum(string index, string value)
    {
        SetInt(index, GetEnumIndex(value));
        SaveSettingsToFile();
    }

    public static void SetPreset(string preset)
    {
        // Stored under the fixed key "UIPreset" as an index into allEnumOptions.
        SetEnum("UIPreset", preset);
    }

    public static void SaveLastAllEnum()
    {
        SaveSettingsToFile();
    }

    public static string GetPrintableFromString(string value)
    {
        // Inserts a space wherever a lowercase letter is followed by an uppercase letter or a
        // digit. "MasterVolume" becomes "Master Volume", while "SFXVolume" is unchanged because no
        // lowercase letter comes before the V.
        return System.Text.RegularExpressions.Regex.Replace(value, "(?<=[a-z])(?=[A-Z0-9])", " ");
    }

    // The screen's resolution, no larger than the given size
    public static Resolution GetCurrentResolution(int maxWidth, int maxHeight)
    {
        // Each dimension is clamped on its own. On a 2560x1440 screen with limits 1920x1200 the
        // result is 1920x1200, which need not match any display mode.
        return new Resolution { width = Math.Min(Screen.width, maxWidth), height = Math.Min(Screen.height, maxHeight), refreshRate = Screen.currentResolution.refreshRate };
    }

    public static string GetRewiredData(string index)
    {
        return RewiredConfigLoader.GetData(index);
    }

    public static void SetRewiredData(string index, string value)
    {
        RewiredConfigLoader.SetData(index, value);
    }

    public static bool HasRewiredData(string key)
    {
        // The in-memory map takes precedence; only a missing key falls back to loading saved
        // controller data under the same key.
        if (current.controllerMapTable.ContainsKey(key))
            return true;

        FullControllerData fullControllerData = SaveDataMgr.Load<FullControllerData>(key);

        return fullControllerData != null;
    }

    /// <summary>
    /// A quick hack to get a useable default language, and to provide a default language we know how to always generate
    /// </summary>
    public static void InitializeSystemLanguage()
    {
        // The enum's name, for example "English", is the form compared against each language's
        // ToString below.
        string localLang = Application.systemLanguage.ToString();
        // Set whether or not a matching language exists, so generation has a language name either
        // way.
        SaveDataMgr.generationLanguageName = localLang;

        var languages = LocalizationManager.GetLanguageList();
        foreach (var item in languages)
        {
            if (item.ToString() == localLang)
            {
                // Stops at the first match. When nothing matches, the current language is left as
                // it was.
                LocalizationManager.SetCurrentLanguage(localLang);
                break;
            }
        }
    }

    //make intial files, used in new game
    public static void FirstInitialization()
    {
        // This must be assigned before SaveSettingsToFile, which reads current. A null here would
        // send the getter back into InitSettings, which would find no file and start
        // FirstInitialization again.
        _current = new UserSettings();

        InitializeSystemLanguage();

        //write current settings to file
        SaveSettingsToFile();

        // Likewise assigned before ResetToDefaults, which reads defaults. A fresh instance has an
        // empty table, so the copy leaves current empty, and the file holds no entries until a
        // setter writes one.
        UserSettings._defaults = new UserSettings();
        UserSettings.ResetToDefaults();//generates a new default options file based on current aspect ratio and native resolution

        //now point settings back to where it was loaded from
        LoadUserSettings();

        // Runs after the nested LoadUserSettings, which on a Windows player has already called
        // ResetConfig once.
        RewiredConfigLoader.ResetConfig();
    }

    public static void SaveSettingsToFile()
    {
        // FileMode.Create truncates any existing file, so the file holds exactly the current
        // table. Each entry is the key as a length-prefixed UTF-8 string followed by the value as
        // a 4-byte little-endian int, with no header or count.
        using (FileStream writerFileStream = new FileStream(MAINPATH, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            using (BinaryWriter writer = new BinaryWriter(writerFileStream, System.Text.Encoding.UTF8, false))
            {
                foreach (var item in current.valueTable)
                {
                    writer.Write(item.Key);
                    writer.Write(item.Value);
                }

                writer.Flush();

                // Flushes through to the device as well as to the OS before the stream closes.
                writerFileStream.Flush(flushToDisk: true);
            }
        }
    }

    public static void LoadUserSettings(bool loadRewired = true)
    {
        //check if file exits on disk
        if (File.Exists(MAINPATH))
        {
            // A new instance replaces the old one. Keys set in memory but never saved are dropped,
            // and controllerMapTable starts empty.
            _current = new UserSettings();

            // Opened with FileShare.None, so an IOException occurs if the file is already open
            // elsewhere.
            using (FileStream readerFileStream = new FileStream(MAINPATH, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                using (BinaryReader reader = new BinaryReader(readerFileStream, System.Text.Encoding.UTF8, false))
                {
                    // Reads pairs until the end of the stream. A file cut off mid-pair throws
                    // EndOfStreamException, a key that appears twice makes Add throw
                    // ArgumentException, and an empty file gives an empty table.
                    while (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        //get the key of the value we want
                        string key = reader.ReadString();

                        //the value is an int
                        int value = reader.ReadInt32();

                        //add it to the hash table
                        current.valueTable.Add(key, value);
                    }
                }
            }
        }
        else
        {
            // No file yet, so one is built with the system language and a fresh table.
            FirstInitialization();
        }
        //clear any prior validity checks, regenerate and run controlMap
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Only in a Windows standalone player; the editor and every other platform skip this
            // call.
            RewiredConfigLoader.ResetConfig();
        }
    }

    public static IEnumerator LoadRewiredDataRoutine(){
        // Yields once, so the routine ends after a single frame.
        yield return null;
    }

    public static void UpdatePostEffects()
    {
        // Quality
        UserSettings.validResolutionWidths = new int[] { 1280, 2560, 3840 };
        UserSettings.validResolutionHeights = new int[] { 1280, 2560, 3840 };
        UserSettings.resolutions = new List<Resolution>();
    }

    public void SetAntialiasing(bool on)
    {
    }

    public void SetTextureQuality(int choice)
    {
        // Unity halves texture size per step: 0 is full size, 1 is half, 2 is a quarter.
        QualitySettings.masterTextureLimit = choice;
	}

    public void SetGraphicsQuality(int choice)
    {
    }

    public void SetMotionBlur(bool choice)
    {
    }

    public void SetSunShafts(bool choice)
    {
    }

    public void SetBloom(bool choice)
    {
        // Does nothing when no global volume is set or its profile has no Bloom setting.
        if (Settings.mainCamGlobalVol != null)
        {
            if (Settings.mainCamGlobalVol.profile.TryGetSettings<Bloom>(out var bloom))
            {
                bloom.active = choice;
            }
        }
    }

    public void SetAO(bool choice)
    {
        // Same guards as SetBloom, applied to the AmbientOcclusion setting.
        if (Settings.mainCamGlobalVol != null)
        {
            if (Settings.mainCamGlobalVol.profile.TryGetSettings<AmbientOcclusion>(out var ao))
            {
                ao.active = choice;
            }
        }
    }

    /// <summary>
    /// You need to call this
    /// </summary>
    /// <param name="isPreLoad"></param>
    public static void InitSettings(bool isPreLoad = false)
    {
        // Reloads from disk on every call, replacing the in-memory current.
        LoadUserSettings();

        // Created only when missing, so a defaults table filled by ResetDefaults survives later
        // calls.
        if (_defaults == null)
            _defaults = new UserSettings();
    }

    public static void ApplySettings(bool effectResolution = false, bool isPreLoad = false)
    {
        // Each option receives its stored int, or 0 when the key is missing. The actions run in
        // this order, with resolution last.
        SettingsOptionsStruct.graphicsQuality.DoAction(GetInt(SettingsOptionsStruct.graphicsQuality.stringIndex));
        SettingsOptionsStruct.stereoRender.DoAction(GetInt(SettingsOptionsStruct.stereoRender.stringIndex));
        SettingsOptionsStruct.displayMode.DoAction(GetInt(SettingsOptionsStruct.displayMode.stringIndex));
        SettingsOptionsStruct.frameRateCap.DoAction(GetInt(SettingsOptionsStruct.frameRateCap.stringIndex));
        SettingsOptionsStruct.textureQuality.DoAction(GetInt(SettingsOptionsStruct.textureQuality.stringIndex));
        SettingsOptionsStruct.motionBlurEnabled.DoAction(GetInt(SettingsOptionsStruct.motionBlurEnabled.stringIndex));
        SettingsOptionsStruct.sunShaftsEnabled.DoAction(GetInt(SettingsOptionsStruct.sunShaftsEnabled.stringIndex));
        SettingsOptionsStruct.displayResolution.DoAction(GetInt(SettingsOptionsStruct.displayResolution.stringIndex));
    }
		

	public static void LoadNewDefaults()
	{

	}

    public static void ResetToDefaults()
    {
        //needed for debug actions
        SettingsOptionsStruct.UpdateStrings();

        //overwrite valuetable
        current.valueTable = new Dictionary<string,int>(defaults.valueTable);
        // Pushes every restored value to the screen and quality settings before the file is saved.
        ApplySettings(effectResolution: true);
        RewiredConfigLoader.PreventRewiredLoad();
        //Save settings to file
        UserSettings.SaveSettingsToFile();
    }


	public static void InitResolutions() {
		// Windowed 32-bit processes use a fixed four-entry table whose first two slots stay 0.
		// Choices landing on slots 0 or 1 hit the zero check in SetResolution.
		if (Screen.fullScreenMode == FullScreenMode.Windowed && IntPtr.Size != 8)
		{
			//Size of 32bit Window-size 
			validResolutionWidths  = new int[] { 0000, 0000, 1867, 2240 }; //0000-0000 nope should always default already
			validResolutionHeights = new int[] { 0000, 0000, 1200, 1600 };
		}
		else
		{
			// Starting tables. The final loop overwrites slots 1 and up from the collected modes,
			// and slot 0 stays 0.
			UserSettings.validResolutionWidths  = new int[] { 0000, 1280, 1920, 2559, 2560, 3000, 3400, 3440, 3840, 4096, 5120, 7680 };
			UserSettings.validResolutionHeights = new int[] { 0000,  720, 1080, 1439, 1440, 1600, 1600, 1440, 2160, 2304, 2880, 4320 };

			int scalefactor   =  70;
			int offset        = 180;
				
			for (int i = 0; i < Screen.resolutions.Length; i++) //all of: Display
			{
				// (int)(180 - 70 * 0.25) is 162, so the left side is width * 162 / 100, which
				// exceeds 2559 for widths of 1580 or more. Together with width - 128 < 1280
				// (widths below 1408), a 64-bit process keeps only modes 1408 to 1579 wide and at
				// least 400 tall. Other processes keep every mode.
				if((float)Screen.resolutions[i].width * (int)(offset-scalefactor*0.25f)/100 > 2559 
				|| Screen.resolutions[i].width == 2559 || Screen.resolutions[i].width < 800 
				|| Screen.resolutions[i].height < 400
				|| Screen.resolutions[i].width -128 < 1280) {
					if(IntPtr.Size == 8)
						continue;
				}
				else if ((Screen.resolutions[i].width >= 1280 || Screen.resolutions[i].height >= 720) &&
						(Screen.resolutions[i].width - 128 >= 1280 || Screen.resolutions[i].width >= 1200)) {
					
				}
				else {
					if(IntPtr.Size == 8)
						continue;
				}
					
				// Ensure no duplicate resolutions appear for the same resolution in the same display
				// We assume that the resolution list is already in increasing quality checking it in
				// reverse order guarantees that we get the best possible refresh rate for the resolution
				bool add = true;
				// A mode is skipped when a later entry has the same size. For each size, only the
				// last entry and its refresh rate are kept.
				for (int j = (i+1); j < Screen.resolutions.Length; j++)
				{
					if(Screen.resolutions[i].width == Screen.resolutions[j].width && Screen.resolutions[i].height == Screen.resolutions[j].height ) {				
						add = false;
						break;
					}
				}
				
				// Check if it already exists in the list
				if(add) {
					// Also skips a mode already in the list from an earlier call, matched on
					// width, height and refresh rate.
					for (int j = 0; j < UserSettings.resolutions.Count; j++)
					{
						// Why would we also add the refreshrate into the comparison aswell?
						if(UserSettings.resolutions[j].width == Screen.resolutions[i].width && UserSettings.resolutions[j].height == Screen.resolutions[i].height 
						&& UserSettings.resolutions[j].refreshRate== Screen.resolutions[i].refreshRate) {
							add = false;
							break;
						}
					}
				}
				
				// Add to list
				if(add)
					UserSettings.resolutions.Add (Screen.resolutions[i]);
			}
			
			// Index of the last collected mode, taken as the largest. It is -1 when nothing was
			// collected; the final loop then does not run and the starting tables remain.
			int biggest = UserSettings.resolutions.Count - 1;

			// Determine if the monitor is on 21:9 or 16:9
			bool isUltrawide = false;
			// The display counts as ultrawide if any mode is at least 2560x1080, exactly 2560 wide
			// and over 1000 tall, or exactly 3440 wide and over 1400 tall. A display topping out
			// at 1920x1080 does not count.
			for (int i = 0; i < Screen.resolutions.Length; i++)
			{
				//Does perform a rough aspect ratio check
				if(Screen.resolutions[i].width == 2560 && Screen.resolutions[i].height > 1000 ||
				   Screen.resolutions[i].width == 3440 && Screen.resolutions[i].height > 1400) 
				{
					isUltrawide = true;
				}
				else if(Screen.resolutions[i].width >= 2560 && Screen.resolutions[i].height >= 1080) 
				{
					isUltrawide = true;
				}
					
				if(isUltrawide)
					break;
			}
			
			// Slot i+1 is filled from collected mode i. The loop stops at whichever runs out
			// first, the modes or the table.
			for (int i = 0; i < UserSettings.resolutions.Count && i + 1 < validResolutionWidths.Length; i++)
			{
				// Both branches write mode i's height and differ only in when the ultrawide width
				// is used. Here it applies whenever the largest mode reaches the table's next
				// entry; below, only when mode i is the largest size itself.
				if(UserSettings.resolutions[biggest].width >= validResolutionWidths[i+1] && 
				   UserSettings.resolutions[biggest].height >= validResolutionHeights[i+1]) 
				{
					if(isUltrawide) 
					{
						// 21:9 
						validResolutionWidths[i+1]  = (int)(UserSettings.resolutions[i].width * ((float)offset/100));
						validResolutionWidths[i+1] += (int)(UserSettings.resolutions[i].width * ((float)scalefactor*i/100));
					} 
					else 
					{
						// 16:9 or similar
						validResolutionWidths[i+1] = UserSettings.resolutions[i].width;
					}
					validResolutionHeights[i+1] = UserSettings.resolutions[i].height;
				}
				else
				{
					// Here the ultrawide formula applies only to the mode matching the largest
					// size; every other mode keeps its own width.
					if(UserSettings.resolutions[i].width == UserSettings.resolutions[biggest].width && UserSettings.resolutions[i].height == UserSettings.resolutions[biggest].height &&
					   isUltrawide) 
					{
						// 21:9 
						validResolutionWidths[i+1]  = (int)(UserSettings.resolutions[i].width * ((float)offset/100));
						validResolutionWidths[i+1] += (int)(UserSettings.resolutions[i].width * ((float)scalefactor*i/100));
					}
					else
						validResolutionWidths[i+1] = UserSettings.resolutions[i].width;
					
					validResolutionHeights[i+1] = UserSettings.resolutions[i].height;
				}
			}
		}
	}//end InitResolutions
	
	
    public static void SetResolution()
    {
        UserSettings settings = UserSettings.current;
        // The choice from the options struct. The aspect setting below shifts it by 0, 1 or 2 into
        // the width and height tables.
        int currentResolutionChoice = SettingsOptionsStruct.displayResolution.GetCurrentIndex();

        if (UserSettings.validResolutionWidths == null || UserSettings.validResolutionHeights == null)
        {
            // Builds the tables on first use; they are rebuilt only while null.
            InitResolutions();
        }

        //maybe indexing and not using enumcall?
        switch ((ResolutionOptions)GetInt("res"))
        {
            // Index used as is. Slot 0 is 0 in every table InitResolutions builds, so choice 0
            // here logs the zero-size error.
            case ResolutionOptions.Aspect4x3:

                if (UserSettings.validResolutionWidths[currentResolutionChoice] > 0 &&
                   UserSettings.validResolutionHeights[currentResolutionChoice] > 0)
                {
                    // Keeps the current fullscreen flag; only width and height change.
                    Screen.SetResolution(
                        UserSettings.validResolutionWidths[currentResolutionChoice], //width provide based on settings struct
                        UserSettings.validResolutionHeights[currentResolutionChoice], //height provide based on settings struct
                        Screen.fullScreen,
                        0
                    );
                }
                else
                {
                    Debug.LogError("SetRenderingResolution: Width or Height is zero! ");
                }

                break;
            // Shifted by one. In the twelve-entry starting table, before any overwrite, choice 0
            // reads slot 1, which is 1280x720.
            case ResolutionOptions.Aspect16x9:
                if (UserSettings.validResolutionWidths[currentResolutionChoice + 1] > 0 &&
                   UserSettings.validResolutionHeights[currentResolutionChoice + 1] > 0)
                {
                    Screen.SetResolution(
                        UserSettings.validResolutionWidths[currentResolutionChoice+1], //width provide based on settings struct
                        UserSettings.validResolutionHeights[currentResolutionChoice+1], //height provide based on settings struct
                        Screen.fullScreen,
                        0
                    );
                }
                else
                {
                    Debug.LogError("SetRenderingResolution: Width or Height is zero! ");
                }

                break;
            case ResolutionOptions.Ultrawide:
                // Shifted by two. A choice that lands past the table's last slot throws
                // IndexOutOfRangeException.
                if (UserSettings.validResolutionWidths[currentResolutionChoice + 2] > 0 &&
                   UserSettings.validResolutionHeights[currentResolutionChoice + 2] > 0)
                {
                    Screen.SetResolution(
                        UserSettings.validResolutionWidths[currentResolutionChoice+2], //width provide based on settings struct
                        UserSettings.validResolutionHeights[currentResolutionChoice+2], //height provide based on settings struct
                        Screen.fullScreen,
                        0
                    );
                }
                else
                {
                    Debug.LogError("SetRenderingResolution: Width or Height is zero! ");
                }
                break;

            default:
                Debug.LogError("CurrentRenderAndDisplayOptions is not a valid resolution setting! ");
                break;
        }
    }

    public static void SetVSync()
    {
        int vSyncChoice = SettingsOptionsStruct.frameRateCap.GetCurrentIndex();

        // Nothing is applied until the resolution tables are non-null, so this waits on
        // InitResolutions or UpdatePostEffects.
        if (UserSettings.validResolutionWidths == null || UserSettings.validResolutionHeights == null)
            return;

        // Uses frameRateCap's index, the same one SetFramerateCap reads, so one stored choice
        // drives both methods.
        switch ((FrameRateOptions)vSyncChoice)
        {
            case FrameRateOptions.Uncapped:
                QualitySettings.vSyncCount = 0;
                break;
            case FrameRateOptions.VSync:
                QualitySettings.vSyncCount = 1;
                break;
            case FrameRateOptions.VSync1_2:
                QualitySettings.vSyncCount = 2;
                break;

            default:
                Debug.LogWarning($"Invalid VSync setting: {vSyncChoice}");
                break;
        }
    }

    public static void SetFramerateCap()
    {
        int choice = SettingsOptionsStruct.frameRateCap.GetCurrentIndex();

        if (UserSettings.validResolutionWidths == null || UserSettings.validResolutionHeights == null)
            return;

        switch (choice)
        {
            case 0:
                // -1 lets the platform use its default frame rate.
                Application.targetFrameRate = -1;
                break;
            case 1:
                Application.targetFrameRate = 30;
                break;
            case 2:
                Application.targetFrameRate = 60;
                break;
            default:
                Debug.LogWarning($"Invalid Framerate setting: {choice}");
                break;
        }
    }

    //this doesn't track windowed -> borderless
    public static void SetDisplayMode()
    {
        UserSettings settings = UserSettings.current;
        int windowChoice = SettingsOptionsStruct.displayMode.GetCurrentIndex();

        // The mode comes from the "dis" entry, while the warning text reports displayMode's
        // current index.
        switch ((DisplayOptions)GetInt("dis"))
        {
            case DisplayOptions.Windowed:
                Screen.fullScreenMode = FullScreenMode.Windowed;
                break;
            case DisplayOptions.Fullscreen:
                Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                break;
            case DisplayOptions.Borderless:
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                break;
            default:
                Debug.LogWarning($"Invalid Display Mode setting: {windowChoice}");
                break;
        }
    }
}
