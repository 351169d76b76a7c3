/*
 * Runs as the single persistent game controller: the first GameManager to wake claims the static
 * instance, keeps itself and several manager objects alive across scene loads, and destroys any
 * later copy. It owns the active save file (activeCrabfile) and a disk copy (lastCrabfile).
 * ForceSave waits for pending writes, reloads the slot into lastCrabfile, compares the two, and
 * then either writes or opens a warning window. Pausing, slow motion and the furniture freeze all
 * meet in Time.timeScale through PauseGame, UpdateTimeScale and defaultTimeScale. A death runs
 * PlayerDied, then PlayerDiedRoutine, then Respawn_Proper, which reloads the scene, picks a spawn
 * point, clears per-life state and instantiates a new player, while Update, FixedUpdate and a
 * culling coroutine drive timers, debug keys, rumble and a distance job.
 */
using System;
using Unity.Services.Analytics;
using System.Collections;
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Unity.Services.Core;
using FMODUnity;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using FMOD.Studio;
using TMPro;
using Cinemachine;
using static InventorySystemUI;
using System.IO;
using static InventoryData;
using UnityEngine.Events;
using static MSSMenuManager;
using Steamworks;
using UnityEngine.EventSystems;
using Unity.Collections;
using Unity.Jobs;
using Unity.Profiling;
using UnityEngine.Jobs;
using Newtonsoft.Json.Serialization;
using static LoadingZone;
using Random = UnityEngine.Random;
using ReadOnlyAttribute = NaughtyAttributes.ReadOnlyAttribute;
using System.Runtime.CompilerServices;
using Unity.Mathematics;

/*
 *	Class: GameManager
 *  
 *  Is SINGLETON class that controls game flow and catches events from everywhere across game. If it can't catch an event, send
 * it to the GUIManager
 * 
 *  Also holds global information about game state such as Time Scale
 */

public class GameManager : MonoBehaviour
{
	public bool fishingUnlocked;
	#region boxGroup debug
	/// <summary>
	/// The save data the running game reads and writes. SetActiveCrabfile replaces it and
	/// SaveToSlot copies lastCrabfile into it. canAutoSave, StartNewPlaySession, SetDebug and
	/// isTitleScreen read it directly, so it must be set before they run.
	/// </summary>
	[BoxGroup("Save File")]
	[InfoBox("Control of this has been moved to the LevelSwapper Window", EInfoBoxType.Normal)]
	public CrabFile activeCrabfile;
	public bool overrideDayPhase;
	/// <summary>
	/// Copy of the slot as last read from disk, which CheckSaveRoutine compares against the active
	/// file before writing. StartInit seeds it through InitSaveFile, so it is non-null from boot
	/// until LoadCrabfileForCheck finds no file and sets it to null.
	/// </summary>
	[ReadOnly] public CrabFile lastCrabfile;

	/// <summary>
	/// Slot read by LoadCrabfileForCheck and written by SaveToSlot; SetSaveSlot changes it and
	/// reloads.
	/// </summary>
	[BoxGroup("Save File")]
	public int saveSlot;

	[Foldout("Save Data")]
	public bool saveToDisk;

	/// <summary>
	/// Editable in the inspector only while playerPrefabNull holds. CreatePlayer instantiates it
	/// and, if it is null, falls back to the first object tagged Player.
	/// </summary>
	[Foldout("Refs"), Required, SerializeField, EnableIf("playerPrefabNull")]
	public GameObject playerPrefab;
	/// <summary>
	/// Position Respawn_Debug spawns at. SetActiveCrabfile sets it from the file's lastPosition and
	/// SetDebugRespawn from PlayerPrefs; AlignDebug, ChoosePlayerRespawnLocation and Respawn_Debug
	/// set it from the camera, a checkpoint or the ground.
	/// </summary>
	[Foldout("Refs")]
	public Vector3 debug_RespawnPosition;
	public WorldData worldData;
	public bool overworldLoading;
	public static bool Rt_respawnFromFell;
	/// <summary>
	/// Static, so it is shared by every GameManager and kept across scene loads; a name added twice
	/// is stored once.
	/// </summary>
	public static HashSet<string> bossesKilled = new HashSet<string>();

	[Foldout("Refs"), Required, EnableIf(nameof(mssCollectionNull))]
	public MSSCollection mssCollection;
	[Foldout("Refs"), Required, EnableIf(nameof(dropsNull))]
	public DropManager dropManager;

	//Should find this in some sorted way, but just have it here for ease of use.
	[Foldout("Refs"), Required]
	public MenuWindow saveFailedWarningWindow;

	[Foldout("Debug Info")]
	public float modifiedTimeScale;

	[Foldout("Enemies")]
	public float poiseBreakTime;
	[Foldout("Enemies")]
	public float startingPoise;
	[Foldout("Enemies")]
	public LayerMask lmask_Default, lmask_EnemyVisionBlock;
	/// <summary>
	/// Both properties return a layer index from LayerMask.NameToLayer, not a bitmask, and give -1
	/// when the named layer does not exist; each read looks the name up again.
	/// </summary>
	public static int LayerMask_InteractableEnemy { get { return LayerMask.NameToLayer("Enemy"); } }
	public static int LayerNumber_EnemiesIntangible { get { return LayerMask.NameToLayer("EnemiesIntangible"); } }

	[Foldout("Refs"), Required, EnableIf(nameof(assetCollectionNull))]
	public AssetListCollection assetCollection;

	#region noClip Cam
	[Foldout("NoClipCam")]
	public GameObject noClipCamObj;
	[Foldout("NoClipCam")]
	public NoClipCam activeNoClipCam;
	#endregion

	[Foldout("Debug Info")]
	public List<TimedGizmo> timedGizmos = new List<TimedGizmo>();
	#endregion

	#region save folder paths
	/// <summary>
	/// Filled by AwakeInit with three folder suffixes: index 0 for normal saves, 1 for dev-mode
	/// saves and 2 for demo-mode saves. The path properties below index into it, so reading them
	/// before Awake throws.
	/// </summary>
	public static string[] savePaths;

	[Foldout("Save Data")]
	[ReadOnly]
	public bool sessionStarted = false;
	#endregion

	//Singleton instance
	public static GameManager _instance;
	/// <summary>
	/// Scene references set in the inspector. Awake marks both objects persistent, and the static
	/// events property reads _events through the instance.
	/// </summary>
	public EventManager _events;
	public PassengerManager _pm;

	/// <summary>
	/// About 1/60 second. SetSlowMo scales Time.fixedDeltaTime by the same factor as the time
	/// scale, and EndSlowMo restores this value; at scale 0.5 the fixed step becomes about 0.00833
	/// s.
	/// </summary>
	public const float FIXED_DELTA_TIME = 0.0166667f;
	public const string unscaledTimeString = "UnscaledTime";

	public bool faded;

	// Overlay layers (tutorial prompts...) that a seen tutorial hides
	public GameObject[] toggledLayers;
	public void ToggleLayers(bool active) { foreach (var layer in toggledLayers) layer.SetActive(active); }


	public SteamManager steamManager;
	public static bool isSteamDeck = false;

	// Options locked behind the fork open once the active file holds it
	public static bool UtcUnlocked
	{
		// False when there is no active file. It is read through instance, so instance must be
		// set.
		get
		{
			return instance.activeCrabfile != null && instance.activeCrabfile.inventoryData.stats.forkTier > 0;
		}
	}

	public string environment;

	#region Debug Info
	[Foldout("Debug Info")]
	public bool startLevelLoad = false;

	[Foldout("Debug Info")]
	public bool mouseUnlinked = false;

	#region CheatToggles

	[BoxGroup("Debug Settings")]
	public bool godMode = false;

	public EnemyCounter enemyCounter = new EnemyCounter();

	/// <summary>
	/// Picks the dev-mode save folder in persistentDataPath and in ToggleDebugMode;
	/// ToggleConsoleMode flips it.
	/// </summary>
	public bool devConsoleVisible = false;

	[Foldout("Save Data Debug Info"), ReadOnly]
	public float sessionTimer;

	/// <summary>
	/// Play time in microseconds. FixedUpdate adds to it while the session counts and copies it
	/// into the active PlayerData session.
	/// </summary>
	[Foldout("Save Data Debug Info"), ReadOnly]
	public long sessionTime = 0;

	[Foldout("Save Data Debug Info"), ReadOnly]
	public static TimeSpan timerTime;

	[Foldout("Save Data Debug Info"), ReadOnly]
	public bool countSessionTime;

	[Foldout("Save Data Debug Info"), ReadOnly]
	public bool isReturningToPlaySession;
	public bool isReturningToMenu;

	#endregion
	#endregion

	public int itemRaycastsPerFrame;


	#region Time & State Tracking
	/// <summary>
	/// The flag IsPaused returns. PauseGame sets it and UnpauseMusicAfterASecond clears it; Update
	/// skips most of its work while it is true.
	/// </summary>
	public bool paused = false;

	public Coroutine slowMoRoutine = null;

	#region Killing Abby

	/// <summary>
	/// Set only by SetSlowMo and cleared only by EndSlowMo; the coroutine started by SlowMo leaves
	/// it alone. While it is true, UpdatePaused asks for a pause, and ForceSave and
	/// OnCutsceneRequested end the slow motion first.
	/// </summary>
	[Foldout("Debug Info")]
	public bool slowMoActive = false;

	/// <summary>
	/// Reference to the current Entity View that is currently executing 
	/// </summary>
	[Foldout("Debug Info")]
	public EntityView currentExecutingEntityView = null;

	/// <summary>
	/// DO NOT USE/ASSIGN A VALUE THIS IS PRIVATE AND ONLY DESIGNED FOR THE PlayerDied SUMMIT IC POINT FETCHING
	/// </summary>
	[Foldout("Debug Info")]
	public float deathDelayOverride = 0;

	/// <summary>
	/// True from the start of Respawn_Proper until the new player has landed; UpdateTimeScale
	/// leaves the time scale alone while it is set.
	/// </summary>
	[Foldout("Debug Info")]
	public bool respawningPlayer;

	public Vector3 cachedFdir;

	#endregion

	#endregion

	/// <summary>
	/// Drives the EnableIf on playerPrefab; the other Null properties below drive their fields the
	/// same way.
	/// </summary>
	public bool playerPrefabNull => playerPrefab == null && gamePhase != GamePhase.PostLevelLoad;
	public bool mssCollectionNull => mssCollection == null;
	public bool dropsNull => dropManager == null;

	/// <summary>
	/// Target scale whenever nothing else holds time: 0 while furnitureEffect is on, else 1.
	/// EndSlowMo, SlowMoRoutine, UpdateTimeScale and the unpause branch of PauseGame restore to it,
	/// so the furniture freeze survives slow motion and unpausing.
	/// </summary>
	public float defaultTimeScale => furnitureEffect ? 0 : 1;

	/// <summary>
	/// Chooses the folder by devConsoleVisible: index 1 (dev saves) when it is set, else index 0.
	/// Needs both _instance and savePaths, which Awake sets up.
	/// </summary>
	public static string persistentDataPath
	{
		//We don't know what environment we're in at construct
		get
		{
			if (!_instance.devConsoleVisible)
			{
				return Application.persistentDataPath + savePaths[0];
			}
			else
			{
				return Application.persistentDataPath + savePaths[1];
			}
		}
	}

	//Could implement Steam Cloud in the future instead of saves in AppData if the environment is playerTesting
	public static string mainDataPath
	{
		// Ignores the dev flag and returns the normal folder; demoDataPath below returns the demo
		// folder the same way.
		get
		{
			return Application.persistentDataPath + savePaths[0];
		}
	}

	//Could implement Steam Cloud in the future instead of saves in AppData if the environment is playerTesting
	public static string demoDataPath
	{
		get
		{
			return Application.persistentDataPath + savePaths[2];
		}
	}

	public bool assetCollectionNull => assetCollection == null;

	// The layers the ground and ledge checks hit: the environment without the water's surface
	public static LayerMask GetTerrainDetectionLayermask()
	{
		return LayerMask.GetMask("Ground", "EnvironmentMedium", "Pillar", "Platform", "EnvironmentDestructible");
	}

	public static LayerMask GetPlayerEnemyLayermask()
	{
		return LayerMask.GetMask("Player", "Enemy");
	}

	/// <summary>
	/// Plain wrapper over _instance; Awake claims the slot through the setter.
	/// </summary>
	public static GameManager instance
	{
		get
		{
			return _instance;
		}

		set
		{
			_instance = value;
		}
	}

	// Finds the scene's GameManager for objects that wake before it
	public static void Setup()
	{
		// Only fills an empty slot, so it never replaces an instance Awake already claimed; with
		// no GameManager in the loaded scenes it stays null.
		if (_instance == null)
			_instance = FindObjectOfType<GameManager>();
	}

	public static EventManager events
	{
		get
		{
			return instance._events;
		}
	}

	public PassengerManager passengerManager
	{
		get
		{
			return _pm;
		}
	}

	/// <summary>
	/// Awake calls this only on the instance that survives the singleton check, and OnDestroy
	/// removes the same handlers.
	/// </summary>
	public void SubscribeToEvents()
	{
		_events.OnCutsceneStarted += OnCutsceneRequested;
		_events.OnCutsceneEnded += OnExitCutscene;
		// A skipped cutscene runs the same exit handler as a finished one, so both clear
		// inCutscene and recompute the time scale.
		_events.OnCutsceneSkipped += OnExitCutscene;

		// Re-evaluated when a player is created and when demo mode changes, so
		// BroomStrokes.enabled follows the demo-mode option.
		_events.OnPlayerCreated += VacuumBroomModeCheck;
		OptionsManager.onDemoModeChange += VacuumBroomModeCheck;
	}

	public void UnsubscribeFromEvents()
	{
		_events.OnCutsceneStarted -= OnCutsceneRequested;
		_events.OnCutsceneEnded -= OnExitCutscene;
		_events.OnCutsceneSkipped -= OnExitCutscene;

		_events.OnPlayerCreated -= VacuumBroomModeCheck;
		OptionsManager.onDemoModeChange -= VacuumBroomModeCheck;
	}

	/// <summary>
	/// False while paused or while SceneLoader is in any state other than Loaded.
	/// </summary>
	public static bool ShouldProcessGameplayUpdates => !instance.IsPaused() && SceneLoader.loadingState == SceneLoader.LoadingState.Loaded;

	/// <summary>
	/// Editor helper: reads one achievement's unlocked state from Steam and logs it.
	/// </summary>
	[ContextMenu("Test Achievement")]
	public void TestAchievement()
	{
		SteamUserStats.GetAchievement("ACH_FINISH_FIRST_PART_GAME", out bool unlocked);
		Debug.LogWarning($"Achievement Unlocked? {unlocked}");
	}

	[Button()]
	public void PrintAchieventStatus()
	{
		Debug.LogWarning("[GameManager.cs] " +
			"\nAcquired Crab: " + AchievementManager.acquiredCrab +
			"\nAcquired First Shell: " + AchievementManager.acquiredFirstShell +
			"\nAcquired First Hammer: " + AchievementManager.acquiredFirstHammer +
			"\nReached Resort Town: " + AchievementManager.reachedResortTown +
			"\nReached Arboretum: " + AchievementManager.reachedArboretum +
			"\nReached Grove: " + AchievementManager.reachedGrove +
			"\nReached Dark Depths: " + AchievementManager.reachedDarkDepths +
			"\nReached Clifftops: " + AchievementManager.reachedClifftops +
			"\nReached The Beach: " + AchievementManager.reachedTheBeach +
			"\nDefeated Specter: " + AchievementManager.defeatedSpecterOfLove +
			"\nDefeated Rav: " + AchievementManager.defeatedRav +
			"\nDefeated L4d3: " + AchievementManager.defeatedL4d3 +
			"\nDefeated Summit Guardian: " + AchievementManager.defeatedSummitGuardian +
			"\nCompleted First Part: " + AchievementManager.finishedFirstPart +
			"\nFound Chesire's Shell: " + AchievementManager.foundChesiresShell +
			"\nFound 7 MSS: " + AchievementManager.collected7MSS +
			"\nFound 50 MSS: " + AchievementManager.collected49MSS +
			"\nFound 100% MSS on level: " + AchievementManager.hasMaxMssInAnyLevel +
			"\nHas fastest speedrun level: " + AchievementManager.hasSpeedIniniteLevel +
			"\nDock Built x1 Assin: " + AchievementManager.dockBuiltx1hit +
			"\nEscorted the Dockmaster: " + AchievementManager.escortedDockMaster +
			"\nRestored the Sap Tree: " + AchievementManager.sapTreeRestored);
	}

	/// <summary>
	/// Only option index "0" has work here: it re-applies the darkness option to BroomFiller. Any
	/// other index is ignored.
	/// </summary>
	public void OptionsChanged(string index)
	{
		if (index == "0")
		{
			UpdateDoD();
		}
	}

	/// <summary>
	/// itemRaycastsPerFrame is set before the singleton check, so even a duplicate writes it before
	/// destroying itself. A duplicate destroys its whole GameObject and returns, skipping the
	/// no-clip camera, the subscriptions and persistence. AwakeInit must run before anything reads
	/// the save paths, and StartInit runs last, after subscriptions and persistence are in place.
	/// </summary>
	public void Awake()
	{
		itemRaycastsPerFrame = 10;
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}

		InitNoClip();
		AwakeInit();

		SubscribeToEvents();

		// Each persistent object is registered both with Unity's DontDestroyOnLoad and with
		// SceneLoader's. OptionsManager.instance and ControlsManager.instance must already exist
		// here, or this throws.
		DontDestroyOnLoad(instance.gameObject);
		SceneLoader.DontDestroyOnLoad(instance.gameObject);
		DontDestroyOnLoad(_events.gameObject);
		SceneLoader.DontDestroyOnLoad(_events.gameObject);
		DontDestroyOnLoad(_pm.gameObject);
		SceneLoader.DontDestroyOnLoad(_pm.gameObject);
		DontDestroyOnLoad(OptionsManager.instance.gameObject);
		SceneLoader.DontDestroyOnLoad(OptionsManager.instance.gameObject);
		DontDestroyOnLoad(ControlsManager.instance.gameObject);
		SceneLoader.DontDestroyOnLoad(ControlsManager.instance.gameObject);

		StartInit();


	}

	public void InitNoClip()
	{
		// Creates the persistent no-clip camera from noClipCamObj and caches its NoClipCam;
		// ToggleNoClipMode calls this again if the cached reference has become null.
		GameObject activeNoClip = Instantiate(noClipCamObj);
		DontDestroyOnLoad(activeNoClip);
		SceneLoader.DontDestroyOnLoad(activeNoClip);
		activeNoClipCam = activeNoClip.GetComponent<NoClipCam>();
	}

	public void AwakeInit()
	{
		// Suffixes that the path properties append to Application.persistentDataPath. Example:
		// demoDataPath is persistentDataPath followed by "/Saves/DemoModeSaves".
		savePaths = new string[3];
		savePaths[0] = "/Saves";
		savePaths[1] = "/Saves/DevModeSaves";
		savePaths[2] = "/Saves/DemoModeSaves";
	}

	#region SteamInit
	/// <summary>
	/// Editor helper that resets the listed achievements on Steam. It first raises one stat by 1.
	/// Then, for each name, it sets the achievement, stores, clears it, stores again and reads it
	/// back. A name that still reads as unlocked gets one more set, store, clear, store round and
	/// is not checked again.
	/// </summary>
	[ContextMenu("Clear Achievements")]
	public void ClearAchievements()
	{
		SteamUserStats.GetStat("StatTest?something", out int something);
		SteamUserStats.SetStat("StatTest?something", something + 1);
		SteamUserStats.GetAchievement("ACH_GET_SOMETHING", out bool something_bool);
		Debug.LogWarning(something_bool + " " + SteamUserStats.StoreStats());
		SteamUserStats.StoreStats();
		string[] names = new[]
		{ "ACH_ACQUIRED_CRAB" ,
		"ACH_ACQUIRED_FIRST_SHELL",
		"ACH_ACQUIRED_FIRST_HAMMER",
		"ACH_REACHED_RESORT_TOWN",
		"ACH_REACHED_ARBORETUM",
		"ACH_REACHED_GROVE",
		"ACH_REACHED_DARK_DEPTHS",
		"ACH_REACHED_CLIFFTOPS",
		"ACH_REACHED_THE_BEACH",
		"ACH_DEFEATED_SPECTER",
		"ACH_DEFEATED_RAV",
		"ACH_DEFEATED_L4D3",
		"ACH_DEFEATED_SUMMIT_GUARDIAN",
		"ACH_FINISH_FIRST_PART_GAME",
		"ACH_FOUND_CHESIRES_SHELL" ,
		"ACH_COLLECT_7_MSS",
		"ACH_COLLECT_49_MSS",
		"ACH_HAS_MAX_MSS_IN_ANY_LEVEL",
		"ACH_HAS_SPEED_INIFINITE_LEVEL",
		"ACH_DOCK_BUILT_X_1" ,
		"ACH_ESCORTED_DOCKMASTER",
		"ACH_SAP_TREE_RESTORED" };

		for (int i = 0; i < names.Length; i++)
		{
			Debug.LogWarning(MathF.Pow(2, i));
			SteamUserStats.SetAchievement(names[i]);
			SteamUserStats.StoreStats();
			SteamUserStats.ClearAchievement(names[i]);
			SteamUserStats.StoreStats();
			SteamUserStats.GetAchievement(names[i], out bool clear_check);
			Debug.LogWarning("[GameManager.cs] Clear Achievement Cleared: " + !clear_check);
			if (clear_check)
			{
				SteamUserStats.SetAchievement(names[i]);
				SteamUserStats.StoreStats();
				SteamUserStats.ClearAchievement(names[i]);
				SteamUserStats.StoreStats();
			}

		}
	}

	/// <summary>
	/// steamManager is created only when SteamAPI.Init returns true. A false return or an exception
	/// is logged and leaves it null, which Start checks before using Steam features.
	/// </summary>
	public void InitSteamworks()
	{
		try
		{
			if (SteamAPI.Init())
			{
				Debug.Log("Yahoo it worked!");
				steamManager = new SteamManager();
			}
			else
			{
				Debug.LogWarning("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.");
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning($"[Steamworks.NET] SteamAPI_Init() failed.\n{e.Message}");
		}
	}

	/// <summary>
	/// isSteamDeck becomes true when any of three checks matches: the SteamOS operating system, the
	/// Steam Deck device model, or the Steam Deck Linux variant. Otherwise it is set to false.
	/// </summary>
	public void CheckSteamDeck()
	{
		//Get the available graphics settings for this device.
		var graphicsInfo = GraphicsSettingsCollector.GetAvailableSettings();

		// Create the collector
		var sysInfo = new SysInfoCollector(graphicsInfo);

		// Collect the Operating System used
		var operatingSystemResult = sysInfo.CollectOperatingSystem();

		// Collect the Device information
		var deviceInfoResult = sysInfo.CollectDeviceInformation();

		// Check if the user is on a Steam Deck. If so, we need to change some options to increase performance.
		isSteamDeck = operatingSystemResult.OperatingSystem == OperatingSystem.LinuxSteamOS
					  || deviceInfoResult.DeviceModel == DeviceModel.ValveSteamDeck
					  || operatingSystemResult.OperatingSystem == OperatingSystem.LinuxSteamDeck;
	}
	#endregion


	/// <summary>
	/// Returns to the caller at the first await, so code after the call runs before Unity Services
	/// has finished initializing.
	/// </summary>
	public

	async
	void InitAnalytics()
	{
		await UnityServices.InitializeAsync();

	}

	/// <summary>
	/// Editor helper that sends a sample playerDied event through TrackEvent; it needs
	/// mssCollection to be set.
	/// </summary>
	[Button]
	public void TestAnalytics()
	{
		TrackEvent("playerDied",
			new Dictionary<string, object>
			{
			{ "zipDriveErrorMessage", "" },
			{ "kdEntityID", "action.cane" },
			{ "collectedMSS", mssCollection.SessionCollectedMSS() }
			}
		);
	}

	/// <summary>
	/// Logs the event name, then hands the name and parameters to Unity Analytics as a custom
	/// event.
	/// </summary>
	public static void TrackEvent(string eventName, IDictionary<string, object> parameters)
	{
		Debug.Log("Track Currrent Event: " + eventName);
		AnalyticsService.Instance.CustomData(eventName, parameters);
	}

	#region Boring old starty stuff :(

	public void OnDestroy()
	{
		UnsubscribeFromEvents();
	}

	/// <summary>
	/// Seeds lastCrabfile with a fresh file that starts in the hub with no world. StartInit calls
	/// this at boot, so the first InitSaveSlots sees a non-null lastCrabfile and resumes an old
	/// play session rather than opening a new one.
	/// </summary>
	[ContextMenu("Init Save File")]
	public void InitSaveFile()
	{
		lastCrabfile = new CrabFile(true);
		lastCrabfile.name = "New";
		lastCrabfile.lastSaveTime = DateTime.Now;
		lastCrabfile.currLocation = PROGLocationManager.HUB_AREA; //New save >> go to the hub!
		lastCrabfile.currWorld = PROGLocationManager.NOWHERE;
		lastCrabfile.isNew = true;
	}

	/// <summary>
	/// Does nothing when the chosen slot is already current. Example: while on slot 2,
	/// SetSaveSlot(2) keeps the loaded file, while SetSaveSlot(3) reloads from slot 3.
	/// </summary>
	public void SetSaveSlot(int choice)
	{
		if (saveSlot == choice)
		{
			return;
		}

		saveSlot = choice;
		InitSaveSlots();
	}

	/// <summary>
	/// Loads the slot or, when no file exists there, builds a new-game file. SetActiveCrabfile sets
	/// the respawn point from the file, and SetDebugRespawn then runs after it, so the PlayerPrefs
	/// values win.
	/// </summary>
	public void InitSaveSlots()
	{
		Debug.Log("Choosing player " + saveSlot);

		// Check to see if we can load a previous save
		CrabFile file = LoadCrabFileFromSlot(saveSlot);

		// Default assignment data just in case
		if (file == null)
		{
			file = new CrabFile(true);
			file.NewGameInitial();
		}
		SetActiveCrabfile(file);
		SetDebugRespawn();

		//cache our play session data, used for things like timer info ect.
		if (lastCrabfile != null)
		{
			StartNewPlaySession(true);
		}
		else
		{
			StartNewPlaySession();
		}
	}


	[ContextMenu("Debug Save To File")]
	public void DebugSaveToFile()
	{
		SaveToSlot(1);
	}

	/// <summary>
	/// Writes lastCrabfile into the slot held in saveSlot, then makes it the active file.
	/// </summary>
	public void SaveToSlot(int num)
	{
		SaveFileToSlot(lastCrabfile, saveSlot);
		activeCrabfile = lastCrabfile;
	}

	public static void SaveFileToSlot(CrabFile file, int slot)
	{
		SaveDataMgr.Save(file, slot);
	}

	public string GetSavePath(int slot)
	{
		return SaveDataMgr.GetSavePath(slot);
	}

	/// <summary>
	/// Checks the slot's path first and returns null when no file is there; InitSaveSlots turns
	/// that null into a new-game file.
	/// </summary>
	public CrabFile LoadCrabFileFromSlot(int num)
	{
		string path = GetSavePath(num);

		if (File.Exists(path))
		{
			Debug.Log("Found save game with current save slot, dserializing file....");
			return SaveDataMgr.Load(num);
		}
		else
		{
			Debug.Log("Could not find an existing save file!");
			return null;
		}
	}

	/// <summary>
	/// Deletes slots 1 to 3 in turn.
	/// </summary>
	[ContextMenu("Delete All Save Files")]
	public void DeleteAllSaveFiles()
	{
		DeleteSaveFileInSlot(1);
		DeleteSaveFileInSlot(2);
		DeleteSaveFileInSlot(3);
	}

	/// <summary>
	/// Also marks lastCrabfile as new, so lastCrabfile must not be null here.
	/// </summary>
	public void DeleteSaveFileInSlot(int num)
	{
		string path = GetSavePath(num);
		SaveDataMgr.Delete(num);
		//fake an assignment
		lastCrabfile.isNew = true;
	}

	[Button("Auto Save")]
	public void Debug_AutoSave()
	{
		AutoSave(false);
	}

	/// <summary>
	/// False inside the dark depths or when the current location has not been visited; it needs
	/// activeCrabfile.
	/// </summary>
	public bool canAutoSave => !darkDepthsActive && PROGLocationManager.GetAreaVisited(activeCrabfile.currLocation);

	/// <summary>
	/// AutoSave adds the canAutoSave gate; ForceSave below skips it.
	/// </summary>
	public void AutoSave(bool collectPlace)
	{
		if (!canAutoSave)
		{
			return;
		}
		ForceSave(collectPlace);
	}

	//Option.  Whether to collect place. A scene needs to EXPLICIT request to collect place, and not all respawns need to collect place. 
	public void ForceSave(bool collectPlace)
	{
		// Returns when no play session has started. Collecting the place first stores the current
		// location in the file before it is written. Ending slow motion first puts the time scale
		// and fixed step back to normal before the save starts.
		if (!sessionStarted)
		{
			return;
		}
		//then collect station location
		if (collectPlace)
		{
			PROGLocationManager.CollectCurrentPlace();
		}

		if (slowMoActive)
		{
			EndSlowMo();
		}

		GameManager.instance.StartCoroutine(CheckSaveRoutine());
	}

	/// <summary>
	/// Polls each end of frame until no other save is running, then reloads the slot into
	/// lastCrabfile and compares it with the active data. On a pass it points lastCrabfile at the
	/// active file, because SaveToSlot writes lastCrabfile. Example: on a first save with no file
	/// on disk, the reload gives null, the result is -1, and the active file is written.
	/// </summary>
	public IEnumerator CheckSaveRoutine()
	{
		//First, check to see if our save is currently happening or there is a backlog
		while (DataManager.isSaving)
		{
			yield return new WaitForEndOfFrame();
		}

		// Start coroutine to fetch data so we can check before we try to save
		yield return StartCoroutine(LoadCrabfileForCheck());

		int result = lastCrabfile?.CompareCrabdata() ?? -1;

		// A CompareCrabdata result of -1, or a null lastCrabfile, lets the write go ahead; any
		// other result opens the warning and stops without writing. Result 1 names the location of
		// the disk copy's most recent save; other results name the active file's current location.
		if (result != -1)
		{
			//Handle issues with save data like corrupted saves, player intervention, ect. 
			DisplaySaveWarning((result == 1) ? $"{PROGLocationManager.GetDisplayName(lastCrabfile.mostRecentSave.lastLocation)}" : PROGLocationManager.GetDisplayName(activeCrabfile.currLocation));
			yield break;
		}

		//Now set our lastCrabFile to our CrabFIle
		lastCrabfile = activeCrabfile;

		//now write the file from file
		SaveToSlot(1);
	}

	/// <summary>
	/// Runs SaveDataMgr.Load on a thread-pool task and yields each end of frame until it finishes,
	/// so the main thread keeps running frames during the read. If the load throws, reading Result
	/// rethrows it, wrapped in an AggregateException, inside this coroutine.
	/// </summary>
	public IEnumerator LoadCrabfileForCheck()
	{
		string path = GetSavePath(saveSlot);

		if (File.Exists(path))
		{
			Task<CrabFile> loadAttempt = Task.Factory.StartNew<CrabFile>(() => SaveDataMgr.Load(saveSlot));

			while (!loadAttempt.IsCompleted)
			{
				yield return new WaitForEndOfFrame();
			}

			lastCrabfile = loadAttempt.Result;
		}
		else
		{
			Debug.Log("Could not find an existing save file!");
			lastCrabfile = null;
		}
	}

	public void DisplaySaveWarning(string message = null)
	{
		StartCoroutine(SaveFileWarningRoutine(message));
	}

	/// <summary>
	/// Freezes the menu and waits 1.5 real seconds, so the wait passes even at time scale 0, then
	/// opens saveFailedWarningWindow. A null message keeps the window's existing text; otherwise
	/// the first TMP_Text child gets the conflict text. The freeze is popped only after the window
	/// has closed, input is no longer blocked and one more frame has passed, so PushTempFreeze and
	/// PopTempFreeze stay paired.
	/// </summary>
	public IEnumerator SaveFileWarningRoutine(string message = null)
	{
		UIReferences.instance.menuWindowManager.PushTempFreeze();

		yield return new WaitForSecondsRealtime(1.5f);

		if (message != null)
		{
			saveFailedWarningWindow.GetComponentInChildren<TMP_Text>().text = "Save Failed!\nConflicting File Information Detected: \n" + message + "\nAdvise disconnecting from internet if gameplay issues persist. " +
				"\nIf you still wish to save this file, please select destination again.  Unable to save safely.";
		}
		UIReferences.instance.menuWindowManager.SpawnWindowNoRef(saveFailedWarningWindow);

		while (UIReferences.instance.menuWindowManager.windowOpen || UIReferences.instance.menuWindowManager.windowBlockingInput)
		{
			yield return null;
		}

		yield return null;

		UIReferences.instance.menuWindowManager.PopTempFreeze();
	}

	/// <summary>
	/// A time-attack file flagged for refresh gets its level data rebuilt and the flag cleared, so
	/// the rebuild happens once per flag. A null file resets the debug respawn point to the origin
	/// and skips SaveDataMgr.NotifyLoaded.
	/// </summary>
	public void SetActiveCrabfile(CrabFile file)
	{
		//These should already be updated by the level swapper. 
		if (file != null && file.timeAttack.isOn && file.timeAttack.isRefreshData())
		{
			file.timeAttack.GetNewLevelInfluenceData(file);
			file.timeAttack.SetRefreshData(false);
		}

		activeCrabfile = file;
		// if the file exists
		if (activeCrabfile != null)
		{
			debug_RespawnPosition = activeCrabfile.lastPosition;
			SaveDataMgr.NotifyLoaded(activeCrabfile);
		}
		else
		{
			debug_RespawnPosition = new Vector3(0, 0, 0);
		}
	}

	#endregion

	/// <summary>
	/// On consoles this returns at once, skipping the Steam Deck check and Steamworks. Rich
	/// presence and SteamSettings are set up only when InitSteamworks created a steamManager.
	/// </summary>
	public async void Start()
	{
		if (OptionsManager.platform == OptionsManager.Platform.Console)
		{
			return;
		}
		CheckSteamDeck();
		// Steam Stuff
		InitSteamworks();

		if (steamManager != null)
		{
			steamManager.SetRichPresence(SteamSettings.getWordyStatus());
			steamManager.SetRichPresence(SteamSettings.getLocalizationStatus());
			SteamSettings.Initialize();
		}
	}

	#region Debug Functions

	/// <summary>
	/// Editor helper that destroys the GameObject of each BossBase whose present flag is false.
	/// </summary>
	[Button]
	public void CheckBosses()
	{
		BossBase[] bozos = FindObjectsOfType<BossBase>();

		foreach (var item in bozos)
		{
			if (item.present == false)
			{
				Destroy(item.gameObject);
			}
		}
	}

	/// <summary>
	/// Hides MonoBehaviour.StartCoroutine, so it runs only for calls made through a GameManager
	/// reference; calls through a MonoBehaviour reference go straight to Unity. Each call captures
	/// a stack trace and logs a warning when it is deeper than 35 frames, then starts the routine
	/// as usual.
	/// </summary>
	public new Coroutine StartCoroutine(IEnumerator routine)
	{
		System.Diagnostics.StackTrace stack = new System.Diagnostics.StackTrace();
		if (routine != SlowMoRoutine(1, 1) && stack.GetFrames().Length > 35)
		{
			Debug.LogWarning("GameManager StartCoroutine(IEnumerator routine) stack call may be too large");
		}
		return base.StartCoroutine(routine);

	}

	/// <summary>
	/// Moves the debug respawn point to the main camera.
	/// </summary>
	public void AlignDebug()
	{
		debug_RespawnPosition = Camera.main.transform.position;
	}

	/// <summary>
	/// Acts only while the active file's run timer is exactly 0, and only when godMode or the
	/// player body's isKinematic differs from the request. It then flips console mode and, when
	/// turning off, no-clip mode. The godmode text alpha is flipped between 0 and 1 rather than
	/// set. Turning debug on clears the no-dev-tools and speed achievements, and PlayerData counts
	/// the change only once a session has started.
	/// </summary>
	public void SetDebug(bool active)
	{
		if (activeCrabfile.timeInRun != 0f)
		{
			return;
		}
		if (godMode != active || Player.instance.body.isKinematic != active)
		{
			ToggleConsoleMode();

			if (!active)
			{
				ToggleNoClipMode();
			}

			CanvasGroup group = UIReferences.instance.godmodeText.GetComponent<CanvasGroup>();
			if (group)
			{
				group.alpha = (group.alpha == 0) ? 1 : 0;
			}
			else
			{
				Debug.LogWarning("Could not find Godmode UI Text.");
			}

			activeCrabfile.debugModeOn = active;

			//break certain achievements if cheats are being used. 
			if (activeCrabfile.debugModeOn)
			{
				AchievementManager.noDevToolsUsed = false;
				AchievementManager.hasSpeedIniniteLevel = false;
			}
			else
			{
				AchievementManager.noDevToolsUsed = true;
			}

			if (sessionStarted)
			{ //We check to see if we haven't booted the game and we are just starting a save. 
				PlayerData.Instance.AlterDebugModeCount(activeCrabfile.debugModeOn);
			}

		}
	}

	/// <summary>
	/// A missing PlayerPrefs key reads as 0, so any missing axis lands at the origin.
	/// </summary>
	public void SetDebugRespawn()
	{
		debug_RespawnPosition = new Vector3(PlayerPrefs.GetFloat("xRespawn"), PlayerPrefs.GetFloat("yRespawn"), PlayerPrefs.GetFloat("zRespawn"));
	}

	/// <summary>
	/// The new state is worked out before OptionsManager flips it, so the save path matches the
	/// mode being entered. The options flag, its values and its slider are then updated in that
	/// order.
	/// </summary>
	public void ToggleDemoMode()
	{
		var options = OptionsManager.instance;
		bool shouldEnable = !options.demoModeEnabled;

		//patch runTime saveData to go to new save folder.
		activeCrabfile.savePathExtra = (shouldEnable) ? "Assets/Resources/SaveData/DemoModeSaves" : "Assets/Resources/SaveData";
		options.ToggleDemoMode(); //Toggle bool
		options.UpdateOptionsValues();//Toggle values
		options.UpdateToggleSlider(OptionsManager.OptionToggle.demoMode);//Toggle UI
	}

	/// <summary>
	/// Reads devConsoleVisible as it is now, so it must run after that flag changes;
	/// ToggleConsoleMode flips the flag first.
	/// </summary>
	public void ToggleDebugMode()
	{

		//patch runTime saveData to go to new save folder.
		if (devConsoleVisible)
		{
			activeCrabfile.savePathExtra = "Assets/Resources/SaveData/DevModeSaves";
		}
		else
		{
			activeCrabfile.savePathExtra = "Assets/Resources/SaveData";
		}
	}

	/// <summary>
	/// Ignored during the furniture effect. It flips the player's no-clip flag first, and
	/// everything after follows the new value. The camera is recreated if it is gone, and
	/// PlayerData counts only entries into no-clip after a session starts. The interactables
	/// restriction, the no-clip camera and the graveyard shader are switched to match.
	/// </summary>
	[Button]
	public void ToggleNoClipMode()
	{
		if (furnitureEffect)
		{
			return;
		}

		Player.instance.isNoClipMode = !Player.instance.isNoClipMode;

		if (activeNoClipCam == null)
		{
			InitNoClip();
		}

		if (Player.instance.isNoClipMode && sessionStarted)
		{
			PlayerData.Instance.AlterNoClipCount(1);
		}

		Player.instance.InitNoClipMode();
		Player.instance.GetComponent<KrillInteractablesDetector>().TriggerNoclipperRestriction(Player.instance.isNoClipMode);

		activeNoClipCam.active = Player.instance.isNoClipMode;

		if (GraveYardShader.instance != null)
		{
			GraveYardShader.instance.isActive = Player.instance.isNoClipMode;
		}

	}

	/// <summary>
	/// Screenshots, collectable checks and the cursor state run every frame, even while paused.
	/// Everything after the pause check stops while paused, including the session timer and the F1
	/// to F3 debug keys.
	/// </summary>
	public void Update()
	{

		CaptureScreenshot();

		ItemCollectable.Update_CheckCollectables();

		//We always want to catch this before we really on gameManager's pause check
		UpdateMouseState();

		if (IsPaused()) return;

		UpdateSessionTimer();

		UpdateItemRaycasts();

		DebugModeChecks();

		InventorySystemUI.instance.UpdateAnimations();

		BroomStrokes.Update();

		InventorySystemUtils.Update();

		fusePuzzleUI.FunkyHumanCleanupUpdate();

		// updatePreviewGroup is a one-frame request: the fuse puzzle fix runs on the frame it is
		// seen, and the flag is cleared right after.
		if (updatePreviewGroup)
		{
			fusePuzzleUI.FusePuzzleUpdateFix();
		}

		updatePreviewGroup = false;

		// Stretching code must set isStretching every frame. On any frame it did not, and a
		// boulder state exists, the stored Scalevector is applied; the flag is then cleared for
		// the next frame.
		if (BoulderController.isStretching == false && BoulderController.boulderStateSet)
		{ BoulderController.BoulderScaling = BoulderController.Scalevector; }

		BoulderController.isStretching = false;

	}

	public void OnEnable()
	{
		// A negative option leaves the blacklist untouched. A value of 1 blacklists "Player", and
		// any other non-negative value sets it to an empty string.
		if (OptionsManager.player_regularEffects_blacklist >= 0)
		{
			gameObject.GetComponent<RainFilterHolder>().blacklist = (OptionsManager.player_regularEffects_blacklist == 1) ? "Player" : "";
		}
	}

	public void FixedUpdate()
	{
		// timer stuff
		if (sessionStarted && countSessionTime)
		{
			// SetSlowMo scales Time.fixedDeltaTime, so slow motion adds less session time.
			// Example: at the normal step of 0.0166667 s the cast adds 16666 microseconds; at
			// scale 0.5 it adds about 8333.
			sessionTime += (long)(Time.fixedDeltaTime * 1000000.0f);
			PlayerData.Instance.playSessions[PlayerData.Instance.activeSession].timeInPlaySession = sessionTime;
		}

		// One-shot: the conversion coroutine starts on the first fixed step that sees the flag,
		// and clearing the flag keeps it from starting twice.
		if (OptionsManager.saveFileCheck)
		{

			GameManager.instance.StartCoroutine(OldStuff.ConvertFromCompressed());
			Debug.Log("<color=green> started converting crabdata to slot 1 </color>");
			OptionsManager.saveFileCheck = false;
		}

		// Rumble timers tick on the fixed step; inside FixedUpdate, Time.deltaTime returns the
		// fixed step.
		UpdateRumble();
	}


	/// <summary>
	/// With no EnhancedController, or an enabled one, the Slash key saves a PNG in the working
	/// directory, named from the date and the current millisecond.
	/// </summary>
	public void CaptureScreenshot()
	{
		bool wasEnabled = EnhancedController.instance == null || EnhancedController.instance.enabled;
		if (DevKeyDown(KeyCode.Slash) && wasEnabled)
		{
			ScreenCapture.CaptureScreenshot($"./Screenshot-{DateTime.Now.ToString("dd-MM-yyyy-t")}{DateTime.Now.Millisecond}.png");
		}
	}


	#endregion

	#region Timer Stuff
	public void UpdateSessionTimer()
	{
		if (countSessionTime)
		{
			sessionTimer += Time.unscaledDeltaTime;
		}
	}

	/// <summary>
	/// Marks the session as started and the file as active, and records the run time at which
	/// engagement began. When PlayerData's current session index is 0, it stores the MSS count
	/// collected so far. It then either reattaches to the PlayerData session whose start time
	/// matches the file or opens a new one. Afterwards it restores the shell and hammer the file
	/// names.
	/// </summary>
	public void StartNewPlaySession(bool loadOldSessionData = false)
	{
		//Raw references: Run this cus we currently can't override play session timers without it
		sessionStarted = true;

		activeCrabfile.engagementStart = activeCrabfile.timeInRun;
		activeCrabfile.isActive = true;

		PlayerData.Instance.countSessionTime = false;
		PlayerData.Instance.playSessions[PlayerData.Instance.activeSession].playSessionTimeStarted = DateTime.UtcNow.ToString();

		if (PlayerData.Instance.currSession == 0)
		{
			PlayerData.Instance.session_1_mssCollectedOnStart = mssCollection.SessionCollectedMSS();
		}

		if (loadOldSessionData)
		{
			SetPlayerToOldPlaySession();
		}
		else
		{
			PlayerData.Instance.StartNewPlaySession();
		}
		PlayerData.inSession = true;

		AssignShellFromSave();
		AssignHammerFromSave();

		activeCrabfile.triggerType = Player.TriggerType.None;
		PlayMusicAfterDelay.shouldUpdate = false;

		//set this as our an ongoing OgData session
		if (OgDataHolder.instance != null && OgDataHolder.instance.run)
		{
			OgDataHolder.instance.ResetAndStart(this);
		}
	}

	/// <summary>
	/// Takes the first session whose start-time string equals the file's timeStarted; with no
	/// match, both session indices keep their values.
	/// </summary>
	public void SetPlayerToOldPlaySession()
	{
		var playerSessions = PlayerData.Instance.playSessions;

		for (int sess = 0; sess < playerSessions.Count; sess++)
		{
			var ps = playerSessions[sess];

			if (ps.playSessionTimeStarted == activeCrabfile.timeStarted)
			{
				PlayerData.Instance.currSession = sess;
				PlayerData.Instance.activeSession = sess;
				break;
			}
		}
	}

	/// <summary>
	/// Searches inactive shells too and uses the first one whose nameID matches. The player's
	/// current shell and both renderers take its color. No match changes nothing.
	/// </summary>
	public void AssignShellFromSave()
	{
		MoonSnailShell[] allShells = FindObjectsOfType<MoonSnailShell>(includeInactive: true);

		foreach (MoonSnailShell shell in allShells)
		{
			if (shell.nameID == activeCrabfile.currShellName)
			{
				Player.instance.currentShell = shell.gameObject;
				Player.instance.pv.meshRenderer.material.color = shell.currentColor;
				Player.instance.model.GetComponentInChildren<Renderer>().material.color = shell.currentColor;
				CameraController.instance.LookBehind(true);
				break;
			}
		}
	}

	/// <summary>
	/// Returns when no hammer animator exists, and "None" unequips. Otherwise the first hammer in
	/// AllHammers with the saved name is swapped in and its prompt spawned. A null spawn unequips
	/// it again; otherwise a playerDash child gets the spawn as repair data. A saved name with no
	/// matching hammer changes nothing.
	/// </summary>
	public void AssignHammerFromSave()
	{
		if (GlobalAnimatorController.instance.hammerAnimator == null)
		{
			return;
		}

		var animHammer = GlobalAnimatorController.instance.hammerAnimator.GetComponent<AnimatedHammer>();

		if (activeCrabfile.currHammerName == "None")
		{
			animHammer.UnequipHammer();
			return;
		}

		foreach (BreakableHammer hammer in BreakableHammer.AllHammers)
		{
			if (hammer.hammerName != activeCrabfile.currHammerName)
			{
				continue;
			}

			BreakableHammer animatedHammer = animHammer.SwapHammerType(hammer.hammerName);
			var spawn = PromptSpawn.SpawnHammer(hammer.hammerName);

			if (spawn == null)
			{
				animatedHammer.UnequipHammer();
				return;
			}

			playerDash sapCarrier = animatedHammer.GetComponentInChildren<playerDash>(true);

			if (sapCarrier)
			{
				sapCarrier.repairControllerData = spawn;
			}

			break;
		}
	}

	/// <summary>
	/// Resets the real-time counter to 0 and ends the current PlayerData session.
	/// </summary>
	public void PauseSessionTimer()
	{
		sessionTimer = 0;
		PlayerData.Instance.EndCurrentPlaySession();
	}
	#endregion  
	#region Timestop Fucntion
	public void UpdateItemRaycasts()
	{
		if (menuWindowManager.windowOpen) return;//If we are in a menu, all we should worry about is rendering UI.
	}

	public bool IsPaused()
	{
		return paused;
	}

	/// <summary>
	/// Does nothing while the map is open. A bubble forces half speed. Otherwise the default scale
	/// is applied only when not paused and not respawning, so a pause or a respawn keeps whatever
	/// scale it already has. Example: with the furniture effect on and nothing else, the scale
	/// becomes 0.
	/// </summary>
	public void UpdateTimeScale()
	{
		// decide if game actually paused or not
		// (fixes the issue where you respawn while pausing)
		if (ProgressionManager.instance != null)
		{
			if (ProgressionManager.instance.isMapActive)
				return;
		}

		if (isBubbled)
		{
			modifiedTimeScale = 0.5f;
			Time.timeScale = 0.5f;
		}
		else //function scale modification 
		{
			if (!paused)
			{
				if (respawningPlayer)
					return;
				SetTimeScale(defaultTimeScale);
			}
		}
	}


	#endregion

	#region Debug UI Functions
	/// <summary>
	/// The file's flag flips now, but godMode follows one real second later through
	/// SetGodmodeAfterASecond. A pending routine is stopped first, so two presses within that
	/// second apply only the final state.
	/// </summary>
	public void ToggleGodmode()
	{
		if (furnitureEffect)
		{
			return;
		}

		activeCrabfile.isInGodmode = !activeCrabfile.isInGodmode;

		if (godmodeRoutine != null)
		{
			StopCoroutine(godmodeRoutine);
		}

		godmodeRoutine = GameManager.instance.StartCoroutine(SetGodmodeAfterASecond());

		if (sessionStarted)
		{
			PlayerData.Instance.AlterGodmodeCount(1);
			PlayerData.Instance.SetPlayerIsInGodmode(activeCrabfile.isInGodmode);
		}
	}

	/// <summary>
	/// Copies the file's flag into godMode, fires OnGodmodeToggle with it, calls OnCrabHit with 0
	/// and refreshes the godmode unlock zone, then clears the routine handle.
	/// </summary>
	public void SetGodmode()
	{
		GameManager.instance.godMode = GameManager.instance.activeCrabfile.isInGodmode; instance._events.OnGodmodeToggle.Invoke(GameManager.instance.activeCrabfile.isInGodmode);
		GameManager.events.OnCrabHit(0);
		var gmz = UIReferences.instance.godmodeText.GetComponent<godModeAchievementUnlockZone>();
		if (gmz)
		{
			gmz.GodModeClickZoneDisplayCheck();
		}
		godmodeRoutine = null;
	}

	// Sitting on the toilet: the furniture effect holds the game still until it is toggled off again
	public void ToggleToilet()
	{
		// UpdateTimeScale then applies defaultTimeScale, which is 0 while the flag is on, unless
		// the game is paused, respawning or showing the map.
		furnitureEffect = !furnitureEffect;
		UpdateTimeScale();
	}

	public void ToggleKinematic()
	{
		Player.instance.GetComponent<CharacterController>().isKinematic = !Player.instance.GetComponent<CharacterController>().isKinematic;
	}

	public void ToggleCursor()
	{
		SetCursor(!mouseUnlinked);
	}

	/// <summary>
	/// Ignored during the furniture effect. The flag is stored at once; SetCursorAfterASecond
	/// applies the lock state one real second later, and Update's UpdateMouseState also applies it
	/// each frame.
	/// </summary>
	public void SetCursor(bool active)
	{
		if (furnitureEffect)
		{
			return;
		}
		mouseUnlinked = active;
		cursorRoutine = GameManager.instance.StartCoroutine(SetCursorAfterASecond());
	}

	/// <summary>
	/// Confined while the mouse is unlinked, else the mode PauseGame cached; Cursor.lockState is
	/// written only when it differs.
	/// </summary>
	public void UpdateMouseState()
	{
		CursorLockMode state = (mouseUnlinked) ? CursorLockMode.Confined : cachedLockMode;
		if (Cursor.lockState != state)
		{
			Cursor.lockState = state;
		}
	}

	public bool IsGodMode()
	{
		return godMode;
	}



	[UnityEngine.ContextMenu("Load Quadador Gym")]
	public void LoadQuadadorGymScene()
	{
		SceneLoader.instance.LoadScene(SceneLoader.instance.testingScene);
	}

	#endregion

	#region Naughty Atty Boi Functions

	[Button]
	public void RunUnlockEvent()
	{
		ProgressionManager.instance.RunUnlockEvent();
	}

	[Button]
	public void RunProgressEvent()
	{
		ProgressionManager.instance.RunProgressEvent();
	}

	#endregion

	#region Event Functions

	public void OnProgressCheck(ProgressData data)
	{
	}
	#endregion


	//Public access to the slow mo functions, because reasons.
	public void SlowMo(float scale, float time)
	{
		// Skipped while the time manager locks the time scale; otherwise starts a timed
		// SlowMoRoutine and keeps its handle.
		if (timeManager is not null && timeManager.LockTimeScale)
		{
			return;
		}

		slowMoRoutine = StartCoroutine(SlowMoRoutine(scale, time));
	}

	// A brief near-stop of time on a light impact
	public void SmallHitFreeze()
	{
		// Scale 0.05 for 0.05 real seconds, plus the end of that frame.
		SlowMo(0.05f, 0.05f);
	}

	public void SetTimeScale(float value)
	{
		Time.timeScale = value;
	}

	/// <summary>
	/// Example: scale 0.25 sets Time.timeScale to 0.25 and the fixed step to about 0.00417 s, and
	/// both last until EndSlowMo.
	/// </summary>
	public void SetSlowMo(float scale)
	{
		slowMoActive = true;

		//Time dilation
		SetTimeScale(scale);
		Time.fixedDeltaTime = FIXED_DELTA_TIME * scale;
	}

	/// <summary>
	/// Restores the furniture-aware default scale and the normal fixed step.
	/// </summary>
	public void EndSlowMo()
	{
		//Time dilation
		Time.timeScale = defaultTimeScale;
		Time.fixedDeltaTime = FIXED_DELTA_TIME;

		slowMoActive = false;
	}

	/// <summary>
	/// The wait is in real seconds, so its length does not shrink with the scale it sets. It
	/// changes only Time.timeScale, not the fixed step or slowMoActive.
	/// </summary>
	public IEnumerator SlowMoRoutine(float scale, float time)
	{
		SetTimeScale(scale);
		yield return new WaitForSecondsRealtime(time); //in seconds
		yield return new WaitForEndOfFrame();
		SetTimeScale(defaultTimeScale);
	}

	public UnityEvent onPlayerDie = new UnityEvent();

	/// <summary>
	/// onPlayerDie listeners and PlayerCorpse.OnPlayerDeath run first; corpse setup runs only when
	/// the player carries a shell.
	/// </summary>
	public void PlayerDied()
	{
		Debug.Log("PlayerDied");
		onPlayerDie.Invoke();
		PlayerCorpse.OnPlayerDeath?.Invoke();
		if (Player.instance.shell != null) PlayerCorpse.Init();
		StartCoroutine(PlayerDiedRoutine());
	}


	/// <summary>
	/// Locks the player's input, waits a delay in real seconds, then either starts the respawn or
	/// releases the lock. It sets respawning before the wait, so PauseGame refuses to pause until
	/// Respawn_Proper clears it.
	/// </summary>
	public IEnumerator PlayerDiedRoutine()
	{
		// grab movement reference
		Lifecycle lc = Player.instance.ComponentsController.GetComponentInParent<Lifecycle>();
		Player motor = lc.GetComponentInChildren<Player>();

		// disable input and movement
		motor.controlsLocked = true;
		InputManager.EnableInput();
		motor.ComponentsController.currentMode = ComponentsController.InputMode.None;
		motor.inputLocked = true;

		//Get delay before we load
		float blueFadeStart = 0f;

		// A nonzero override wins. Otherwise, if the zipper-drive death affector yields at least
		// one state, the zipper roller catches the crab and the delay is a random value between
		// that state's X and Y; with no state the delay stays 0.
		if (deathDelayOverride != 0)
		{
			blueFadeStart = deathDelayOverride;
		}
		else
		{
			var zipperAction = AffectorValueAction.NewAction(AffectorValueType.ZipperDriveDeath, 0);

			if (zipperAction is not null)
			{
				List<AffectorValueState> stateList = AffectorHolder.GetAction(zipperAction);

				//find if we could read a random state in our affector
				if (stateList != null && stateList.Count != 0)
				{
					ZipperRoller.instance.respawnZone = true;
					ZipperRoller.instance.CatchCrabToCarry("Player Respawn Zone");
					blueFadeStart = ZipperRoller.GetRandomFloat(new Vector2(stateList[0].X, stateList[0].Y));
				}
			}
		}

		//set respawn to true
		respawning = true;

		//Wait 
		yield return new WaitForSecondsRealtime(blueFadeStart);

		//Do not want to start the death screen unless we are under these conditions because other fades are triggered while the player is alive. 
		if (!CheckpointController.instance.checkpointLock && activeCrabfile.isAlive)
		{
			//Start pulse zoom animation
			CameraController.instance.EnterSlowZoom2D(0, 0.4f, 0.5f);
			StartCoroutine(deathPulse());

			CheckpointController.instance.checkpointTimer = 25;
			CheckpointController.instance.playDeathText();
			CameraController.instance._state = CameraController.CameraState.TrackingPlayer;
			Player.instance.ComponentsController.stepSoundPlayer.enabled = false;

			//Stop player mode music to avoid song abuse
			SetInteriorParameter(3);
			CheckpointController.instance.StartPlayerDead();
			// The checkpoint lock keeps one death from running the death screen twice.
			CheckpointController.instance.checkpointLock = true;

			//Move to death location
			if (ShellTowerGroundCollider.playerShellTowerDeath)
			{
				CheckpointManager.SetCheckpoint("Ground_Level_Damaged_Tower");
				ShellTowerGroundCollider.playerShellTowerDeath = false;
			}
			else if (VenusFlyTrapDeathArea.killedByVenusFlyTrap)
			{
				CheckpointManager.SetCheckpoint(UpstreamPuzzleManager.instance.respawnCheckpoint);
				VenusFlyTrapDeathArea.killedByVenusFlyTrap = false;
			}
			// Starts Respawn_Proper after any special-death checkpoint above has been set; each
			// special flag is cleared once used.
			MoveToLatestCheckpoint();
		}
		else
		{
			// A death while the lock is already set lands here. It only releases the lock and, for
			// a zipper transfer, returns the crab.
			CheckpointController.instance.checkpointLock = false;
			//we were killed while transfering crabby from zipper drive
			if (fromZipper)
			{
				ZipperRoller.instance.ReturnCrab();
				fromZipper = false;
			}
		}

		// Clears the crab being carried and plays the Death trigger, whichever branch ran.
		var hand = motor.ComponentsController.crabInHand;

		if (hand != null)
		{
			Destroy(hand.crabHolder);
			Destroy(hand.nearbyCrab);
			hand.cycler.rightButtonEvent.Invoke(); //fixes some visual errors
		}

		var playerAnimator = Player.instance.animator;

		if (playerAnimator != null)
		{
			playerAnimator.SetTrigger("Death");
		}
	}

	/// <summary>
	/// Tutorial death: the same input lock, then a 0.05 scaled-second wait, then the death
	/// presentation and a respawn, without the checkpoint lock or any delay from affectors.
	/// </summary>
	public IEnumerator RespawnTutorialRoutine()
	{
		// grab movement reference
		Lifecycle lc = Player.instance.ComponentsController.GetComponentInParent<Lifecycle>();
		Player motor = lc.GetComponentInChildren<Player>();
		// disable input movement
		motor.controlsLocked = true;
		InputManager.EnableInput();
		motor.ComponentsController.currentMode = ComponentsController.InputMode.None;
		motor.inputLocked = true;

		yield return new WaitForSeconds(0.05f);


		Player.instance.SetInputLock(true);
		StartCoroutine(deathPulse());
		CheckpointController.instance.checkpointTimer = 25;
		CheckpointController.instance.playDeathText();
		CameraController.instance._state = CameraController.CameraState.TrackingPlayer;
		Player.instance.ComponentsController.stepSoundPlayer.enabled = false;
		SetInteriorParameter(3);
		CheckpointController.instance.StartPlayerDeadTutorial();
		MoveToLatestCheckpoint();
	}

	/// <summary>
	/// Voluntary respawn: removes the tool, enters tutorial respawn mode and marks the death as
	/// self-inflicted. It then waits a random 0.75 to 2 real seconds before the death presentation,
	/// with a checkpoint timer of 20 rather than 25.
	/// </summary>
	public IEnumerator RespawnPlayer()
	{
		Player.instance.ComponentsController.smallCloudParticleSystem.Stop();
		Player.instance.ComponentsController.smallCloudParticleSystem.Clear();

		// grab movement reference
		Lifecycle lc = Player.instance.ComponentsController.GetComponentInParent<Lifecycle>();
		Player motor = lc.GetComponentInChildren<Player>();
		// disable input movement
		motor.controlsLocked = true;
		InputManager.EnableInput();
		motor.ComponentsController.currentMode = ComponentsController.InputMode.None;
		motor.inputLocked = true;

		GlobalAnimatorController.instance.PushTool("null");
		GlobalAnimatorController.instance.ActivateTutorialRespawn(respawnMode: true);
		CheckpointController.instance.committedSuicide = true;
		UIReferences.instance.saveIndicatorController.saveIndicatorState = SaveIndicatorController.State.Remove;

		yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(0.75f, 2));

		Player.instance.SetInputLock(true);
		StartCoroutine(deathPulse());
		CheckpointController.instance.checkpointTimer = 20;
		CheckpointController.instance.playDeathText();
		CameraController.instance._state = CameraController.CameraState.TrackingPlayer;
		Player.instance.ComponentsController.stepSoundPlayer.enabled = false;
		SetInteriorParameter(3);
		CheckpointController.instance.StartPlayerDead();
		MoveToLatestCheckpoint();
		AffectorHolder.ActionEffect(AffectorValueType.RespawnZone, this.GetComponent<Player>());
	}

	public void UnpauseMusicAfterRespawn()
	{
		StartCoroutine(UnpauseMusicAfterASecond());
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so this never finishes while Time.timeScale is 0.
	/// Afterwards it resumes the music and clears paused directly, without going through PauseGame
	/// and without firing OnPauseToggle.
	/// </summary>
	public IEnumerator UnpauseMusicAfterASecond()
	{
		yield return new WaitForSeconds(1);
		forceUnpause = false;
		NewUnpauseMusic();
		paused = false;
	}


	/// <summary>
	/// Hard resets the level up to the most recent checkpoint
	/// </summary>
	/// <returns></returns>
	public IEnumerator Respawn_Proper()
	{
		// Order matters. The old player is disabled before the scene reloads, the corpse is
		// restored only once loading ends, and per-life state is cleaned before the new player is
		// made. Input stays locked until the player is grounded, plus one frame. If YouDoneNowHome
		// exists, the routine exits before popping the menu freeze and before clearing the respawn
		// flags.
		respawningPlayer = true;

		Debug.Log("Returning to the last  checkpoint...");
		if (menuWindowManager != null)
		{
			menuWindowManager.PushTempFreeze();
		}

		// The dead crab leaves the level, which is loaded anew as its scene holds it, with the corpse the save holds
		Player.instance.gameObject.SetActive(false);
		SceneLoader.instance.LoadScene(SceneManager.GetActiveScene().name);
		yield return new WaitUntil(() => SceneLoader.loadingState == SceneLoader.LoadingState.Loaded);
		if (activeCrabfile.locationData.hasCorpse)
		{
			PlayerCorpse.Init(activeCrabfile.locationData.corpseData);
		}

		// Set data values
		// A respawn point the level set (Level.Respawn, a save point) comes before the moon snail shell
		Player.RespawnData next = Level.DefaultNextRespawnData;
		// Example: when the level set a respawn point, the spawn uses its position and facing with
		// no shell, so the world-index search below is skipped. With neither that point nor a
		// matching shell, SpawnAtWorldIndex decides.
		SpawnData respawnData = next != null ? new SpawnData(next.position, null, next.forward) : this.SpawnAtShell();
		CheckpointManager.cpMarkerID = "";

		if (respawnData.mss == null && next == null)
		{
			respawnData = this.SpawnAtWorldIndex();
		}

		// Handle player respawn
		CleanUpRespawnData();
		CreatePlayer(respawnData.spawnPoint, respawnData.spawnForward);

		DestroyAnimationState demoState = FindObjectOfType<DestroyAnimationState>();
		if (demoState)
		{
			demoState.SwitchState();
		}

		if (YouDoneNowHome.instance != null)
		{
			yield break;
		}

		// The freeze is popped only if no other load has begun; a load started in the meantime
		// keeps it.
		if (SceneLoader.loadingState != SceneLoader.LoadingState.Loading)
		{
			menuWindowManager.PopTempFreeze();
		}

		Player.instance.animator.SetBool("ChosenToCarry", false);

		//Pause until the player has landed on the ground.
		yield return new WaitUntil(() => Player.instance.onGround);
		//wait for one frame for safety auto lock timer
		yield return new WaitForEndOfFrame();

		//Set off gravity
		var playerSpire = FindObjectOfType<PlayerSpire>();
		if (playerSpire is not null)
		{
			playerSpire.ReleaseLauncher();
		}

		Player.instance.inputLocked = false;
		respawning = false;
		respawningPlayer = false;
	}

	/// <summary>
	/// Uses the no-clip camera's position only with godmode on and the mouse unlinked; otherwise it
	/// logs an error and still spawns at the stored debug point. The facing is the camera's forward
	/// flattened onto the plane perpendicular to gravity, so the player faces level.
	/// </summary>
	public void Respawn_Debug()
	{
		if (GameManager.instance.IsGodMode() && GameManager.instance.mouseUnlinked)
		{
			debug_RespawnPosition = GameManager.instance.activeNoClipCam.transform.position;
		}
		else
		{
			Debug.LogError("This is not the place you want to be if youre creating a level");
		}

		SpawnData respawnData = default;
		respawnData.spawnPoint = debug_RespawnPosition;
		respawnData.spawnForward = Vector3.ProjectOnPlane(Camera.main.transform.forward, -Physics.gravity);

		// Handle player respawn
		CleanUpRespawnData();
		CreatePlayer(respawnData.spawnPoint, respawnData.spawnForward);
	}

	/// <summary>
	/// Uses the first NewCheckpoint found. With none, it casts a ray down from the camera onto the
	/// Ground layer, and if that misses, it uses the player's current position.
	/// </summary>
	public void ChoosePlayerRespawnLocation()
	{
		// Choose new respawn location
		NewCheckpoint checkpoint = FindObjectOfType<NewCheckpoint>();


		if (checkpoint == null)
		{
			Debug.LogWarning("Could not find any existing checkpoints to respawn at! Defaulting to previous position for now.");

			if (Physics.Raycast(Camera.main.transform.position, Vector3.down, out RaycastHit hit, Mathf.Infinity, LayerMask.GetMask("Ground")))
			{
				debug_RespawnPosition = hit.point;
			}
			else
			{
				debug_RespawnPosition = Player.instance.transform.position;
			}
		}
		else
		{
			debug_RespawnPosition = checkpoint.transform.position;
		}
	}

	/// <summary>
	/// Deletes and cleans up data associated with killing the current player
	/// </summary>
	public void CleanUpRespawnData()
	{
		// Destroy previous data
		if (ProgressionManager.instance != null)
		{
			// ProgressionManager's own Destroy runs before the component itself is destroyed.
			ProgressionManager.instance.Destroy();
			Destroy(ProgressionManager.instance);
		}
		else
		{
			Debug.Log("<color=#FF0000>Progression manager was destroyed</color> " + "System.Diagnostics.StackTrace: " + StackTraceUtility.ExtractStackTrace());
		}

		Resources.UnloadUnusedAssets();
		UnderwaterLighting.ClearStaticFieldsOnLoad();
		OutlineHolder.DestroyAll();
		// GameObject.Find returns null when this path is missing, and SetActive then throws, so
		// the path must exist in the loaded scene.
		GameObject.Find("World/Entities/Onesies/FaceCrabbing").SetActive(false);
		// Keeps the black image's color and sets only its alpha to 0, clearing any leftover fade.
		UIReferences.instance.blackImage.color = new Color(UIReferences.instance.blackImage.color.r, UIReferences.instance.blackImage.color.g, UIReferences.instance.blackImage.color.b, 0);
		NoClip.instance.CheckRestartCamera();
		// Set directly to 1 rather than to defaultTimeScale.
		Time.timeScale = 1;
		CameraController.instance._state = CameraController.CameraState.TrackingPlayer;
		CameraController.instance.furniture = false;
		GlobalAnimatorController.instance.HandleTutorialAbilityLocks();
		GlobalAnimatorController.instance.HandlePlayerInHubMap();
		GlobalAnimatorController.instance.resetTutorialMapStates();
		if (LocationToggle.myLocationToggle != null)
			LocationToggle.myLocationToggle.gameObject.SetActive(true);
		//have to check because is it okay if this is null?
		if (StudioListener.instance != null)
		{
			Destroy(StudioListener.instance.gameObject);
		}

		if (UIReferences.instance.compassUI != null)
		{
			UIReferences.instance.compassUI.SetActive(false);
		}

		//Fix for soundtrack bug: Make sure we leave the level type state of a level if we just died in it.
		SoundtrackManager.FindInstance()?.ClearLevelTypeState();

		if (GraveYardShader.instance != null)
		{
			GraveYardShader.instance.isActive = false;
		}
		UIReferences.instance.saveIndicatorController.saveIndicatorState = SaveIndicatorController.State.Remove;

		ControlsTutorialTextController controlsTutorialText = UIReferences.instance.controlsTutorialText;
		if (controlsTutorialText)
		{
			controlsTutorialText.WipeAllText();
		}

		//clear summit upgrades
		LR_SummitUpgradeCompletedManager upgradeManager = LR_SummitUpgradeCompletedManager.instance;
		if (upgradeManager != null)
		{
			upgradeManager.ClearValues();
		}
	}

	/// <summary>
	/// Creates the player and places them in the world before announcing they're spawned
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="fDir"></param>
	public void CreatePlayer(Vector3 pos, Vector3 fDir)
	{
		// Instantiate
		GameObject spawn = null;

		// GameObject.FindWithTag returns a scene object, which Instantiate then clones as it would
		// a prefab.
		if (playerPrefab == null)
		{
			//Do a last ditch search for player
			playerPrefab = GameObject.FindWithTag("Player");
		}

		//This wont pass if were alive. 
		respawnData.jumpState = PCI_VCam.JUMP_STATE.none;
		// gamePhase is PostLevelLoad only during this setup and becomes Game further down;
		// playerPrefabNull checks it.
		gamePhase = GamePhase.PostLevelLoad;
		CheckpointController.instance.checkpointLock = false;
		// Spawned with no rotation; the facing comes from the camera's DynamicRotation, set to
		// fDir below. As a child of the persistent GameManager, the player survives scene loads.
		// The player field still points to the previous player at that stage, which is disabled,
		// not destroyed, before the field is reassigned at the end.
		spawn = Instantiate(playerPrefab, pos, Quaternion.identity);

		//set self as parent
		spawn.transform.SetParent(transform);
		//Stop player doubling 
		if (player) player.gameObject.SetActive(false);

		// Reset camera and sparkle filter
		CameraController.instance._followPitchYaw = Vector2.zero;
		CameraController.instance.DynamicRotation = fDir;
		CrabStateMachine.respawning = true;

		//Start the respawn movement
		RoomTransitionMovement roomTransition = FindObjectOfType<RoomTransitionMovement>();
		if (roomTransition)
		{
			roomTransition.InitRespawnMovement();
		}

		//Set data values of our player's starting position
		gamePhase = GamePhase.Game;

		//Clear "purchase" exploit if GameManager.respawn
		BuyIntoMSS.purchasedShell = false;

		//Audio culling and cleanup of old data
		ClueCompass compass = FindObjectOfType<ClueCompass>();
		if (compass)
		{
			compass.FindCullingAreaReplacement();
			compass.RequestCompassClearing();
		}

		Camera.main.GetComponent<AmplifyColorBase>().enabled = true;
		Camera.main.GetComponent<AmplifyColorBase>().NormalBlend(0, 1);

		Player.instance.animator.SetTrigger("StillCrab");
		Player.instance.ComponentsController.stepSoundPlayer.enabled = true;

		StudioEventEmitter.ClearGlobalValueStates(); //clear value states so global values don't carry over.

		SoundtrackManager.i?.SnapToEndState();

		InventorySystemUI.currentRoot = null;

		// player and the passenger stats are updated before OnPlayerCreated fires, so its handlers
		// see the new player.
		player = spawn.GetComponent<Player>();
		passengerManager.UpdateStats();
		_events.OnPlayerCreated?.Invoke();
	}

	/// <summary>
	/// Moves the player's dash object onto its shell pivot, then points the camera at that pivot
	/// with no camera target set.
	/// </summary>
	public void EnsureSnapLook()
	{
		// Configure Post Spawn co ordinates
		//Cast the player dash, so we can get the shell pivot correctly. 
		var playerDash = Player.instance.ComponentsController.componentsContainer.GetComponentInChildren<playerDash>();
		playerDash.transform.position = playerDash.shellPivot.position;
		CameraController.instance.cameraTarget = null;

		CameraController.instance.solveOffscreenTarget = false;
		//Look at target
		CameraController.instance.centerCastPosition = playerDash.shellPivot.transform.position;
		CameraController.instance.LookAtTarget(playerDash.shellPivot.transform.position, 0, false, true);
	}

	//pulled out of this area so we can reuse this
	public SpawnData SpawnAtShell()
	{
		// "None" returns at once with no shell and no pop-up jump state. Otherwise the first
		// shell, inactive ones included, with the saved name gives the position and facing. The
		// pop-up jump state is set even when no shell matched; mss then stays null, and
		// Respawn_Proper falls back when the level set no point.
		SpawnData respawnData = new SpawnData();

		// find activeCrabfile.savedMSSName, get the position of the panel that it's attached to, and 
		// then respawn at the next closest one pointed to by a MoonSnailPanelMvtController
		MoonSnailShell[] allShells = FindObjectsOfType<MoonSnailShell>(true);

		if (activeCrabfile.currShellName == "None")
		{
			return new SpawnData() { mss = null };
		}
		else
		{
			foreach (MoonSnailShell shell in allShells)
			{
				if (shell.nameID == activeCrabfile.currShellName)
				{
					respawnData = new SpawnData(shell.transform.position, shell, shell.transform.forward);
					break;
				}

				if (activeCrabfile.currShellName != "None")
				{
					NewUtilityShell.LoadAtCurrentLocation();
				}
			}
		}

		//set jump state if we are suiciding at shell for respawn data from Respawn_Proper()
		respawnData.jumpState = PCI_VCam.JUMP_STATE.pop_up;
		return respawnData;
	}

	/// <summary>
	/// For each shell it scans every panel and takes the first panel whose index does not exceed
	/// the shell's mssNumber and that is closer than the best so far, which starts at 9001. An
	/// inactive shell ends its own scan without being taken. Example: for a shell with mssNumber 3
	/// and panels of index 5 at 10 units and index 1 at 40, the first panel is skipped and the
	/// second taken, so the best becomes 40.
	/// </summary>
	public SpawnData SpawnAtWorldIndex()
	{
		Debug.LogError("No Shell found");

		// Start with a clean slate
		SpawnData res = new SpawnData();

		MoonSnailShell[] allShells = FindObjectsOfType<MoonSnailShell>(true);
		float shortestDist = 9001;
		MoonSnailPanelMvtController lowestI = null;

		foreach (MoonSnailShell mssp in allShells)
		{
			MoonSnailPanelMvtController[] allPanels = FindObjectsOfType<MoonSnailPanelMvtController>(true);

			foreach (MoonSnailPanelMvtController controller in allPanels)
			{

				float potentialShortestDist = Vector3.Distance(mssp.transform.position, controller.transform.position);

				if (controller.index <= mssp.mssNumber && potentialShortestDist < shortestDist)
				{
					if (mssp.gameObject.activeInHierarchy == false)
						break;

					shortestDist = potentialShortestDist;
					res.spawnForward = controller.transform.parent.forward;
					res.spawnPoint = mssp.transform.position;
					res.mss = mssp;
					lowestI = controller;
					break;
				}



			}

		}

		// A found shell whose panel index is 1 or more takes that index as its mssNumber, collects
		// the place and applies the deep-channel affector. An ArgumentOutOfRangeException here is
		// logged, and the spawn is still returned.
		if (res.mss != null && lowestI.index >= 1)
		{
			// by default the player respawns at the panel that preceeds the panel that disabled them
			try
			{
				res.mss.mssNumber = lowestI.index;
				PROGLocationManager.CollectPlace(120);
				AffectorHolder.ActionEffect(AffectorValueType.DeepChannel, Player.instance.ComponentsController);
			}
			catch (ArgumentOutOfRangeException e)
			{
				Debug.Log(e.Message);

			}
		}

		// Without a shell: the world point the save holds, else the level's own spawn point
		if (res.mss == null)
		{
			PlayerLocationData location = activeCrabfile.locationData;
			PlayerSpawnPoint spawnPoint = FindObjectOfType<PlayerSpawnPoint>();
			if (location.useWorldIndex)
			{
				res.spawnPoint = location.spawnPos;
				res.spawnForward = location.spawnFDir;
			}
			else if (spawnPoint != null)
			{
				res.spawnPoint = spawnPoint.transform.position;
				res.spawnForward = spawnPoint.transform.forward;
			}
		}

		// With no shell, no saved world point and no spawn point, the result keeps zero vectors.
		return res;
	}

	/// <summary>
	/// Needs at least one NPC in transit and an object named SoundtrackManager. Each call adds an
	/// AudioSource to the camera that plays in 2D, routed to the soundtrack's content mixer group.
	/// </summary>
	public void NotifyStrandedPassenger()
	{
		InfoPopup notice = InfoPopup.instance;
		if (notice)
		{
			notice.ActivateWithText("Coordinate calculations are overdue to " + activeCrabfile.npcInTransit[0].name + ". Moon Snail needs to realign.", "ERROR!", true, transmission: false);
			AudioClip AbbyIsAsleep = notice.profile.GetAudioClip("AbbyIsAsleep");
			AudioSource abbySays = CameraController.instance.gameObject.AddComponent<AudioSource>();
			GameObject soundtrackManager = GameObject.Find("SoundtrackManager");

			abbySays.clip = AbbyIsAsleep;
			abbySays.volume = 1;
			abbySays.spatialBlend = 0.0f;
			abbySays.outputAudioMixerGroup = soundtrackManager.GetComponent<SoundtrackManager>().content;

			abbySays.Play();
		}
	}

	/// <summary>
	/// A zero-initialized SpawnData has zero vectors and no shell; the constructor also resets
	/// jumpState to none.
	/// </summary>
	public struct SpawnData
	{
		public Vector3 spawnPoint;
		public Vector3 spawnForward;
		public MoonSnailShell mss;
		public PCI_VCam.JUMP_STATE jumpState;

		public SpawnData(Vector3 point, MoonSnailShell shell, Vector3 FDir)
		{
			spawnPoint = point;
			spawnForward = FDir;
			mss = shell;
			jumpState = PCI_VCam.JUMP_STATE.none;
		}
	}

	#region Culling Stuff

	/// <summary>
	/// These collections are parallel: entry i of AllCullableEntities is matched with transform i
	/// of CullableTransformAccess and index i of each native array. All must keep the same order,
	/// and countOfCullables must not exceed any of their lengths.
	/// </summary>
	public static List<ICullable> AllCullableEntities { get; set; } = new List<ICullable>();
	public static List<Transform> AllCullableTransforms { get; set; } = new List<Transform>();
	public static TransformAccessArray? CullableTransformAccess { get; set; }
	public static NativeArray<float>? CullableEntityThresholds { get; set; }
	public static NativeArray<float>? CullableEntityCalculatedDistanceOutput { get; set; }
	public static NativeArray<bool>? CullableEntityPassesCullingDistanceThresholdOutput { get; set; }
	public int countOfCullables { get; set; } = 0;
	/// <summary>
	/// When set, UpdateCullableEntities reallocates the distance and pass arrays at the current
	/// count; the thresholds array is allocated only while it is null.
	/// </summary>
	public static bool ListOfCullablesDirty { get; set; } = false;

	public static bool ProcessedCutsceneCullables { get; set; } = false;

	// The position if it lies in front of the player, else null.
	public static Vector3? InFrontOfPlayer(Vector3 position)
	{
		// The dot product must be strictly positive, so a point directly beside or behind the
		// player returns null. Example: a point 2 units straight ahead gives a dot of 2 and is
		// returned.
		return Vector3.Dot(position - Player.instance.transform.position, Player.instance.transform.forward) > 0f ? position : null;
	}

	/// <summary>
	/// Contract for entities that take part in distance culling.
	/// </summary>
	public interface ICullable
	{
		bool ShouldBeInCullableList { get; }
		void SetCullByDistanceThresholdPassed(bool distanceThresholdPassed);
		Transform GetTransform();
	}

	/// <summary>
	/// Used only for the polling budget below, and reset to 32 on each pass.
	/// </summary>
	[Foldout("Debug Info")]
	public int batchCount = 32;
	/// <summary>
	/// Runs forever, one pass every half second of scaled time, so it halts while Time.timeScale is
	/// 0. Each pass sizes the native arrays and schedules the distance job over the transforms. It
	/// then polls one frame at a time within a budget, forces completion and pushes each active
	/// entity's result back to it.
	/// </summary>
	public IEnumerator UpdateCullableEntities()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);

			ProfilerMarker updateCullableEntities = new ProfilerMarker("UpdateCullableEntities");
			ProfilerMarker updateCullableEntitiesSubmeshingRoutine = new ProfilerMarker("SubmeshingRoutine");

			ProfilerMarker updateCullableEntities_DirtyCheckAndListPassage = new ProfilerMarker("UpdateCullableEntities_DirtyCheckAndListPassage");

			ProfilerMarker updateCullableEntities_CullableEntityThresholds = new ProfilerMarker("CullableEntityThresholds");

			ProfilerMarker updateCullableEntities_UpdateCullableEntitiesJobDefinition = new ProfilerMarker("UpdateCullableEntitiesJobDefinition");

			ProfilerMarker updateCullableEntitiesDirtyCheck = new ProfilerMarker("UpdateCullableEntitiesDirtyCheckAndSort");

			updateCullableEntities.Begin();

			updateCullableEntitiesDirtyCheck.Begin();

			updateCullableEntitiesDirtyCheck.End();

			int visibleMost = 0;
			int visibleCount = GameManager.instance.countOfCullables;

			updateCullableEntities_CullableEntityThresholds.Begin();

			// Frame budget for polling. Example: with 100 cullables and batchCount 32, ceil(3.125)
			// is 4, so the loop below waits up to 98 frames (while the counter is under 97.2)
			// before Complete blocks.
			int totalLeastPossibleJobStateCheckCount = Mathf.CeilToInt((float)GameManager.instance.countOfCullables / batchCount);
			int highestInForeverByStack = 0;

			if (GameManager.CullableEntityThresholds == null)
			{
				GameManager.CullableEntityThresholds = new NativeArray<float>(countOfCullables, Allocator.Persistent);
			}

			if (GameManager.CullableEntityCalculatedDistanceOutput == null || GameManager.ListOfCullablesDirty)
			{
				GameManager.CullableEntityCalculatedDistanceOutput?.Dispose();
				GameManager.CullableEntityCalculatedDistanceOutput = new NativeArray<float>(countOfCullables, Allocator.Persistent);
			}

			if (GameManager.CullableEntityPassesCullingDistanceThresholdOutput == null || GameManager.ListOfCullablesDirty)
			{
				GameManager.CullableEntityPassesCullingDistanceThresholdOutput?.Dispose();
				GameManager.CullableEntityPassesCullingDistanceThresholdOutput = new NativeArray<bool>(countOfCullables, Allocator.Persistent);
			}

			NativeArray<float> calculatedDistanceOutput = GameManager.CullableEntityCalculatedDistanceOutput.Value;
			for (int i = 0; i < countOfCullables; i++)
			{
				highestInForeverByStack += 1;
				calculatedDistanceOutput[i] = 0f;
			}

			updateCullableEntities_UpdateCullableEntitiesJobDefinition.Begin();

			UpdateCullableEntitiesJob updateCullableEntitiesJob = new UpdateCullableEntitiesJob
			{
				KrilPosition = CameraController.instance.transform.position,
				CalculatedDistance = GameManager.CullableEntityCalculatedDistanceOutput.Value,
				CullingDistanceThreshold = GameManager.CullableEntityThresholds.Value,
				PassesCullingDistanceThreshold = GameManager.CullableEntityPassesCullingDistanceThresholdOutput.Value,
			};

			updateCullableEntities_UpdateCullableEntitiesJobDefinition.End();

			// CullableTransformAccess must already be assigned; reading Value of an empty nullable
			// throws.
			JobHandle updateCullablesJobHandle = updateCullableEntitiesJob.Schedule(GameManager.CullableTransformAccess.Value);

			int jobStateCheckCount = 0;

			visibleMost = 0;
			batchCount = 32;

			updateCullableEntities_CullableEntityThresholds.End();

			//We need to calculate how many times we need to perform this job based off of our work breadth and depth.
			while (!updateCullablesJobHandle.IsCompleted && jobStateCheckCount < 24.3 * totalLeastPossibleJobStateCheckCount)
			{
				jobStateCheckCount += 1;
				yield return null;
			}

			// Complete is needed even after IsCompleted, so that the results may be read on the
			// main thread.
			updateCullablesJobHandle.Complete();

			updateCullableEntities_DirtyCheckAndListPassage.Begin();

			updateCullableEntitiesSubmeshingRoutine.Begin();

			// Inactive or destroyed entities get no result and are logged. visibleMost counts the
			// entities still wanting culling, while visibleCount is the total.
			for (int i = 0; i < GameManager.instance.countOfCullables; i++)
			{
				GameManager.ICullable entity = GameManager.AllCullableEntities[i];
				Transform entityTransform = entity.GetTransform();
				if (entityTransform != null && entityTransform.gameObject != null && entityTransform.gameObject.activeSelf == true)
				{
					entity.SetCullByDistanceThresholdPassed(GameManager.CullableEntityPassesCullingDistanceThresholdOutput.Value[i]);
					if (entity.ShouldBeInCullableList)
					{
						visibleMost += 1;
					}
				}
				else
				{
					Debug.LogWarning("Ignore that entity is below because it does not have a proper transform or no longer should be part of cullable process.: ");
					Debug.LogWarning(entity);
				}
			}

			if (CullingManager.Instance != null)
			{
				CullingManager.Instance.SubmitCullingInformation(visibleMost, visibleCount);
			}

			updateCullableEntities_DirtyCheckAndListPassage.End();

			updateCullableEntitiesSubmeshingRoutine.End();

			updateCullableEntities.End();
		}
	}

	/// <summary>
	/// Execute compares the squared distance with the threshold, so thresholds are squared
	/// distances. Example: a threshold of 2500 passes transforms nearer than 50 units to the
	/// camera.
	/// </summary>
	public struct UpdateCullableEntitiesJob : IJobParallelForTransform
	{
		[Unity.Collections.ReadOnly]
		public Vector3 KrilPosition;

		[Unity.Collections.ReadOnly]
		public NativeArray<float> CullingDistanceThreshold;

		public NativeArray<float> CalculatedDistance;
		public NativeArray<bool> PassesCullingDistanceThreshold;


		public void Execute(int index, TransformAccess transform)
		{
			float distance = Vector3.SqrMagnitude(KrilPosition - transform.position);

			CalculatedDistance[index] = distance;

			float cullDistanceThreshold = CullingDistanceThreshold[index];

			PassesCullingDistanceThreshold[index] = distance < cullDistanceThreshold;
		}
	}
	#endregion

	public void OnDrawGizmos()
	{
		// Seeding from MouseLook.curStrandiness keeps each entity's color fixed while that value
		// and the list order are unchanged. Every cullable needs a Renderer child, whose bounds
		// are drawn as a wire box.
		System.Random random = new System.Random((int)(double)MouseLook.curStrandiness);
		foreach (GameManager.ICullable entity in AllCullableEntities)
		{
			var listOfColors = new[] { Color.black, Color.blue, Color.green, Color.white, Color.yellow, Color.red, Color.gray, Color.cyan, Color.magenta };
			Bounds bounds = entity.GetTransform().GetComponentInChildren<Renderer>().bounds;
			Vector3 min = bounds.min;
			Vector3 max = bounds.max;
			Gizmos.color = listOfColors[random.Next(listOfColors.Length)];
			Gizmos.DrawWireCube((min + max) / 2, max - min);
		}

	}

	/// <summary>
	/// Editor helper that doubles TimeUpdater.timescaleScalar for 20 real seconds.
	/// </summary>
	[UnityEngine.ContextMenu("TestMusicChange")]
	public void TestMusicChange()
	{
		StartCoroutine(TestRoutine());
	}

	[UnityEngine.ContextMenu("Test CoroutineHell")]
	public void TestCoroutineHell()
	{
		IEnumerator run = TestRoutine();
	}

	public IEnumerator TestRoutine()
	{

		TimeUpdater.timescaleScalar = 2;
		yield return new WaitForSecondsRealtime(20);
		TimeUpdater.timescaleScalar = 1;
	}

	[UnityEngine.ContextMenu("Test popup")]
	public void TestPopup()
	{
		PopupManager.CreatePopup("GoldPressTypeANotch", transform.position, null, 0.1f, -1, 0, 0, "default");
	}

	/// <summary>
	/// Returns without a Rewired player or without a last active controller; otherwise it stamps
	/// the active file's lastControllerGUID.
	/// </summary>
	public void InitEditorLookups()
	{
		if (ControlsManager.player == null || ControlsManager.player.controllers.GetLastActiveController() == null)
		{
			return;
		}

		//Save which type of controller we used to load this save file for our controller control. 
		activeCrabfile.lastControllerGUID = "0";
	}

	/// <summary>
	/// forceUnpause being false is itself a pause reason, so this leaves the game running only
	/// while forceUnpause is true and none of bubble, blocking window or slow motion holds.
	/// OnPauseToggle fires only when the result changed, with the pair (unpaused, paused).
	/// </summary>
	public void UpdatePaused()
	{
		bool current = IsPaused();
		PauseGame(isBubbled || menuWindowManager.windowBlockingInput || forceUnpause == false || slowMoActive);
		if (current != IsPaused())
		{
			_events.OnPauseToggle.SafeInvoke((!IsPaused(), IsPaused()));
		}
	}

	/// <summary>
	/// A bubble always unpauses, and furniture, drill zoom or a respawn veto a pause. The time
	/// scale is written only on frames where frameCount is a multiple of
	/// TickInputManager.FRAMES_PER_TICK, so on other frames only the flag changes; GetTimeScale
	/// covers that gap by reporting 0 while paused.
	/// </summary>
	public void PauseGame(bool active)
	{
		//Pause bubble
		if (isBubbled || active && (furnitureEffect || Player.drillZoom || respawning))
		{
			active = false;
		}

		if (ControlsManager.player != null)
		{
			ControlsManager.pauseDebounce = active;
		}

		// pause the view
		paused = active;

		if (paused)
		{
			usedByInvSystem = false;

			if (Time.frameCount % TickInputManager.FRAMES_PER_TICK == 0)
			{
				UnityEngine.Time.timeScale = 0;
			}

			if (Player.drillZoom)
			{
				Player.drillZoom = false;
				CameraController.instance.slowZoomInstances.Clear();
			}
			Cursor.visible = true;
		}
		else
		{
			bool doNotApply = OptionsManager.editMode ||
																				OptionsManager.pictureMode;
			if (Time.frameCount % TickInputManager.FRAMES_PER_TICK == 0 && !doNotApply)
			{
				UnityEngine.Time.timeScale = defaultTimeScale;
			}
			Cursor.visible = OptionsManager.editMode;
		}

		// onlyUseGameViewpinputs is forced to true while shouldCheckMouseRaycast is set, then
		// becomes true if the game is paused or if it already was.
		if (GAMEPAD.handheldcursor && Player.instance != null)
		{
			bool onlyUseGameViewpinputs = Player.instance.onlyUseGameViewpinputs;
			Player.instance.onlyUseGameViewpinputs = true;
			Player.instance.shouldCheckMouseRaycast = !OptionsManager.main.viewMapScreen;
			Player.instance.onlyUseGameViewpinputs = paused || onlyUseGameViewpinputs;
		}
		else
		{
			// Replaces the visibility chosen above with the pause state.
			Cursor.visible = paused;
		}

		if (keystroke)
		{
			// With both keystroke and dialogue on, the method returns here, skipping the editor
			// lookups, the music, the visual freeze and the stats update.
			if (dialogueEnabled)
			{
				return;
			}

			Cursor.lockState = CursorLockMode.None;
		}
		else
		{
			// For the defined CursorLockMode values, all of them non-negative, the mode is cached,
			// and UpdateMouseState applies it on the next Update, where an unlinked mouse still
			// gives Confined.
			CursorLockMode mode = (paused) ? CursorLockMode.None : (mouseUnlinked) ? CursorLockMode.Confined : CursorLockMode.Locked;

			if (cachedLockMode >= 0)
			{
				cachedLockMode = (paused) ? CursorLockMode.None : (mouseUnlinked) ? CursorLockMode.Confined : CursorLockMode.Locked;
			}
			else
			{
				Cursor.lockState = mode;
			}
		}

		InitEditorLookups();

		SoundtrackManager.i?.PauseChannels(active);

		VisualUpdater.visualFrozen = active;

		SteamCounterStats.counterstats.inDepthDashData.SwitchedToPaused();
	}

	public void RollCredits()
	{
		StartCoroutine(CreditsRoutine());
	}

	/// <summary>
	/// Locks controls and unpauses, waits a frame, then puts the player at the credits object. It
	/// repeats that every frame until the player is grounded, and then fades the black image.
	/// </summary>
	public IEnumerator CreditsRoutine()
	{
		//Put the player into a locked state
		Player.instance.controlsLocked = true;
		PauseGame(false);

		//Teleport the player to the top of the tower
		yield return new WaitForEndOfFrame();

		Player.instance.transform.position = credits.transform.position;

		while (Player.instance.onGround == false)
		{
			Player.instance.transform.position = credits.transform.position;
			yield return new WaitForEndOfFrame();
		}

		StartCoroutine(OldStuff.FadeInOut(UIReferences.instance.blackImage, 0.75f, 2f, 0));
	}

	public void RollTitleCredits()
	{

	}

	#region Rumble Functions

	/// <summary>
	/// A timed rumble request; UpdateRumble counts timeRemaining down and drops the request at 0 or
	/// below.
	/// </summary>
	public class RumbleInstance
	{
		public float timeRemaining;
		public float intensity;
	}

	public List<RumbleInstance> rumbleList = new List<RumbleInstance>();

	public bool canRumble => !furnitureEffect;

	/// <summary>
	/// Requests stack rather than replace each other; the strongest live one drives the motor.
	/// </summary>
	public void AddRumble(float intensity, float time)
	{
		RumbleInstance rumble = new RumbleInstance();
		rumble.intensity = intensity;
		rumble.timeRemaining = time;
		rumbleList.Add(rumble);
	}

	/// <summary>
	/// Empties the queue and stops vibration at once.
	/// </summary>
	public void ResetRumble()
	{
		rumbleList.Clear();
		SetRumble(0);
	}

	/// <summary>
	/// Iterates a copy, so expired entries can be removed during the loop. Example: at a 0.0167 s
	/// step, a 0.3 request with 0.1 s left and a 0.8 request with 0.02 s left both survive one
	/// step, giving 0.8; on the next step the 0.8 expires and 0.3 remains. An empty list sets the
	/// motor to 0.
	/// </summary>
	public void UpdateRumble()
	{
		float maxIntensity = 0;

		if (rumbleList is null)
		{
			return;
		}

		//Get our max intensity rumble and remove expired rumble timers.
		foreach (RumbleInstance rumble in rumbleList.ToArray())
		{
			rumble.timeRemaining -= Time.deltaTime;

			// Destory
			if (rumble.timeRemaining <= 0)
			{
				rumbleList.Remove(rumble);
				continue;
			}

			if (rumble.intensity > maxIntensity)
			{
				maxIntensity = rumble.intensity;
			}
		}

		SetRumble(maxIntensity);
	}

	/// <summary>
	/// Silently does nothing without a Rewired player, a joystick or vibration support; only the
	/// first joystick's highest-indexed motor is driven.
	/// </summary>
	public void SetRumble(float intensity)
	{
		Rewired.Player player = ControlsManager.player;

		if (player is null)
		{
			return;
		}

		if (player.controllers.joystickCount <= 0)
		{
			return;
		}

		Joystick joy = player.controllers.Joysticks[0];

		if (joy.supportsVibration == false)
		{
			return;
		}

		joy.SetVibration(joy.vibrationMotorCount - 1, intensity);
	}

	#endregion

	public static bool isTitleScreen => instance.activeCrabfile.currLocation == PROGLocationManager.UHHHHHH;

	/// <summary>
	/// Dev keys work only while EnhancedController is absent or enabled.
	/// </summary>
	public static bool DevKeyDown(KeyCode keyCode)
	{
		EnhancedController instance = EnhancedController.instance;
		return Input.GetKeyDown(keyCode) &&
			(instance is null || instance.enabled);
	}

	#region OnGui Stuff

	public GUIContent FPSCounter = new GUIContent();

	/// <summary>
	/// Theoretical max is 1000 divided by the shortest frame time, so 8 gives 125. Both means read
	/// -1 until averages exist, and all values print with three decimals.
	/// </summary>
	public void UpdateFPS()
	{
		Average[] averages = NewDebugInfo.averages;
		float arithmaticMean = -1;
		float harmonicMean = -1;
		if (averages != null)
		{
			arithmaticMean = averages[(int)NewDebugInfo.Averages.ArithmeticMean].mean;
			harmonicMean = averages[(int)NewDebugInfo.Averages.HarmonicMean].mean;
		}

		float fps = NewDebugInfo.normalFramerate;

		string format = $"Theoretical Max:{(1000f / NewDebugInfo.minFrametime):N3}\nArithmetic Mean:{arithmaticMean:N3}\nHarmonic Mean:{harmonicMean:N3}\nNormal:{fps:N3}";
		FPSCounter.text = format;
	}

	/// <summary>
	/// Sets GUI.enabled only. With no debug-mode object it follows the pause screen, and returns
	/// when that is missing too. With one, the pause screen must also be set, and both must be
	/// showing.
	/// </summary>
	public void OnGUI()
	{
		if (NewDebugInfo.debugMode == null)
		{
			if (NewDebugInfo.pauseScreen == null)
			{
				return;
			}

			//Satisfies: NewDebugInfo visibility if not paused and not doing Photomode
			//Satisfies: Visible if paused else invisible, unless of course its specified showCompleteDebug = true
			GUI.enabled = NewDebugInfo.pauseScreen.activeSelf;
		}
		else
		{
			//Satisfies: render if pause screen is being shown and connected to devmode
			GUI.enabled = NewDebugInfo.pauseScreen.activeSelf && NewDebugInfo.debugMode.activeInHierarchy;
		}
	}

	public void DrawTimedGizmo(TimedGizmo.Shape shape, Vector3 position, float radius, Color color, float time)
	{
		TimedGizmo gizmo = new TimedGizmo(shape, position, radius, color, time);
		DrawTimedGizmo(gizmo);
	}

	/// <summary>
	/// Adds the gizmo to timedGizmos.
	/// </summary>
	public void DrawTimedGizmo(TimedGizmo g)
	{
		timedGizmos.Add(g);
	}


	#endregion

	/// <summary>
	/// Runs a method of this component by name through MonoBehaviour.Invoke with no delay, so
	/// command must match a method name here, such as AudioTrigger_InterruptDialogue.
	/// </summary>
	public void InvokeAudioTrigger(string command)
	{
		//Execute our protype command.
		this.Invoke(command, 0);
	}

	//prototype command option to stop audio.
	public void AudioTrigger_InterruptDialogue()
	{
		InfoPopup.instance.HideInfoPopup(true);
	}

	/// <summary>
	/// Maps VISIBLE, SPOTLIGHTS and BLACKOUT to 0, 1 and 2 and casts the number to FillOption; any
	/// other value gives 0. Example: SPOTLIGHTS sets the global fill option to the value 1.
	/// </summary>
	public void UpdateDoD()
	{
		var depths = OptionsManager.DarknessOfTheDepths;
		int val = 0;
		switch (depths)
		{
			case OptionsManager.DarknessOption.VISIBLE:
				val = 0;
				break;
			case OptionsManager.DarknessOption.SPOTLIGHTS:
				val = 1;
				break;
			case OptionsManager.DarknessOption.BLACKOUT:
				val = 2;
				break;
			default:
				break;
		}

		BroomFiller.globalFillOption = (FillOption)val;
	}

	public int dODIndex;
	public bool musicPausedViaPause = false;

	public GameObject credits;

	public Player player;
	/// <summary>
	/// Title until the first CreatePlayer, PostLevelLoad during its setup, and Game afterwards.
	/// </summary>
	public enum GamePhase { Title, PostLevelLoad, Game }
	public GamePhase gamePhase = GamePhase.Title;
	public SpawnData respawnData;
	/// <summary>
	/// Looked up from GUIManager.instance on each access.
	/// </summary>
	public GUIManager menuWindowManager { get { return GUIManager.instance; } }
	public TimeManager timeManager;
	public FusePuzzleUI fusePuzzleUI = new FusePuzzleUI();
	/// <summary>
	/// Shared state flags. furnitureEffect freezes time and blocks pausing, no-clip, godmode and
	/// cursor changes. isBubbled forces half speed and unpauses, and respawning blocks pausing.
	/// </summary>
	public bool furnitureEffect, darkDepthsActive, dialogueEnabled, forceUnpause, fromZipper, isBubbled, keystroke, respawning, updatePreviewGroup, usedByInvSystem, inCutscene;
	/// <summary>
	/// Lock mode that PauseGame stores for UpdateMouseState to apply while the mouse is linked.
	/// </summary>
	public CursorLockMode cachedLockMode = CursorLockMode.None;
	Coroutine godmodeRoutine, cursorRoutine;

	/// <summary>
	/// Reports 0 whenever paused, even on frames where PauseGame has not yet written
	/// Time.timeScale.
	/// </summary>
	public static float GetTimeScale()
	{
		return instance.IsPaused() ? 0 : Time.timeScale;
	}

	/// <summary>
	/// Runs at the end of Awake: it applies the darkness option, seeds lastCrabfile, and adds and
	/// initializes an AudioManager.
	/// </summary>
	public void StartInit()
	{
		UpdateDoD();
		InitSaveFile();
		gameObject.AddComponent<AudioManager>();
		AudioManager.Init();
	}

	/// <summary>
	/// F1 toggles godmode, F2 no-clip and F3 the cursor; they are checked only while unpaused and
	/// while dev keys are enabled.
	/// </summary>
	public void DebugModeChecks()
	{
		if (DevKeyDown(KeyCode.F1)) ToggleGodmode();
		if (DevKeyDown(KeyCode.F2)) ToggleNoClipMode();
		if (DevKeyDown(KeyCode.F3)) ToggleCursor();
	}

	/// <summary>
	/// The flag flips before ToggleDebugMode reads it.
	/// </summary>
	public void ToggleConsoleMode()
	{
		devConsoleVisible = !devConsoleVisible;
		ToggleDebugMode();
	}

	/// <summary>
	/// Both delayed setters wait in real time, so they fire even while the game is paused.
	/// </summary>
	public IEnumerator SetGodmodeAfterASecond()
	{
		yield return new WaitForSecondsRealtime(1);
		SetGodmode();
	}

	public IEnumerator SetCursorAfterASecond()
	{
		yield return new WaitForSecondsRealtime(1);
		UpdateMouseState();
		cursorRoutine = null;
	}

	/// <summary>
	/// Entering a cutscene ends slow motion and clears all queued rumble.
	/// </summary>
	public void OnCutsceneRequested(CutsceneContent content)
	{
		inCutscene = true;
		if (slowMoActive) EndSlowMo();
		ResetRumble();
	}

	// The egg hatching, played when a healthy egg is picked up
	public CutsceneContent eggHatchCutscene;

	public void OpenEggHatchCutscene()
	{
		eggHatchCutscene.StartPlayRoutine();
	}

	/// <summary>
	/// Shared by the end and skip events; the content is not read.
	/// </summary>
	public void OnExitCutscene()
	{
		OnExitCutscene(null);
	}

	public void OnExitCutscene(CutsceneContent content)
	{
		inCutscene = false;
		UpdateTimeScale();
	}

	/// <summary>
	/// False when no OptionsManager exists.
	/// </summary>
	public void VacuumBroomModeCheck()
	{
		BroomStrokes.enabled = OptionsManager.instance != null && OptionsManager.instance.demoModeEnabled;
	}

	/// <summary>
	/// Fades vibration from 1 to 0 over one real second by writing the motor directly, not through
	/// rumbleList. Example: at t = 0.25 the intensity is 0.75.
	/// </summary>
	public IEnumerator deathPulse()
	{
		for (float t = 0; t < 1; t += Time.unscaledDeltaTime)
		{
			SetRumble(1 - t);
			yield return null;
		}
		SetRumble(0);
	}

	public void MoveToLatestCheckpoint()
	{
		StartCoroutine(Respawn_Proper());
	}

	public void NewUnpauseMusic()
	{
		musicPausedViaPause = false;
		SoundtrackManager.i?.PauseChannels(false);
	}

	/// <summary>
	/// Sets the FMOD Studio global parameter named Interior; the death and respawn paths set it to
	/// 3.
	/// </summary>
	public void SetInteriorParameter(int value)
	{
		RuntimeManager.StudioSystem.setParameterByName("Interior", value);
	}
}
