/*
 * Holds mostly static flags and registries, plus a few scene singletons that other code reads
 * without a scene lookup. Affector states are looked up by type in a shared dictionary, and
 * applied affectors pile up in a list. Time-scale requests stack in TimeManager, and the newest
 * one takes effect. SingletonHelper gives each subclass an instance set in Awake, so the last one
 * to wake replaces earlier ones. System info combines environment checks with a captured screen
 * size to classify the OS and the device.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

// Small world, player-side and debug helpers that GameManager's respawn, pause and debug paths drive.
public enum AffectorValueType { ZipperDriveDeath, RespawnZone, DeepChannel }
public enum FillOption { Visible, Spotlights, Blackout }

public class AffectorValueState { public float X, Y; }

public class AffectorValueAction
{
	public AffectorValueType type;
	public int index;

	/// <summary>
	/// Fills both fields. GetAction reads only the type and returns the whole list stored for it.
	/// </summary>
	public static AffectorValueAction NewAction(AffectorValueType type, int index)
	{
		return new AffectorValueAction { type = type, index = index };
	}
}

public static class AffectorHolder
{
	/// <summary>
	/// GetAction returns this stored list itself, so a caller's edits change the shared state.
	/// </summary>
	public static readonly Dictionary<AffectorValueType, List<AffectorValueState>> states = new Dictionary<AffectorValueType, List<AffectorValueState>>();
	/// <summary>
	/// ActionEffect appends on each call, duplicates included.
	/// </summary>
	public static readonly List<(AffectorValueType type, Component target)> applied = new List<(AffectorValueType, Component)>();

	public static List<AffectorValueState> GetAction(AffectorValueAction action)
	{
		// Returns null, not an empty list, for a type with no entry, so callers must check the
		// result.
		return states.TryGetValue(action.type, out var list) ? list : null;
	}

	public static void ActionEffect(AffectorValueType type, Component target)
	{
		applied.Add((type, target));
	}
}

public static class BoulderController
{
	public static bool isStretching, boulderStateSet;
	public static Vector3 BoulderScaling = Vector3.one, Scalevector = Vector3.one;
}

public static class BroomFiller { public static FillOption globalFillOption; }

public static class BroomStrokes
{
	public static bool enabled;
	public static int strokes;
	/// <summary>
	/// Adds one per call while enabled, so it advances at whatever rate the caller calls it.
	/// </summary>
	public static void Update() { if (enabled) strokes++; }
}

public static class BuyIntoMSS { public static bool purchasedShell; }
public static class CrabStateMachine { public static bool respawning; }
public static class ShellTowerGroundCollider { public static bool playerShellTowerDeath; }
public static class VenusFlyTrapDeathArea { public static bool killedByVenusFlyTrap; }
public static class PlayMusicAfterDelay { public static bool shouldUpdate; }
public static class VisualUpdater { public static bool visualFrozen; }
public static class TimeUpdater { public static int timescaleScalar = 1; }
public static class TickInputManager { public const int FRAMES_PER_TICK = 1; }
public static class MouseLook { public static float curStrandiness; }
public static class GAMEPAD { public static bool handheldcursor; }
public static class PCI_VCam { public enum JUMP_STATE { none, pop_up } }

public static class CheckpointManager
{
	/// <summary>
	/// Starts empty, and SetCheckpoint does not change it.
	/// </summary>
	public static string cpMarkerID = "";

	// The player respawns next at the checkpoint of that name, where the level has one
	public static void SetCheckpoint(string checkpoint)
	{
		// GameObject.Find sees only active objects by name, so a missing or inactive checkpoint
		// leaves the next respawn as it was.
		GameObject point = GameObject.Find(checkpoint);
		if (point != null)
		{
			// The marker's position and forward become the respawn spot and facing.
			Level.DefaultNextRespawnData = new Player.RespawnData(point.transform.position, point.transform.forward);
		}
	}
}

public static class NewUtilityShell
{
	public static void LoadAtCurrentLocation()
	{
		PROGLocationManager.CollectCurrentPlace();
	}
}

public static class UnderwaterLighting
{
	public static readonly List<Light> lights = new List<Light>();

	public static void ClearStaticFieldsOnLoad()
	{
		// Static lists outlive scene loads, so emptying it here drops lights held from the
		// previous scene.
		lights.Clear();
	}
}

public static class OutlineHolder
{
	public static readonly List<GameObject> outlines = new List<GameObject>();

	public static void DestroyAll()
	{
		// Destroy takes effect at the end of the frame, so the objects linger until then while the
		// list is emptied at once.
		foreach (GameObject outline in outlines) UnityEngine.Object.Destroy(outline);
		outlines.Clear();
	}
}

public static class ItemCollectable
{
	public static readonly List<GameObject> pendingCollectables = new List<GameObject>();

	public static void Update_CheckCollectables()
	{
		// Drops destroyed entries, because a destroyed GameObject compares equal to null.
		pendingCollectables.RemoveAll(c => c == null);
	}
}

public static class InventorySystemUtils
{
	public static float time;

	public static void Update()
	{
		// Unscaled time keeps this clock running even while Time.timeScale is 0.
		time += Time.unscaledDeltaTime;
	}
}

public class InventorySystemUI
{
	public static InventorySystemUI instance = new InventorySystemUI();
	public static Transform currentRoot;
	public float animationTime;

	public void UpdateAnimations()
	{
		// Uses unscaled time too, so the animations advance while the game's time scale is 0.
		animationTime += Time.unscaledDeltaTime;
	}
}

public class FusePuzzleUI
{
	public readonly List<GameObject> previewGroup = new List<GameObject>();

	public void FunkyHumanCleanupUpdate()
	{
		// Prunes destroyed previews. Run it before FusePuzzleUpdateFix, which calls SetActive on
		// each entry and would fail on a destroyed one.
		previewGroup.RemoveAll(p => p == null);
	}

	public void FusePuzzleUpdateFix()
	{
		foreach (GameObject p in previewGroup) p.SetActive(true);
	}
}

public static class SteamCounterStats
{
	public class DashData
	{
		public int pauses;

		/// <summary>
		/// Each call adds one pause, and nothing in this class resets the count.
		/// </summary>
		public void SwitchedToPaused()
		{
			pauses++;
		}
	}
	public class CounterStats { public DashData inDepthDashData = new DashData(); }
	public static CounterStats counterstats = new CounterStats();
}

public class Average { public float mean; }

public static class NewDebugInfo
{
	public enum Averages { ArithmeticMean, HarmonicMean }
	public static Average[] averages;
	public static GameObject debugMode, pauseScreen;
	public static float minFrametime = 16.6667f, normalFramerate;
}

public class TimeManager : MonoBehaviour
{
	public bool LockTimeScale;
	static TimeManager _instance;

	public static TimeManager Instance
	{
		get
		{
			// On first access with no instance, creates a host GameObject. AddComponent runs Awake
			// at once, which also sets _instance.
			return _instance != null ? _instance : _instance = new GameObject("TimeManager").AddComponent<TimeManager>();
		}
	}

	// Time scales asked for by their owners; the latest one holds, blended into over its blend time
	readonly List<(int ID, float scale, float blendTime)> overrides = new List<(int, float, float)>();

	public void Awake()
	{
		_instance = this;
	}

	public void SetTimeScaleOverride(float scale, float blendTime = 0f, int ID = 0)
	{
		// Keeps one entry per ID: a repeated request replaces the old one and moves to the end,
		// which makes it the one in force.
		overrides.RemoveAll(o => o.ID == ID);
		overrides.Add((ID, scale, blendTime));
	}

	public void ClearTimeScaleOverride(int ID)
	{
		// Restores the default scale only when this removal empties the list. Otherwise Update
		// moves on to the newest remaining override, starting from the current scale.
		if (overrides.RemoveAll(o => o.ID == ID) > 0 && overrides.Count == 0)
			Time.timeScale = GameManager.instance.defaultTimeScale;
	}

	public void Update()
	{
		// While locked, paused, or with no override, Time.timeScale is left alone.
		if (LockTimeScale || overrides.Count == 0 || GameManager.instance.IsPaused())
			return;
		var o = overrides[overrides.Count - 1];
		// MoveTowards steps by unscaledDeltaTime / blendTime per frame, so the scale moves 1.0 per
		// blendTime seconds. For example, going from 1 to 0.25 with blendTime 0.5 takes 0.375 s. A
		// blendTime of 0 jumps straight to the target.
		Time.timeScale = o.blendTime > 0f ? Mathf.MoveTowards(Time.timeScale, o.scale, Time.unscaledDeltaTime / o.blendTime) : o.scale;
	}
}

public class CullingManager : MonoBehaviour
{
	public static CullingManager Instance;
	public int visible, total;

	public void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Overwrites rather than adds up, so the last submission stands.
	/// </summary>
	public void SubmitCullingInformation(int visibleCount, int totalCount)
	{
		visible = visibleCount;
		total = totalCount;
	}
}

/// <summary>
/// T is the subclass itself, which makes the cast in Awake valid for each subclass.
/// </summary>
public class SingletonHelper<T> : MonoBehaviour where T : SingletonHelper<T>
{
	public static T instance;

	public virtual void Awake()
	{
		// The last Awake wins. A subclass that overrides Awake must call base.Awake, or instance
		// stays unset.
		instance = (T)this;
	}
}

public class EnhancedController : SingletonHelper<EnhancedController> { }
public class YouDoneNowHome : SingletonHelper<YouDoneNowHome> { }
public class NoClip : SingletonHelper<NoClip>
{
	public Camera cam;
	/// <summary>
	/// Turns the camera back on only if it was disabled, and does nothing when none is assigned.
	/// </summary>
	public void CheckRestartCamera() { if (cam != null && !cam.enabled) cam.enabled = true; }
}
public class GraveYardShader : SingletonHelper<GraveYardShader> { public bool isActive; }
public class UpstreamPuzzleManager : SingletonHelper<UpstreamPuzzleManager> { public string respawnCheckpoint; }
public class LR_SummitUpgradeCompletedManager : SingletonHelper<LR_SummitUpgradeCompletedManager>
{
	public List<string> completedUpgrades = new List<string>();

	public void ClearValues()
	{
		completedUpgrades.Clear();
	}
}
public class OgDataHolder : SingletonHelper<OgDataHolder>
{
	public bool run;
	public MonoBehaviour owner;
	public float startTime;

	/// <summary>
	/// Records the starter and the unscaled start time, and leaves run as it was.
	/// </summary>
	public void ResetAndStart(MonoBehaviour starter)
	{
		owner = starter;
		startTime = Time.unscaledTime;
	}
}
public class LocationToggle : MonoBehaviour
{
	public static LocationToggle myLocationToggle;

	public void Awake()
	{
		myLocationToggle = this;
	}
}

public class ProgressionManager : SingletonHelper<ProgressionManager>
{
	public bool isMapActive;
	public UnityEvent onUnlock = new UnityEvent(), onProgress = new UnityEvent();

	public void RunUnlockEvent()
	{
		onUnlock.Invoke();
	}

	public void RunProgressEvent()
	{
		onProgress.Invoke();
	}

	public void Destroy()
	{
		// RemoveAllListeners clears listeners added from code. instance is then cleared so later
		// reads find none.
		onUnlock.RemoveAllListeners();
		onProgress.RemoveAllListeners();
		instance = null;
	}
}

public class ZipperRoller : SingletonHelper<ZipperRoller>
{
	public bool respawnZone;
	public string carriedBy;

	public void CatchCrabToCarry(string carrier)
	{
		// carriedBy names the carrier, and ReturnCrab sets it back to null for no carrier.
		carriedBy = carrier;
	}

	public void ReturnCrab()
	{
		carriedBy = null;
	}

	public static float GetRandomFloat(Vector2 range)
	{
		// Float Random.Range includes both ends, with range.x as the low bound and range.y as the
		// high.
		return UnityEngine.Random.Range(range.x, range.y);
	}
}

public class GlobalAnimatorController : SingletonHelper<GlobalAnimatorController>
{
	public Animator hammerAnimator;
	public Animator toolAnimator;
	public bool tutorialRespawn, inHubMap;
	public void PushTool(string tool) { if (toolAnimator != null) toolAnimator.SetTrigger(tool); }

	public void ActivateTutorialRespawn(bool respawnMode)
	{
		tutorialRespawn = respawnMode;
	}

	public void HandleTutorialAbilityLocks()
	{
		tutorialRespawn = false;
	}

	public void HandlePlayerInHubMap()
	{
		// Recomputed on each call: true only when the active save's location equals the hub
		// constant.
		inHubMap = GameManager.instance.activeCrabfile.currLocation == PROGLocationManager.HUB_AREA;
	}

	public void resetTutorialMapStates()
	{
		inHubMap = tutorialRespawn = false;
	}
}

public class BreakableHammer : MonoBehaviour
{
	public static readonly List<BreakableHammer> AllHammers = new List<BreakableHammer>();
	public string hammerName;

	public void Awake()
	{
		// Registers in Awake and unregisters on destroy, so AllHammers holds hammers that have
		// woken and still exist.
		AllHammers.Add(this);
	}

	public void OnDestroy()
	{
		AllHammers.Remove(this);
	}

	public void UnequipHammer()
	{
		gameObject.SetActive(false);
	}
}

public class AnimatedHammer : MonoBehaviour
{
	public BreakableHammer current;

	public void UnequipHammer()
	{
		if (current != null) current.UnequipHammer();
		// Forgets the current hammer even when there was none to hide.
		current = null;
	}

	public BreakableHammer SwapHammerType(string hammerName)
	{
		// includeInactive reaches hidden hammers, and each one is shown only on a name match. If
		// names repeat, all matches show and current ends as the last one. With no match, all are
		// hidden and current keeps its old value.
		foreach (BreakableHammer hammer in GetComponentsInChildren<BreakableHammer>(true))
		{
			hammer.gameObject.SetActive(hammer.hammerName == hammerName);
			if (hammer.hammerName == hammerName) current = hammer;
		}
		return current;
	}
}

public static class PromptSpawn
{
	public static GameObject SpawnHammer(string hammerName)
	{
		GameObject prefab = Resources.Load<GameObject>("Hammers/" + hammerName);
		// Resources.Load gives null for a missing path, and that null is passed back.
		return prefab == null ? null : UnityEngine.Object.Instantiate(prefab);
	}
}

public static class PopupManager
{
	public static GameObject CreatePopup(string popupName, Vector3 position, Transform parent, float scale, int value, int min, int max, string style)
	{
		// Falls back to the prefab named by style when there is none named popupName, and returns
		// null when neither exists.
		GameObject prefab = Resources.Load<GameObject>("Popups/" + popupName) ?? Resources.Load<GameObject>("Popups/" + style);
		if (prefab == null) return null;
		GameObject popup = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity, parent);
		// Multiplies the prefab's own scale, so a scale of 2 doubles whatever size it had.
		popup.transform.localScale *= scale;
		return popup;
	}
}

public class playerDash : MonoBehaviour
{
	public Transform shellPivot;
	public GameObject repairControllerData;
}

public class Lifecycle : MonoBehaviour { }
public class NewCheckpoint : MonoBehaviour { }
public class MoonSnailPanelMvtController : MonoBehaviour { public int index; }
public class BossBase : MonoBehaviour { public bool present = true; }
public class godModeAchievementUnlockZone : MonoBehaviour
{
	public GameObject clickZone;
	/// <summary>
	/// Shows the zone while god mode is on and hides it otherwise.
	/// </summary>
	public void GodModeClickZoneDisplayCheck() { if (clickZone != null) clickZone.SetActive(GameManager.instance.godMode); }
}
public class KrillInteractablesDetector : MonoBehaviour
{
	public bool restricted;

	public void TriggerNoclipperRestriction(bool noClip)
	{
		restricted = noClip;
	}
}
public class PlayerSpire : MonoBehaviour
{
	public Rigidbody launcher;
	/// <summary>
	/// Turning off isKinematic hands the body to the physics simulation.
	/// </summary>
	public void ReleaseLauncher() { if (launcher != null) launcher.isKinematic = false; }
}
public class RoomTransitionMovement : MonoBehaviour
{
	public bool respawnMovement;

	public void InitRespawnMovement()
	{
		respawnMovement = true;
	}
}
public class DestroyAnimationState : MonoBehaviour
{
	public Animator animator;
	public string nextState = "Destroyed";
	/// <summary>
	/// Play jumps to the named state without a transition.
	/// </summary>
	public void SwitchState() { if (animator != null) animator.Play(nextState); }
}
public class ClueCompass : MonoBehaviour
{
	public List<Transform> clues = new List<Transform>();
	public Transform cullingArea;

	public void FindCullingAreaReplacement()
	{
		// Picks the first clue that is still alive, or null when all are gone or the list is
		// empty.
		cullingArea = clues.Find(c => c != null);
	}

	public void RequestCompassClearing()
	{
		clues.Clear();
	}
}
public class RainFilterHolder : MonoBehaviour { public string blacklist; }
public class ControlsTutorialTextController : MonoBehaviour
{
	public TMPro.TMP_Text[] texts = new TMPro.TMP_Text[0];
	public void WipeAllText() { foreach (TMPro.TMP_Text t in texts) t.text = ""; }
}
public class SaveIndicatorController : MonoBehaviour
{
	public enum State { Remove, Saving, Saved }
	public State saveIndicatorState;
}

public class InfoPopup : SingletonHelper<InfoPopup>
{
	public InfoPopupProfile profile;
	public TMPro.TMP_Text title, body;
	public bool transmission;

	public void ActivateWithText(string text, string header, bool show, bool transmission)
	{
		this.transmission = transmission;
		// Each text is set only if assigned. The object is then shown or hidden according to show.
		if (title != null) title.text = header;
		if (body != null) body.text = text;
		gameObject.SetActive(show);
	}

	public void HideInfoPopup(bool instant)
	{
		gameObject.SetActive(false);
	}
}

[CreateAssetMenu]
public class InfoPopupProfile : ScriptableObject
{
	public List<AudioClip> clips = new List<AudioClip>();

	public AudioClip GetAudioClip(string clipName)
	{
		// Returns the first clip with the name, or null when none matches.
		return clips.Find(c => c != null && c.name == clipName);
	}
}

public class SoundtrackManager : MonoBehaviour
{
	public static SoundtrackManager i;
	public AudioMixerGroup content;
	public string levelTypeState;

	public void Awake()
	{
		i = this;
	}

	public static SoundtrackManager FindInstance()
	{
		// Falls back to a scene search when Awake has not run or the instance is gone, and caches
		// what it finds.
		return i != null ? i : (i = FindObjectOfType<SoundtrackManager>());
	}

	// The music channels pause with the game and play on where they stopped
	public void PauseChannels(bool pause)
	{
		AudioManager.SetMusicPaused(pause);
	}

	// A fight's music ends at once, leaving the level's own music
	public void SnapToEndState()
	{
		AudioManager.StopCombatMusic(FMOD.Studio.STOP_MODE.IMMEDIATE);
	}

	public void ClearLevelTypeState()
	{
		levelTypeState = null;
	}
}

public class MSSCollection : ScriptableObject
{
	public List<string> collectedThisSession = new List<string>();

	public int SessionCollectedMSS()
	{
		return collectedThisSession.Count;
	}
}

public enum DeviceModel { Unknown, ValveSteamDeck }
public enum OperatingSystem { Unknown, Windows, MacOS, Linux, LinuxSteamOS, LinuxSteamDeck }

public class GraphicsSettingsCollector
{
	public int width, height;

	public static GraphicsSettingsCollector GetAvailableSettings()
	{
		// Captures the screen size at call time and does not follow later changes.
		return new GraphicsSettingsCollector { width = Screen.width, height = Screen.height };
	}
}

public class SysInfoCollector
{
	public struct OSResult { public OperatingSystem OperatingSystem; }
	public struct DeviceResult { public DeviceModel DeviceModel; }
	public GraphicsSettingsCollector graphics;

	public SysInfoCollector(GraphicsSettingsCollector graphics)
	{
		this.graphics = graphics;
	}

	public OSResult CollectOperatingSystem()
	{
		string os = Environment.OSVersion.VersionString;
		// Checks run in order: the SteamDeck variable equal to "1" wins, then a version string
		// containing "SteamOS", then the runtime OS checks. So with the variable set, the result
		// is LinuxSteamDeck even though IsLinux would also hold.
		return new OSResult { OperatingSystem = Environment.GetEnvironmentVariable("SteamDeck") == "1" ? OperatingSystem.LinuxSteamDeck
			: os.Contains("SteamOS") ? OperatingSystem.LinuxSteamOS
			: OS.IsWindows() ? OperatingSystem.Windows : OS.IsMacOS() ? OperatingSystem.MacOS : OS.IsLinux() ? OperatingSystem.Linux : OperatingSystem.Unknown };
	}

	public DeviceResult CollectDeviceInformation()
	{
		// Only a 1280 by 800 captured size on Linux gives ValveSteamDeck. It uses the size
		// captured when the collector was built, not the current screen.
		return new DeviceResult { DeviceModel = graphics.width == 1280 && graphics.height == 800 && OS.IsLinux() ? DeviceModel.ValveSteamDeck : DeviceModel.Unknown };
	}

	/// <summary>
	/// Thin wrappers over System.OperatingSystem's platform checks, used by both classifiers above.
	/// </summary>
	static class OS
	{
		public static bool IsWindows()
		{
			return System.OperatingSystem.IsWindows();
		}

		public static bool IsMacOS()
		{
			return System.OperatingSystem.IsMacOS();
		}

		public static bool IsLinux()
		{
			return System.OperatingSystem.IsLinux();
		}
	}
}

public class ComponentsController : MonoBehaviour
{
	public enum InputMode { None, Gameplay, Menu }

	public class CrabInHand
	{
		public class Cycler { public UnityEvent rightButtonEvent = new UnityEvent(); }
		public GameObject crabHolder, nearbyCrab;
		public Cycler cycler = new Cycler();
	}

	public InputMode currentMode = InputMode.Gameplay;
	public Behaviour stepSoundPlayer;
	public ParticleSystem smallCloudParticleSystem;
	public Transform componentsContainer;
	public CrabInHand crabInHand;
}
