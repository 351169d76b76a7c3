using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

[CreateAssetMenu(menuName = "Game Data/Settings Files/Debug Settings")]
public class DebugSettings : ScriptableObject
{
	#region Debug Settings Class - Class that stores debug setting, so that they can be easily swapped out between builds/micellaneous changes
	[System.Serializable]
	public class DebugBuildSettings
	{
		public string name;
		public bool debugMode;
		public bool demoModeActive;
		public bool accessDemoTutorial;
		public bool accessDemoNephro;
		public bool accessDemoHeikea;
		public bool accessDemoGrove;
		public bool enableDevHotkeys;
		[InfoBox("Once started playing with Steamworks connected you must close unity to update steam status. Thats valve for ya.")] public bool steamworksActive;
		public bool enableAnalytics;
		public bool disableAggroLoggers;
		public bool cacheSaveOnboss;
		public bool automaticallySerializeLocalizationData;

		public void Copy(DebugBuildSettings inc)
		{
			debugMode = inc.debugMode;
			demoModeActive = inc.demoModeActive;
			accessDemoTutorial = inc.accessDemoTutorial;
			accessDemoNephro = inc.accessDemoNephro;
			accessDemoHeikea = inc.accessDemoHeikea;
			accessDemoGrove = inc.accessDemoGrove;
			enableDevHotkeys = inc.enableDevHotkeys;
			steamworksActive = inc.steamworksActive;
			enableAnalytics = inc.enableAnalytics;
			disableAggroLoggers = inc.disableAggroLoggers;
			cacheSaveOnboss = inc.cacheSaveOnboss;
			automaticallySerializeLocalizationData = inc.automaticallySerializeLocalizationData;
		}
	}
	#endregion

	public enum DebugBuildPresets
	{
		Release,
		Custom,
		GameComDemo,
		PaxDemo,
		FullDemo,
		QA,
		beta,
		MAX,
	}
	[OnValueChanged("SetNewPreset")]
	public DebugBuildPresets selectedPreset;

	public bool isCustom => selectedPreset == DebugBuildPresets.Custom;

	[EnableIf(nameof(isCustom))]
	public DebugBuildSettings debugBuildSettings;

	public void SetNewPreset()
	{
		switch (selectedPreset)
		{
			case DebugBuildPresets.Custom:
				{
					debugBuildSettings = customSettings;
					return;
				}
		}
		debugBuildSettings = preset[selectedPreset];
	}
	public DebugBuildSettings customSettings;
	public DebugBuildPresetCollection preset;

	public bool devHotkeysEnabled
	{
		get
		{
			return (Level.instance != null && (debugBuildSettings.enableDevHotkeys || Debug.isDebugBuild));
		}
	}

	public void Awake()
	{

	}

	public void OnValidate()
	{
#if USE_JOBS
		SetJobThreadCount();
#endif
	}


	[FoldoutAttribute("NoClip Settings"), ReadOnly] public bool noClipHudActive;
	[FoldoutAttribute("NoClip Settings"), ReadOnly] public NoClipCam.KrilMode noClipKrilMode;
	[FoldoutAttribute("NoClip Settings"), ReadOnly] public bool noClipActive;
	public bool showSessionTimer;
	[BoxGroup("General Debug")]
	public bool EnableFpsCounter;
	[BoxGroup("General Debug")]
	public bool EnableFpsSmiler;
	[BoxGroup("General Debug")]
	public bool EnableJukebox;

	public bool _jobsWereOverriden = false;
	[BoxGroup("General Debug")]
	public bool forceJobThreadNumber;
	[BoxGroup("General Debug")]
	[ShowIf(nameof(forceJobThreadNumber))]
	public int numJobThreads;
	[BoxGroup("General Debug")]
	public int debugFramerate = 60;

	[BoxGroup("General Debug")]
	public bool logToFile = false;
	[BoxGroup("General Debug")]
	[EnumFlags] public LogType typesToLog = (LogType)~0;

	[BoxGroup("General Debug")]
	public bool overrideDefaultLanguage;
	[BoxGroup("General Debug")]
	[ShowIf(nameof(overrideDefaultLanguage))]
	public LocalizedText.Language languageOverride;

	[BoxGroup("Saving")]
	public bool ignoreSave;

	#region Level Loading
	[BoxGroup("Level Loading")]
	public bool loadWholeLevel;

	[BoxGroup("Level Loading")]
	public bool cameraLoadWholeLevel;

	[BoxGroup("Level Loading"), ReadOnly] public PlayerLocationData.SpawnIn spawnIn = PlayerLocationData.SpawnIn.NotLoaded;

	public const string CameraGroup = "Camera";
	[BoxGroup("Level Loading")]
	[ReadOnly] public bool loadLevelOnStart;
	[BoxGroup("Camera"), Tooltip("Force Editor to pause every time the camera changes to a specific mode. For very fine-tuned debugging only!")]
	public TrackingMode pauseOnMode ;

	#endregion



	[BoxGroup("Camera")]
	public bool drawHeadingTransforms = false;

	[BoxGroup("Camera")]
	public bool drawLookAtLasers = false;

	[BoxGroup("Camera")]
	public bool enableCameraReadout;

	[BoxGroup("Camera")]
	[ShowIf(nameof(enableCameraReadout))]
	public bool showCMDetails = false;

	[BoxGroup("Camera")]
	[ShowIf(nameof(enableCameraReadout))]
	public bool showPlayerFlags = false;

	[BoxGroup("Camera")]
	[ShowIf(nameof(enableCameraReadout))]
	public bool showZoomDebug = false;

	[BoxGroup("Camera")]
	[ShowIf(nameof(enableCameraReadout))]
	public bool showCoroutineDebug = false;

	[BoxGroup("Camera")]
	[ShowIf(nameof(enableCameraReadout))]
	public bool showBlendDebug = false;

	[BoxGroup("Camera")]
	[ShowIf(nameof(enableCameraReadout))]
	public bool showFocusDebug = false;

	[FoldoutAttribute("Loading, Set by tools")]
	[ReadOnly] public List<string> startingScenes;

	[FoldoutAttribute("Loading, Set by tools"), OnValueChanged("SetCrabFileDebug")]
	[ReadOnly] public bool useOverride;

	[FoldoutAttribute("Loading, Set by tools"), OnValueChanged("SetCrabFileDebug")]
	[ReadOnly] public bool useLocalFile;

	[FoldoutAttribute("Loading, Set by tools"), ReadOnly] public bool useMoonJelly;

	[FoldoutAttribute("Loading, Set by tools"), OnValueChanged("SetCrabFileDebug"), ReadOnly] public bool LoadAtCam;

	[FoldoutAttribute("Loading, Set by tools"), ReadOnly] public Vector3 spawnPos;

	[FoldoutAttribute("Loading, Set by tools"), ReadOnly] public Vector3 spawnFDir;

	[FoldoutAttribute("Loading, Set by tools"), ReadOnly] public Level dest;

	[FoldoutAttribute("Loading, Set by tools"), ReadOnly] public int mssIndex;
	[FoldoutAttribute("Loading, Set by tools"), ReadOnly] public int worldIndex;
	public PlayerLocationData locationData;


	[FoldoutAttribute("Loading, Set by tools"), ReadOnly] public CrabFile localActive;
	public CrabFile hiddenCacheFile;

	[BoxGroup("UI testing"), OnValueChanged("TryRefreshAllText")]
	public bool forcePlatformPrompts;
	[BoxGroup("UI testing"), ShowIf(nameof(forcePlatformPrompts)), OnValueChanged("TryRefreshAllText")]
	public Platform forcedPlatform;

	[BoxGroup("Animation Import")]
	public bool importAnimationsAutomatically;

	[BoxGroup("Crabfile Import")]
	public bool importCrabfilesAutomatically;

	[BoxGroup("etc")]
	public bool BROLLMODE = false;

	[BoxGroup("etc")]
	public bool startMusicMuted;
	[BoxGroup("etc")]
	public bool debugKintsugiOn;

	[BoxGroup("visual debugging")]
	public bool debugAudioAggroEvents;
	[BoxGroup("visual debugging")]
	public bool combatLogEnabled = false;
	[BoxGroup("visual debugging")]
	public bool combatLogComplexPrint = false;

	// Jukebox
	[FoldoutAttribute("Jukebox"), ]public string[] jukeboxMusicEvents = new string[] { };
	[FoldoutAttribute("Jukebox"), ]public string[] jukeboxCombatMusicEvents = new string[] { };
	[FoldoutAttribute("Jukebox"), ]public string[] jukeboxShopMusicEvents = new string[] { };
	[FoldoutAttribute("Jukebox"), ]public string[] jukeboxCutsceneMusicEvents = new string[] { };
	[FoldoutAttribute("Jukebox"), ]public string[] jukeboxAmbienceEvents = new string[] { };

	public bool IgnoreGameplaySceneLoading = false;

	public static DebugSettings _s;

	#region Type Settings Classes - Child Classes with different category, within single scriptable object.  

	[ReadOnly]
	public DebugSettings_Loggers loggers;

	[ReadOnly]
	public DebugSettings_GodMode godModeSettings;

	#endregion

	#region General Methods
	[ShowNativeProperty]
	public static DebugSettings settings
	{
		get => _s;
		set => _s = value;
	}

	#endregion

	#region Job Setup methods
	public void SetJobThreadCount()
	{
#if !UNITY_EDITOR
		forceJobThreadNumber = false;
#endif
	}

	#endregion

	#region Crabfile setup
	public void CacheCrabfile(CrabFile file)
	{
		hiddenCacheFile = file;
	}

	public CrabFile GetCacheFile()
	{
		return settings.hiddenCacheFile;
	}

	[Button()]
	public void PrepareForMapScreenshot()
	{
		loadWholeLevel = true;
		DebugSettings.settings.useOverride = false;
		DebugSettings.settings.useLocalFile = false;
	}

	public void SetCrabFileDebug()
	{
		if (Application.isPlaying)
		{
			CrabFile file = CrabFile.current;
			file.HUDShowButtonPrompts = !forcePlatformPrompts;
			file.ActingPlatform = forcedPlatform;
			file.AssignToActiveGameManager();
		}
	}

	public void SetLoadingSettingsOff(bool use = false, bool usePersonal = false, bool useLocal = false, Level place = Level.NoLevel, bool useMss = false, bool useMoonJelly = false, int mssChoice = 0, int worldChoice = 0, Vector3 spawnP = default, bool placeInW = false, Vector3 spawnR = default)
	{
		useOverride = use;

		useLocalFile = usePersonal || useLocal;
		if (usePersonal)
		{
			LoadAtCam = false;
		}
		else if (useLocal)
		{
			LoadAtCam = true;
		}
		dest = place;

		spawnPos = spawnP;
		spawnFDir = spawnR;
	}

	public void TryRefreshAllText()
	{
		if (GameManager.instance != null && GameManager.instance.activeCrabfile != null)
			GameManager.instance.activeCrabfile.hudAgentName = forcedPlatform == Platform.XB360 ? "360" : forcedPlatform.ToString().ToUpper();
		GameManager gameManager = GameManager.instance;
		var crab = CrabFile.current;
		if (gameManager == null) return;
		if(crab == null) return;

		crab.HUDShowButtonPrompts = !forcePlatformPrompts;
		crab.ActingPlatform = forcedPlatform;

		crab.AssignToActiveGameManager();
		SaveDataMgr.SaveGameData();

		foreach (LocalizedText text in FindObjectsOfType<LocalizedText>()) text.UpdateText();
		SmartInputManager.inst?.QuickRefreshSetup();
	}

	public void SetLocalActive(CrabFile crab)
	{
		localActive = crab;
	}

	#endregion

	public void OnEnable()
	{
#if UNITY_EDITOR

		if (Application.isPlaying && !loadLevelOnStart)
		{
			if (Level.GameplayLoaded)
			{
				// in the case of loading a new version of debug settings, as an editor playtest
				if (Game.Saving.data == null)
				{
					Debug.Log("Data has already been set but is null...\n Returning to loading screen and attempting to load gameplay.");
					// load gameplay scenes
					LoadingScreenRenderController.loadScenes = true;

					Game.EditorPlayReload();
					return;
				}

				MultiSceneManager.inst.enabled = false;
				PlayerLocationData.instance.spawnIn = PlayerLocationData.SpawnIn.WhenReady;
				Game.Audio.PlayAmbience(this, "event:/Ambience/EDITOR_ONLY");
				return;
			}
			
			if (Game.Saving.data == null)
			{
				Debug.Log("Data is null, have to initialize before loading level.");
				
				Debug.Log("Running Auto Load Behavior");
				Debug.Log(Level.worldInfo.findNextLevel(Level.worldInfo.GetGameplayLevel()));

				Game.Saving.data = new GameData(
							Level.worldInfo.findNextLevel(Level.worldInfo.GetGameplayLevel()),
							Game.Saving.emptyStore);
				Level.Load();
				Game.Saving.data.silent = false;
			}

			Game.Audio.UnPauseSnapshot(Game.Audio.gameplayPausedSnapshot);
			Level.inGameplay = true;
			MultiSceneManager.inst.enabled = false;
			locationData.spawnIn = PlayerLocationData.SpawnIn.WhenReady;
		}
#endif
	}

	[Button]
	public void SetupSubScrobs()
	{
		loggers = loggers ?? CreateInstance<DebugSettings_Loggers>();
		godModeSettings = godModeSettings ?? CreateInstance<DebugSettings_GodMode>();
	}

	public static bool GetGodModeBool(GodModeBool choice) => DebugSettings_GodMode._g?.godMode.GetBool(choice) ?? false;

    public void OnDestroy()
    {
		if (godModeSettings) Object.DestroyImmediate(godModeSettings);
		if (loggers) Object.DestroyImmediate(loggers);
		_s = null;
    }
}
