using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using NaughtyAttributes;
using DG.Tweening;    
using System;
using UnityEngine.Serialization;

public class LevelManager : MonoBehaviour
{
    [BoxGroup("Debug Tools")]
    [SerializeField] public bool DontLoadGameScenes;

    [BoxGroup("Debug Tools")]
    [SerializeField] public bool DontLoadArtScenes;

    [BoxGroup("Level Setup")]
    [FormerlySerializedAs("spawnPoints")] 
    public List<WorldPoint> worldPoints;
    
    [BoxGroup("Level Setup")]
    public LoadingZone[] LoadingZones;

    [BoxGroup("Debug Tools")]
    public bool isLoaded;
    public bool isLoading;
    public readonly ShellManager shellManager = new ShellManager();

    public PlayerCorpse activeCorpse;
    // The worth of the items brought in so far this level
    public int quotaResult;

    public void ChangeQuotaResult(int amount)
    {
        quotaResult += amount;
    }

    [SerializeField] public string currentGameScene
    {
        get
        {
            return _currentGameScene;
        }
    }
    [SerializeField] public static string _currentGameScene;

    [ReadOnly] public int activeSection;
    [ReadOnly] public int[] loadedSectionIndexs;

    public IEnumerator ReloadGameScenesRoutine()
    {
        Debug.Log("Unloading and reloading scene: " + currentGameScene);
        int[] thisOne = {activeSection};
        PrepareSectionsForLoad(activeSection, thisOne);
        UnloadList(sectionsToUnload);
        while(unloaded < sectionsToUnload.Count)
        {
            yield return new WaitForEndOfFrame();
        }
        loaded = 0;
        LoadList(sectionsToLoad);
        while(loaded < sectionsToLoad.Count)
        {
            yield return new WaitForEndOfFrame();
        }
        EvaluateLoadedSections();
    }
    int unloaded = 0;
    int loaded = 0;


    [BoxGroup("Level Setup")]
    [SerializeField] public Level level;
    // The level lies outside, under the open sky (the fishcar only shows and grounds itself there)
    public bool outside;

    [HideInInspector]
    public LevelData levelData;

    [BoxGroup("Legacy Code"), SerializeField] public LoadingZone startGate;

    [SerializeField, ReadOnly] public List<LevelData.SectionData> currentSections;
    [SerializeField, ReadOnly] public List<LevelData.SectionData> goalSections;
    [BoxGroup("Level Setup")]
    public List<MoonSnailShell> moonSnailShells;

    public WorldData worldData;

    public static LevelManager instance;
    public static RespawnSpawnPoint activeSpawn;
    public enum LoadType { Default, SaveFile }
    public LoadType loadType;
    public Transform[] customSpawnPoints;
    public GameObject[] camerasSceneLoad = new GameObject[0];
    public Vector3 dialogueBoxPosition;
    public List<Vector3> spawnPointPositions = new List<Vector3>();
    public int spawnpointIndex;

    public static void SetActiveSpawn(RespawnSpawnPoint spawn)
    {
        activeSpawn = spawn;
    }

    public GameObject GetRunner()
    {
        return Player.instance ? Player.instance.gameObject : null;
    }

    public virtual void Awake()
    {
        instance = this;
        GetLevelData();
        worldData = WorldData.globalWorldData;
    }

    public void GetLevelData()
    {
        var levelDataPath = "ScriptableObjects/ScenesData/LevelData/" + level.levelName[1..];

        levelData = Resources.Load<LevelData>(levelDataPath);
    }

    public void EnableLoadZones()
    {
        foreach(var loadZone in LoadingZones)
        {
            loadZone.ResetTriggered();
        }
    }

    public void AssignMssData()
    {
        levelData = LevelDataManager.instance.leveldata.Find(x => x.levelName == level.levelName);
        if(levelData == null)
        {
            throw new Exception("LevelData for " + level + " is missing. Please regenerate or generate a new Level Data asset");
        }
        foreach(var mss in moonSnailShells)
        {
            levelData.moonSnailShells[mss.mssNumber] = mss.transform;
        }
    }

    public void OnEnable()
    {
        if (LevelDirector.instance) LevelDirector.instance.AddLevelManager(this);
    }

    public void OnDestroy()
    {
        if (LevelDirector.instance) LevelDirector.instance.RemoveLevelManager(this);
    }

    [Button]
    public void BakePositionsToLevelData()
    {
        #if UNITY_EDITOR

        GetLevelData();

        levelData.sections ??= new List<LevelData.SectionData>();
        
        for(var i = 0; i < worldPoints.Count; i++) {
            levelData.worldPoints[i].position = worldPoints[i].position;
        }

        foreach(var loadingZone in LoadingZones)
        {
            levelData.worldPoints[loadingZone.id].OverrideDefaultLoadingZone(loadingZone);
        }
        foreach(var soundRegion in FindObjectsOfType<SoundRegionComplex>())
        {
            levelData.worldPoints[soundRegion._spawnId].InsertAmbience(soundRegion.soundRegionData);
        }
        foreach(var mss in moonSnailShells)
        {
            levelData.moonSnailShells[mss.mssNumber] = mss.transform;
        }
        foreach (var section in levelData.sections) {
            var sectionData = EditorExtensions.GetAllScenesInFolder("unity_builtin_extra", "Scenes", section.courseScene.name);
            section.artScene = sectionData[0];
            UnityEditor.EditorUtility.SetDirty(section.artScene);
        }
        UnityEditor.EditorUtility.SetDirty(levelData);

        #endif
    }

    public void Start()
    {
        if(level is Beach || level is Endless)
        {
            if(DebugMenu.instance!=null) DebugMenu.instance.LoadSceneCommands();
            ReloadGameScenes();
        }
        else
        {
            if(DebugMenu.instance!=null) DebugMenu.instance.UnloadSceneCommands();
            UnloadGameScenes();
            isLoaded = false;
        }
    }

    public void ReloadGameScenes()
    {
        isLoaded = true;
        StartCoroutine(ReloadGameScenesRoutine());
    }

    public void UnloadGameScenes()
    {
        UnloadList(currentSections);
        currentSections.Clear();
        goalSections.Clear();
    }

    public void LoadGameScenes()
    {
        LoadList(GetSections(levelData.worldPoints[activeSection].loadSections));
        EvaluateLoadedSections();
        isLoaded = true;
    }

    public void SetSectionActive(int section, int[] otherSections)
    {
        StopCoroutine("SetSectionActiveRoutine");
        StartCoroutine(SetSectionActiveRoutine(section, otherSections));
    }
    
    public IEnumerator SetSectionActiveRoutine(int section, int[] otherSections)
    {
        isLoading = true;
        activeSection = section;
        PrepareSectionsForLoad(section, otherSections);
        UnloadList(sectionsToUnload);
        while(unloaded < sectionsToUnload.Count)
        {
            yield return new WaitForEndOfFrame();
        }
        loaded = 0;
        LoadList(sectionsToLoad);
        while(loaded < sectionsToLoad.Count)
        {
            yield return new WaitForEndOfFrame();
        }
        EvaluateLoadedSections();
        isLoading = false;
    }

    public List<LevelData.SectionData> sectionsToLoad;
    public List<LevelData.SectionData> sectionsToUnload;

    public void PrepareSectionsForLoad(int section, int[] otherSections)
    {
        //Get Sections we will need
        var goalSections = CreateGoalSection(section, otherSections);
        //Unload unneeded sections
        sectionsToUnload = new();
        foreach(var currentSection in currentSections)
        {
            if(goalSections.Contains(currentSection) == false)
            {
                //unload this scene
                sectionsToUnload.Add(currentSection);
            }
        }
        //Load needed sections
        sectionsToLoad = new();
        foreach(var goalSection in goalSections)
        {
            if(goalSection.courseScene == null) Debug.Log(gameObject.name);
            if(currentSections.Contains(goalSection) == false)
            {
                //load this scene
                sectionsToLoad.Add(goalSection);
            }
        }

        this.goalSections = goalSections;
    }

    public string GetLevelName()
    {
        return gameObject.scene.name;
    }

    public void GetCurrentGameScene()
    {
        _currentGameScene = gameObject.scene.name;
    }

    [Button]
    public void PrepareAll()
    {
        for(int i = 0; i < worldPoints.Count; i ++)
        {
            PrepareSectionsForLoad(i, levelData.worldPoints[i].loadSections);
        }
    }

    [Button]
    public void UnloadAll()
    {
        for(int i = 0; i < levelData.worldPoints.Count; i ++)
        {
            var goalSection = CreateGoalSection(i, levelData.worldPoints[i].loadSections);
            foreach(var section in goalSection)
            {

                if(sectionsToUnload.Contains(section))continue;
                sectionsToUnload.Add(section);
            }
        }
    }

    public List<LevelData.SectionData> CreateGoalSection(int current, int[] otherSections)
    {
        //Collect current and other sections
        WorldPoint active = levelData.worldPoints[current];
        var goal = new List<LevelData.SectionData>(GetSections(active.loadSections));
        goal.AddRange(GetSections(otherSections));
        return goal;
    }
    public List<LevelData.SectionData> GetSections(int[] sections)
    {
        var sd = new List<LevelData.SectionData>();
        foreach(var i in sections)
        {
            sd.Add(worldData.globalSections[i]);
        }
        return sd;
    }

    public void EvaluateLoadedSections()
    {
        currentSections.Clear();
        //get pointer to active section.
        currentSections = new List<LevelData.SectionData>(GetSections(levelData.worldPoints[activeSection].loadSections));
        foreach(var goalSection in goalSections)
        {
            if(currentSections.Contains(goalSection) == false) currentSections.Add(goalSection);
        }
    }

    public void UnloadList(List<LevelData.SectionData> unloads)
    {
        foreach(var unload in unloads)
        {
            unloaded ++;
            SceneLoader.instance.Unload(unload);
        }
    }

    public void LoadList(List<LevelData.SectionData> loads)
    {
        foreach(var load in loads)
        {
            loaded ++;
            SceneLoader.instance.Load(load);
        }
    }

    public void SetStartGate(LoadingZone gate)
    {
        startGate = gate;
        activeSection = gate.sectionIndex;
        var spawnPoint = worldData.globalWorldPoints[gate.sectionIndex];
        var dataIndex = -1;
        for(var i = 0; i < spawnPoint.worldDataIndex.Count; ++i) 
        {
            if(spawnPoint.worldDataIndex[i] == currentGameScene)
            {
                dataIndex = i;
                break;
            }
        }
        var data = spawnPoint.worldData[dataIndex];
        // IMPORTANT: The player only ever spawns this close to a door IF
        // we are coming from a different level. otherwise, you simply
        // spawn where you left off / as if you teleported
        if(!startGate.sameLevel && !startGate.backDoor) 
        {
            Player.instance.transform.position = data.position - 10f * data.rotation.Forward();
            
            CameraController.instance.transform.position = data.position  - 5f * data.rotation.Forward();
        }
        foreach(var section in spawnPoint.loadSections)
        {
            if(gate != null && startGate != null && (worldData.globalSections[section].scene.name == startGate.lastLevelName || (gate.backDoor && worldData.globalSections[section].scene.name == gate.level.ToString()))) 
            {
                Debug.Log("set to wrong scene, oops");
                continue;
            }
            SceneLoader.instance.Load(worldData.globalSections[section]);
        }
    }
}
