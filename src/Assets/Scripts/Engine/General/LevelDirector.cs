/*
 * Drives additive scene loading and unloading for gameplay levels through Unity's SceneManager,
 * exposing a static singleton that is set in Awake and read by the static helpers.
 * LoadGameFromLocation unloads the transient scenes, loads the overlay, player main and gym
 * section scenes, snapshots the loaded scenes and places the runner on the first LevelManager.
 * LoadMains records the current spawn point as a MoonSnailShell, builds the section scene list
 * from the gym, swaps scenes and then sets the active scene, falling back to LoadGameFromLocation
 * if that scene is missing. LevelManagers register through AddLevelManager, and index 0 is treated
 * as the primary one for spawn and dialogue data, so most paths need at least one registered.
 * Enter and exit game-scene events record the camera parent's position as playerStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using NaughtyAttributes;
using Cinemachine;

public class LevelDirector : MonoBehaviour
{
	[Foldout("Debug Info")] [ReadOnly] public WorldData worldData;

	[Foldout("Debug Info")]
	[ReadOnly]
	[FormerlySerializedAs("currentLevel")]
	public LevelData currentLevelData;
	
	/// <summary>
	/// When true, LoadGameFromLocation skips its whole unload/load block, and LoadMains loads every
	/// section from GetSections instead of the main section plus extras.
	/// </summary>
	[Foldout("Debug Info")] public bool LoadWholeLevel;
	[Foldout("Debug Info")] public bool CameraLoadWholeLevel;
	[Foldout("Debug Info")] [ReadOnly] public List<LevelManager> levelManagers;
	/// <summary>
	/// Overwritten by every Awake, so the most recently awakened director wins.
	/// </summary>
	[Foldout("Debug Info")] public static LevelDirector _instance;
	/// <summary>
	/// Index 0 is treated as the game scene by ActiveGameScene and MoveObjectToGameScene. It is
	/// refilled in SceneManager order after each load.
	/// </summary>
	[Foldout("Debug Info")] [HideInInspector] public List<Scene> loadedScenes;

	/// <summary>
	/// Static, so WaitForUnloads stops and replaces a single coroutine shared by all directors.
	/// </summary>
	[Foldout("Debug Info")] public static Coroutine loadingCoroutine;
	[Foldout("Debug Info")] public int runningCor;

	[Foldout("Debug Info")] public List<string> scenesToLoad;

	/// <summary>
	/// LoadMains unloads a copy of this list before loading the new sections.
	/// </summary>
	[Foldout("Debug Info")] public List<string> scenesToUnload;

	public bool IgnoreGameplayScenes;
	[Scene] public string playerMain;
	public bool isLoading;

	// New Manager data
	
	[Foldout("Debug Info")]
	[ReadOnly]
	public List<MoonSnailShell> loadedMoonSnailShell;
	public Vector3 playerStart;
	public bool isLevelLoading;
	public bool isSafeZone;
	public Transform testDir;

	public Level loadedLevel => worldData.worlds[currentLevelData.worldIndex].worldChoice;

	/// <summary>
	/// The gym group is scaled by 22 and the main section is added to it, e.g. group 1 with
	/// mainSection 5 gives 1*22+5 = 27.
	/// </summary>
	public int loadedActiveSection => loadedLevel.levelData[currentLevelData.levelIndex].gym.group*22 + currentLevelData.mainSection;
	public int[] loadedExtraSections => loadedLevel.levelData[currentLevelData.levelIndex].gym.GetSections();

	/// <summary>
	/// Reads index 0 of loadedScenes, so it fails with an index error until a load has filled the
	/// list.
	/// </summary>
	public static Scene ActiveGameScene()
    {
		return LevelDirector.instance.loadedScenes[0];
    }
	public static LevelDirector instance
	{
        get
		{
			return _instance;
		}
	}
	/// <summary>
	/// Recreates all lists as empty, discarding anything added to them earlier; AddLevelManager
	/// still creates its list if it is null.
	/// </summary>
	public void Awake()
    {
		_instance = this;
		levelManagers = new List<LevelManager>();
		scenesToLoad = new List<string>();
		scenesToUnload = new List<string>();
		loadedScenes = new List<Scene>();
		loadedMoonSnailShell = new List<MoonSnailShell>();
    }

	public void OnEnable()
    {
		// GetInt returns 0 when the key is missing, so the summary is written only when the pref
		// is exactly 1.
		switch (PlayerPrefs.GetInt("CrabSummarySave"))
        {
			case 1:
				PrintOnLoad();
				break;
        }
		
		// These subscriptions are paired with the removals in OnDisable so re-enabling does not
		// register the handlers twice.
		EventManager.e_EnteringGameScene += SetPlayerSafeZone;
		EventManager.e_ExitingGameScene += SetPlayerOrigin;
	}

    public void OnDisable()
    {
	    EventManager.e_EnteringGameScene -= SetPlayerSafeZone;
	    EventManager.e_ExitingGameScene -= SetPlayerOrigin;
    }
    [Button]
    public void Debug_OnLevelComplete() => worldData.worlds[currentLevelData.worldIndex].worldChoice.levelData[currentLevelData.levelIndex].gym.OnLevelComplete();
    [Button]
    public void Debug_OnSceneComplete() => worldData.worlds[currentLevelData.worldIndex].worldChoice.levelData[currentLevelData.levelIndex].gym.SceneCompleted(currentLevelData.mainSection, currentLevelData.extraSections.ToArray());

    public void PrintOnLoad()
	{
		string pathName;
		pathName = CrabDebug.LogFolder + @"/Summary.txt";
		CrabDebug.CrabSummary.LogText(pathName);
	}
	
	public void StartLevelDirector()
    {
        // The existing-instance check only logs; the load still runs using the enumerator from the
        // static instance.
        if (_instance != null)
        {
			CrabDebug.Log("LD already exist, destroy and reload game level");
        }
        StartCoroutine(instance.LoadGameFromLocation(currentLevelData.playerLocation));
    }

	public IEnumerator LoadGameFromLocation(PlayerLocationData location, bool fadeLoad = false, bool startTimer = false)
    {
	    // Disables every scene-load camera on all registered managers before any scene changes.
	    foreach (LevelManager lvm in levelManagers)
		    for (int i = 0; i < lvm.camerasSceneLoad.Length; i++)
			    lvm.camerasSceneLoad[i].SetActive(false);

	    // The level index used below comes from this component's currentLevelData, not from
	    // worldData's copy.
	    worldData.currentLevelData.playerLocation = location;
	    
		var ops  = new List<AsyncOperation>();
        if (!LoadWholeLevel)
        {
			CrabDebug.Log("start scene load");
			ops.Add(SceneManager.UnloadSceneAsync("SafeZone"));
			ops.Add(SceneManager.UnloadSceneAsync(location.currentLevel.levelData[currentLevelData.levelIndex].title));
			ops.Add(SceneManager.LoadSceneAsync("Player_overlay", LoadSceneMode.Additive));
			ops.Add(SceneManager.LoadSceneAsync(location.currentLevel.levelData[currentLevelData.levelIndex].gym.playerMainScene, LoadSceneMode.Additive));
            // Section loads are not added to ops, so the wait below covers only the unloads, the
            // overlay and the player main scene.
            if (!location.currentLevel.levelData[currentLevelData.levelIndex].gym.mergedGym)
            {
				SceneManager.LoadSceneAsync(location.currentLevel.levelData[currentLevelData.levelIndex].gym.sections[location.activeSection].sceneName, LoadSceneMode.Additive);
                for (int i = 0; i < location.extraSections.Length; i++)
                {
					SceneManager.LoadSceneAsync(location.currentLevel.levelData[currentLevelData.levelIndex].gym.sections[location.extraSections[i]].sceneName, LoadSceneMode.Additive);
				}
            }
            else
            {
				// A merged gym uses one shared section scene instead of per-section scenes.
				SceneManager.LoadSceneAsync("Gym_0_Section", LoadSceneMode.Additive);
			}
			ops.Add(SceneManager.UnloadSceneAsync("LoadingScreen"));

			yield return StartCoroutine(WaitForOps(ops));
        }

        CrabDebug.Log("end scene load");
		loadedScenes.Clear();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
			loadedScenes.Add(SceneManager.GetSceneAt(i));
		}

		// Requires at least one registered manager. The dialogue position is indexed by the
		// location's active section.
		LevelManager levelManager = levelManagers[0];
		levelManager.dialogueBoxPosition = location.currentLevel.levelData[currentLevelData.levelIndex].gym.dialoguePositions[location.activeSection];
		GameObject runner = levelManager.GetRunner();
		// With a second manager present, the spawn is set on the first one and a transition
		// manager is instantiated. The runner of the manager at index 1 is parented under that
		// manager, whose GameObject is then destroyed together with its children.
		if (levelManagers.Count > 1)
        {
            if (runner != null)
            {
				runner.transform.SetParent(levelManager.transform);
				runner.transform.position = location.spawnPos;
			}
            else
            {
				// The world index doubles as the spawn slot index here and in spawnpointIndex
				// below.
				levelManager.spawnPointPositions[location.worldIndex] = location.spawnPos;
			}
			levelManager.spawnpointIndex = location.worldIndex;
			CrabDebug.Log("load level data");
			LoadLevelManager(worldData.currentLevelData);
			levelManagers[1].GetRunner().transform.SetParent(levelManagers[1].transform);
			Destroy(levelManagers[1].gameObject);

		}
		else
		{
			if (runner != null)
			{
				levelManager.GetRunner().transform.SetParent(levelManagers[0].transform);
				levelManager.GetRunner().transform.position = location.spawnPos;
			}
			else
			{
				levelManagers[0].spawnPointPositions[location.worldIndex] = location.spawnPos;
			}
			levelManagers[0].spawnpointIndex = location.worldIndex;
		}
	}
    public void SetLevel(Level choice)
    {
		foreach (LevelManager lvm in levelManagers)
		{
			if (lvm.camerasSceneLoad[0] != null) 
				CrabDebug.Log($"Loaded Level Manager {lvm}, {lvm.camerasSceneLoad[0]}, {lvm.camerasSceneLoad.Length}", obj: this);
		}
		StartCoroutine(RemoveLevelMain());
    }
    /// <summary>
    /// Waits one frame, destroys every registered manager, forces a GC and then reloads from the
    /// stored player location.
    /// </summary>
    public IEnumerator RemoveLevelMain()
    {
		yield return null;
		foreach (LevelManager lvm in levelManagers)
		{
			Destroy(lvm.gameObject);
		}
		System.GC.Collect();
		yield return StartCoroutine(LoadGameFromLocation(currentLevelData.playerLocation));
    }

	public void LoadLevelManager(LevelData dest)
    {
		// Instantiates the level's transition prefab at the origin. It selects the last spawn
		// slot, which is -1 if that list is empty, and moves its runner to the stored spawn
		// position.
		LevelManager incoming = Instantiate(loadedLevel.levelTransition, Vector3.zero, Quaternion.identity).GetComponent<LevelManager>();
		incoming.dialogueBoxPosition = worldData.currentLevelData.playerLocation.currentLevel.levelData[currentLevelData.levelIndex].gym.dialoguePositions[worldData.currentLevelData.mainSection];
		incoming.spawnpointIndex = incoming.spawnPointPositions.Count - 1;
		incoming.GetRunner().transform.position = worldData.currentLevelData.playerLocation.spawnPos;
    }
    public void AddLevelManager(LevelManager incoming)
    {
		if (levelManagers == null)
        {
			levelManagers = new List<LevelManager>();
        }
		levelManagers.Add(incoming);
    }
	public void RemoveLevelManager(LevelManager incoming)
	{
		levelManagers.Remove(incoming);
	}
	public void ReloadGameLevels()
	{
		StartCoroutine(UnloadAll());
	}
    /// <summary>
    /// Unloads each valid scene one at a time, waiting for each unload to finish before starting
    /// the next.
    /// </summary>
    public IEnumerator UnloadAll()
    {
        foreach (Scene scene in loadedScenes)
        {
			var scn = scene;
			if (scn.IsValid())
			{
				AsyncOperation op = SceneManager.UnloadSceneAsync(scn);
				// UnloadSceneAsync returns null when a scene cannot be unloaded, so the null check
				// stops the wait from blocking forever.
				yield return new WaitUntil(() => op == null || op.isDone);
			}
		}
		// ReloadList and LoadList each clear and refill the list they copy from, so they must
		// receive copies; passing the list itself would empty it before it is read.
		ReloadList(new List<string>(scenesToUnload));
	}
	public void ReloadList(List<string> choice)
    {
		scenesToUnload.Clear();
		foreach (string c in choice)
        {
			scenesToUnload.Add(c);
        }
		LoadList(new List<string>(scenesToLoad));
	}
	public void LoadList(List<string> chosenList)
    {
		scenesToLoad.Clear();
		foreach (string c in chosenList)
		{
			scenesToLoad.Add(c);
		}
	}
	public void LoadSingle(string chosenScene)
    {
		scenesToLoad.Clear();
		scenesToLoad.Add(chosenScene);
    }

	public void AddToLoad(string chosenScene)
    {
		scenesToLoad.Add(chosenScene);
    }

	public void LoadOnly(List<string> choice)
    {
		LoadList(choice);
		TryLoad();
    }
	public void LoadAdditionally(string choice)
    {
		AddToLoad(choice);
		TryLoad();
    }

	[Button]
	public void GetAllLoadedScenes()
    {
		List<Scene> sceneList = new List<Scene>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
			sceneList.Add(SceneManager.GetSceneAt(i));
		}
		loadedScenes = sceneList;
    }
    public void SetPlayerOrigin()
    {
        CrabDebug.Log("Set player origin", obj: this);
        isLoading = false;
        isSafeZone = false;
        playerStart = Camera.main.transform.parent.position;
    }

    public void SetPlayerSafeZone()
    {
        CrabDebug.Log("Set player at safezone", obj: this);
        isLoading = false;
        isSafeZone = true;
        playerStart = Camera.main.transform.parent.position;
    }

    /// <summary>
    /// Moves the first manager's current world point. The yaw comes from the x/z direction: goalRot
    /// (0,0,1) gives atan2(1,0)=90° minus 90 = 0°, and (1,0,0) gives -90°. A zero vector resets the
    /// rotation to identity.
    /// </summary>
    public static void SetPlayerPosition(Vector3 goalPos, Vector3 goalRot = new Vector3())
	{
		Transform pos = instance.levelManagers[0].worldPoints[instance.levelManagers[0].spawnpointIndex].transform;
		pos.transform.position = goalPos;
        if (goalRot != Vector3.zero)
        {
            pos.transform.rotation = Quaternion.Euler(0, Mathf.Atan2(goalRot.z, goalRot.x) * Mathf.Rad2Deg - 90, 0);
        }
		else
		{
			pos.transform.rotation = Quaternion.identity;
		}
	}
    public void SetIsLoading(bool set, string source)
    {
		isLoading = set;
    }

    public void SetPlayerPosition(WorldPoint worldPoint)
    {
	    Transform pos = instance.levelManagers[0].worldPoints[instance.levelManagers[0].spawnpointIndex].transform;
	    pos.transform.position = worldPoint.position;
	    pos.transform.rotation = worldPoint.rotation;
    }

	public void HandleScenes()
    {
		TryLoad();
    }
    /// <summary>
    /// Always loads the currently resolved loadedLevel, not a level passed in.
    /// </summary>
    public void TryLoad()
    {
        StartCoroutine(LoadMains(loadedLevel));
    }

	public void ChangeLevel(Level newLevel)
    {
		worldData.currentLevelData.playerLocation.currentLevel = newLevel;
		StartCoroutine(LoadMains(newLevel));
    }

	/// <summary>
	/// Resets the current level data to the first level of the destination, with mainSection =
	/// group*22 + mainIndex. It updates FMOD's initialization time and the music director before
	/// destroying all managers.
	/// </summary>
	public static IEnumerator SwapLevelRoutine(Level destination, int worldIndex)
	{
		instance.currentLevelData.playerLocation.currentLevel = destination;
		instance.currentLevelData.worldIndex = worldIndex;
		instance.currentLevelData.levelIndex = 0;
        instance.currentLevelData.mainSection = destination.levelData[0].gym.group * 22 + destination.levelData[0].gym.mainIndex;
		instance.currentLevelData.extraSections = destination.levelData[0].gym.GetSectionList();
		instance.currentLevelData.useFreezePoint = false;
        // The Player is fetched before the managers are destroyed. Destroy takes effect at the end
        // of the frame, so pc is still usable when its drag and swim flags are reset below.
        GameObject runner = instance.levelManagers[0].GetRunner();
        Player pc = runner.GetComponent<Player>();
		FMODUnity.RuntimeManager.InitializationTime = Time.time;
		MusicDirector.instance.waterSource = destination.levelMusic.waterSource;
		MusicDirector.instance.worldIndex = worldIndex;
		MusicDirector.instance.levelIndex = 0;
        MusicDirector.SetMusicCues();
        foreach (LevelManager lvm in instance.levelManagers)
		{
			Destroy(lvm.gameObject);
			Debug.Log($"Destroy {lvm.name} inside LD::SwapLevelRoutine", instance);
		}
		System.GC.Collect();
		pc.dragMode = Drag.OnLand;
		pc.isSwimming = false;
		yield return instance.LoadGameFromLocation(instance.currentLevelData.playerLocation);
    }

	/// <summary>
	/// Returns the most recent shell and fails with an index error if none has been recorded.
	/// </summary>
	public static MoonSnailShell GetLastMoonSnailShell()
	{
		return instance.loadedMoonSnailShell[instance.loadedMoonSnailShell.Count - 1];
	}

	public static WorldPoint GetLastWorldPoint()
	{
		LevelManager manager = LevelDirector.instance.levelManagers[0];
		Transform transformTest = manager.worldPoints[manager.spawnpointIndex].transform;
		return new WorldPoint(transformTest.position, transformTest.rotation);
	}

	/// <summary>
	/// Waits on the operations in list order and skips null entries. Because all operations are
	/// already running, the total wait is about as long as the slowest one.
	/// </summary>
	public IEnumerator WaitForOps(List<AsyncOperation> ops)
    {
		foreach (AsyncOperation op in ops)
		{
			while (op != null && !op.isDone)
			{
				yield return null;
			}
		}
	}
	/// <summary>
	/// After the waits, it replaces the shared loadingCoroutine with an unload/load pass that uses
	/// choice as the unload list and the current scenesToLoad.
	/// </summary>
	public IEnumerator WaitForUnloads(List<AsyncOperation> ops, List<string> choice)
	{
		foreach (AsyncOperation op in ops)
		{
			while (op != null && !op.isDone)
			{
				yield return null;
			}
		}
		StopCoroutine(loadingCoroutine);
		loadingCoroutine = StartCoroutine(UnloadAndLoadScenes(choice, scenesToLoad));
	}

	public IEnumerator LoadMains(Level goalLevel)
	{
		// Saves the current spawn point's position and facing, then pushes it onto the
		// MoonSnailShell history before any scenes change.
		LevelManager manager = LevelDirector.instance.levelManagers[0];
		Transform transformTest = manager.worldPoints[manager.spawnpointIndex].transform;

		worldData.currentLevelData.playerLocation.spawnPos = transformTest.position;
		worldData.currentLevelData.playerLocation.spawnFDir = transformTest.forward;

		WorldPoint worldPoint = new WorldPoint(transformTest.position, transformTest.rotation);
		loadedMoonSnailShell.Add(new MoonSnailShell(worldData.currentLevelData.playerLocation, worldPoint));

	    // In world 2 the goal level's gym is used; otherwise the in-game gym singleton is used.
	    var gymMgr = worldData.currentLevelData.worldIndex == 2
		    ? goalLevel.levelData[currentLevelData.levelIndex].gym
		    : InGameGym.instance;
	    // Names the scene to make active once loading finishes: the transition prefab's name for
	    // gym world 2, otherwise the level title.
	    string loadMain = gymMgr.gymWorld.world == 2 ? goalLevel.levelTransition.name : worldData.currentLevelData.playerLocation.currentLevel.levelData[worldData.currentLevelData.levelIndex].title;
		string gymMain;

		List<string> loadSubs = new List<string>();
		if (!LoadWholeLevel)
        {
	        if (!gymMgr.mergedGym)
	        {
		        gymMain = gymMgr.sections[worldData.currentLevelData.mainSection].sceneName;
		        loadSubs.Add(gymMain);
		        foreach (int i in worldData.currentLevelData.extraSections)
		        {
			        loadSubs.Add(gymMgr.sections[i].sceneName);
		        }
	        }
            else
            {
				loadSubs.Add("Gym_0_Section");
			}
		}
        else
        {
			foreach (int i in gymMgr.GetSections())
			{
				loadSubs.Add(gymMgr.sections[i].sceneName);
			}
		}
		// The player main scene is always appended last, whichever section branch ran.
		loadSubs.Add(worldData.currentLevelData.playerLocation.currentLevel.levelData[worldData.currentLevelData.levelIndex].gym.playerMainScene);

        LevelManager levelManager = levelManagers[0];
		levelManager.dialogueBoxPosition = worldData.currentLevelData.playerLocation.currentLevel.levelData[worldData.currentLevelData.levelIndex].gym.dialoguePositions[worldData.currentLevelData.mainSection];
		PlayerCamManager camManager = PlayerCamManager.Instance(levelManager);

		List<AsyncOperation> opsToLoad = new List<AsyncOperation>();
		List<string> unloadList = new List<string>(scenesToUnload);
		foreach (string subj in unloadList)
        {
			CrabDebug.Log($"Unloading this Scene == {subj}");
			opsToLoad.Add(SceneManager.UnloadSceneAsync(subj));
		}
		foreach (string subj in loadSubs)
		{
			CrabDebug.Log($"(Are We) Loading this Scene == {subj}");
			opsToLoad.Add(SceneManager.LoadSceneAsync(subj, LoadSceneMode.Additive));
		}

		// Waits on every unload and load queued above before touching cameras or the active scene.
		yield return instance.WaitForOps(opsToLoad);
		CrabDebug.Log("Finished loading");

		var mScene = SceneManager.GetSceneByName(loadMain);

		for (int i = 0; i < levelManager.camerasSceneLoad.Length; i++)
		{
			levelManager.camerasSceneLoad[i].SetActive(false);
		}
		
		// A completed scene clears the player aid flag and resets the timer.
		if (goalLevel.levelData[currentLevelData.levelIndex].sceneComplete)
		{
			currentLevelData.playerLocation.playerAid = false;
			CrabTimer.crabTime = 0;
		}
		
		if (mScene.IsValid())
			SceneManager.SetActiveScene(mScene);

		// If the named main scene was not loaded, it falls back to a full LoadGameFromLocation
		// with fadeLoad set.
		if(!mScene.IsValid())
			yield return instance.StartCoroutine(instance.LoadGameFromLocation(worldData.currentLevelData.playerLocation, true));
		
		CrabDebug.Log($"Scene Load End");
	}

	public IEnumerator UnloadAndLoadScenes(List<string> unloadList, List<string> loadList, bool isLastLoad = false)
    {
	    // The loading screen is shown once per series of calls. It is removed only by a call with
	    // isLastLoad, so earlier calls leave it visible.
	    if (!isLevelLoading)
	    {
		    LoadingScreen.DisplayScreen();
		    isLevelLoading = true;
	    }

		List<AsyncOperation> opsToLoad = new List<AsyncOperation>();
        foreach (string subj in unloadList)
        {
			Debug.Log($"Unloading this Scene == {subj}", this);
			opsToLoad.Add(SceneManager.UnloadSceneAsync(subj));
		}
		foreach (string subj in loadList)
		{
			Debug.Log($"Loading this Scene == {subj}", this);
			opsToLoad.Add(SceneManager.LoadSceneAsync(subj, LoadSceneMode.Additive));
		}
		yield return instance.WaitForOps(opsToLoad);

		if (isLastLoad)
		{
			CrabDebug.Log($"Scene Load End");
			LoadingScreen.RemoveScreen();
			isLevelLoading = false;
		}
    }

    public void MoveObjectToGameScene(GameObject obj) => SceneManager.MoveGameObjectToScene(obj, instance.loadedScenes[0]);
    [Button]
    public void TestCameraSnap()
    {
		PlayerCamManager.Instance().CameraSnap();
    }

    [Button]
    public void SetOverrideOff()
    {
		// GameObject.Find matches by name and returns null if the object is absent, in which case
		// GetComponent throws.
		CinemachineFreeLook camOverride = GameObject.Find("CamOverrideFreeLook").GetComponent<CinemachineFreeLook>();
		camOverride.enabled = false;
    }
}
