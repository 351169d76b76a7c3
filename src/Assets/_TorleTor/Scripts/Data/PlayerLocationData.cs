using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using System;
using System.Linq;

[CreateAssetMenu(fileName = "NewPlayerLocation", menuName = "Game Data/PlayerLocation Data")]
public class PlayerLocationData : ScriptableObject
{
    public enum DateFormat
    {
        MonthDayYear,
        DayMonthYear,
        YearMonthDay
    }

    public enum SpawnIn
    {
        MSS,
        WorldPoint,
        AnyPos,
        Zone,
        Max,
        NotLoaded
    }

    [BoxGroup("Player Info")] 
    public float playerHealth;

    [BoxGroup("Player Info")] 
    public float umami;

    [BoxGroup("Player Info")]
    public string shellID;

    [BoxGroup("Player Info")]
    public float shellHealth;

    [BoxGroup("Player Info")]
    public bool kintsugi;

    [BoxGroup("Player Info")]
    public string hammerID;

    [BoxGroup("Player Info")]
    public float hammerHp;

    [BoxGroup("Player Spawn Info")]
    public Level currentLevel;

    [BoxGroup("Player Spawn Info")]
    public Level lastActivatedMSSLevel;

    [BoxGroup("Player Spawn Info")]
    [EnableIf("useWorldIndex")]
    public int worldIndex;

    [BoxGroup("Player Spawn Info")]
    [DisableIf("useWorldIndex")]
    public int mssIndex;

    [BoxGroup("Player Spawn Info")]
    [DisableIf("useWorldIndex")]
    public int lastActivatedMSSIndex;

    public bool shellKintsugi;
    public bool shellHouseWarming;

    [BoxGroup("Player Spawn Info")]
    public SpawnIn lastSpawnIn;
    [BoxGroup("Player Spawn Info")]
    public SpawnIn spawnIn;
    public bool useWorldIndex { get { return spawnIn == SpawnIn.WorldPoint; } }

    [Serializable]
    public class FileAnalytics
    {
        public int lastSlotSavedIn;
        public float totalPlayTime;
        public long totalPlayTimeLong;
        public int[] _timeOfSave;
        public int[] timeOfSave
        {
            get { return _timeOfSave == null ? new int[] { 1970, 1, 1, 0, 0, 0 } : _timeOfSave; }
            set { _timeOfSave = value; }
        }

        public long timeOfSaveLong;
        public int timesSaved;
        public int clipsTotal;

        public AssetListCollection.UmamiTracking UmamiCrystalsTotal;

        public float totalDamageTaken;

        public bool hasFallenOff;

        public int timesHealedSinceLastRest;

        public void ResetHeals() {
            timesHealedSinceLastRest = 0;
        }

        public int minutesSinceLastSave
        {
            get
            {
                DateTime now = DateTime.UtcNow;

                DateTime timestamp = new DateTime(timeOfSave[0], timeOfSave[1], timeOfSave[2], timeOfSave[3], timeOfSave[4], timeOfSave[5], DateTimeKind.Utc);
                TimeSpan timeSinceSave = now - timestamp;

                return timeSinceSave.Minutes;
            }
        }

        public void SetFallOff() 
        {
            if (!hasFallenOff) 
            {
                hasFallenOff = true;

                var trophyIDString = $"TROPHY_ID_HOW_DID_YOU_FALL_OFF";

                Steamworks.SteamUserStats.SetAchievement(trophyIDString);

                InputManager.instance.IncrementStat("stat_the_close_ones", 1);
                FMODUnity.RuntimeManager.PlayOneShot("event:/Achievement", Camera.main.transform.position, InputManager.current.generalVolume);

                GameManager.instance.steamAchievementsList.CallStatAchievement();
            }
        }

        public void SavePlaytime() 
        {
            var timeSinceOpen = PersistantPlaytimer.GetInstance().GetTimeOpen();
            totalPlayTimeLong += timeSinceOpen;
            DateTime now = DateTime.UtcNow;
            timeOfSave = new int[] { now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second };
            timeOfSaveLong = PlayerLocationData.GetCurrentDateTime();
        }
    }

    [BoxGroup("Player Spawn Info")]
    [ReadOnly]
    public string recentAreaNameIndex;

    public static string[] dateFormats = new string[] { "MONTH_DAY_YEAR__", "DAY_MONTH_YEAR__", "YEAR_MONTH_DAY__" };

    [BoxGroup("Player Spawn Info")]
    [DisableIf("useWorldIndex")]
    public int activeSection;

    [BoxGroup("Player Spawn Info")]
    [DisableIf("useWorldIndex")]
    public int[] extraSections;

    [BoxGroup("Player Spawn Info")] public bool useMoonJellyport = false;

    [BoxGroup("Player Spawn Info")] 
    public Vector3 spawnPos;

    [BoxGroup("Player Spawn Info")] 
    public Vector3 spawnFDir;

    [BoxGroup("Corpse Info")]
    public bool hasCorpse;
    [BoxGroup("Corpse Info")]
    [EnableIf("hasCorpse")]
    public PlayerCorpse.CorpseData corpseData;

    [BoxGroup("Player Spawn Info")]
    public bool setSectionActive;
    public bool playerAid;

    public FileAnalytics analytics;

    public PlayerLocationData Replicate()
    {
        var newData = Instantiate(this);

        if (corpseData != null)
        {
            Debug.LogWarning("TO DO : replicated corpse data | may not be necessary");
        }

        return newData;
    }

    public DateFormat dateFormat
    {
        get
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese :
                    return DateFormat.YearMonthDay;
                case SystemLanguage.ChineseSimplified :
                case SystemLanguage.ChineseTraditional :
                    return DateFormat.YearMonthDay;
                case SystemLanguage.Korean :
                    return DateFormat.YearMonthDay;
                default :
                    return DateFormat.MonthDayYear;
            }
        }
    }

    public string GetDateFormat() 
    {
        return dateFormats[(int)dateFormat];
    }

    public void OnEnable() 
    {
        if (analytics == null) 
        {
            analytics = new FileAnalytics();
        }

        if (analytics.totalPlayTimeLong > int.MaxValue || analytics.totalPlayTimeLong < int.MinValue) 
        {
            Debug.LogError($"totalPlayTimeLong IS NOT AN INT | -{analytics.totalPlayTimeLong}-");
        }

        if (analytics.UmamiCrystalsTotal == null) 
        {
            analytics.UmamiCrystalsTotal = new AssetListCollection.UmamiTracking();

            Debug.LogError("UmamiTracking was null, WE FIXED IT ---------------------------------!!!!");
        }
    }

    public void Init()
    {
        if (analytics == null) 
        {
            analytics = new FileAnalytics();
        }

        if (analytics.totalPlayTimeLong > int.MaxValue || analytics.totalPlayTimeLong < int.MinValue) 
        {
            Debug.LogError($"totalPlayTimeLong IS NOT AN INT | -{analytics.totalPlayTimeLong}-");
        }

        if (analytics.UmamiCrystalsTotal == null) 
        {
            analytics.UmamiCrystalsTotal = new AssetListCollection.UmamiTracking();

            Debug.LogError("UmamiTracking was null, WE FIXED IT!!!!!!!!!!!!!!!!!!!!!");
        }
    }

    public bool IsMSSIndexValid()
    {
        return Mathf.Min(GameManager.instance.mssList.Count - 1, GameManager.instance.game_MSSList.Count - 1) >= mssIndex;
    }

    public void SetLocationToStart()
    {
        activeSection = 0;
        extraSections = new int[1];

        spawnPos = new Vector3(0, 0, 0);
        spawnFDir = new Vector3(0, 0, 0);

        spawnIn = SpawnIn.MSS;

        currentLevel = GameManager.instance.first;
        worldIndex = 0;
        mssIndex = 0;
    }

    public void SetLastActivatedMSS(Level level, int mssIndex)
    {
        lastActivatedMSSLevel = level;
        lastActivatedMSSIndex = mssIndex;
    }

    public void SetSpawnerMSS(Level newLevel, int newMssIndex)
    {

        extraSections = GameManager.instance.activeSection.otherRooms.Select(x => x.worldPos[1]).ToArray();

        var helper = GameManager.instance.activeSection.mssHelper;

        if (helper != null) {
            Debug.Log($"SET SPAWNER MSS (NEW) == NInactiveNsectionsName: {helper.NinactiveNsectionsName}, counter: {helper.MssRelativePos[1]}");
        }

        if (helper != null) {
            helper.SetActiveRooms();
        }

        SetLastActivatedMSS(newLevel, newMssIndex);

        currentLevel = newLevel;
        mssIndex = newMssIndex;

        if (helper != null) {
            activeSection = helper.MssRelativePos[1];
        } else {
            activeSection = GameManager.instance.activeSection.worldPos[1];
        }

        spawnIn = SpawnIn.MSS;

        spawnFDir = (Vector3)Player.instance.movement.direction;

        SetSpawnInformation();
    }

    public void SetSpawnWorldPoint(Level newLevel, int index)
    {
        extraSections = new int[] { -1 };

        currentLevel = newLevel;
        worldIndex = index;
        spawnIn = SpawnIn.WorldPoint;
    }

    public void AssignCorpseData(PlayerCorpse.CorpseData data)
    {
        hasCorpse = true;
        corpseData = data;
    }

    public void ClearCorpseData()
    {
        hasCorpse = false;
    }

    //Save functions

    public void SetSpawnIn(SpawnIn spawn) {
        lastSpawnIn = spawnIn;
        spawnIn = spawn;
    }

    public void RevertSpawnIn() 
    {
        int tmp = (int)lastSpawnIn;
        lastSpawnIn = spawnIn;
        spawnIn = (SpawnIn)tmp;
    }

    public void SetLocationFromDebug() 
    {
        if (spawnIn == SpawnIn.MSS) {
            SetSpawnerMSS(currentLevel, mssIndex);
        }
        else {
            SetSpawnWorldPoint(currentLevel, worldIndex);
        }
    }

    public void RemoveCorpseData()
    {
        corpseData = null;
        hasCorpse = false;
    }

    public static void CollectPlaceInWorld()
    {
        var locationData = Player.instance.locationData;

        var healthComponent = Player.instance.health;

        healthComponent.partialHitpoints = 1.0f;

        // For Progress File Analytics
        var progressData = GameManager.instance.activeCrabfile.progressData;

        progressData.TotalPlayTime += Time.time - progressData.TimeAtLastCheckPoint;

        PlayerCheckPoint checkPoint = Player.instance.isBehaviourActive(typeof(PlayerCheckPoint))
            ? Player.instance.currentCheckPoint
            : Player.lastCheckPoint;

        // Set level
        locationData.currentLevel = checkPoint.level;

        // Get spawn position for world gameplay - spawn location data
        locationData.spawnPos = checkPoint.transform.position;

        locationData.useMoonJellyport = checkPoint.useMoonJellyport;
        if (locationData.useMoonJellyport)
        {
            checkPoint = Player.lastCheckPoint;
            locationData.spawnPos = checkPoint.transform.position;
        }

        if (checkPoint.mssIndex != -1)
        {
            locationData.SetSpawnerMSS(checkPoint.level, checkPoint.mssIndex);

            locationData.analytics.lastSlotSavedIn = GameManager.instance.saveSlot;

            locationData.analytics.totalPlayTime = GameManager.instance.activeCrabfile.progressData.TotalPlayTime;

            locationData.analytics.totalPlayTimeLong = CrabFile.current.progressData.totalPlayTimeLong +
                                                       PersistantPlaytimer.GetInstance().GetTimeOpen();

            locationData.analytics.clipsTotal = CrabFile.current.inventoryData.inventory[22];

            locationData.analytics.UmamiCrystalsTotal = GameManager.instance.UmamiCrystalTracking;

            DateTime now = DateTime.UtcNow;

            locationData.analytics.timeOfSave = new int[] {now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second};

            locationData.analytics.timeOfSaveLong = GetCurrentDateTime();
        }
        else
        {
            locationData.SetSpawnWorldPoint(checkPoint.level, checkPoint.worldIndex);
        }

        // set section active
        locationData.setSectionActive = true;

        if (checkPoint.level != null)
        {
            locationData.recentAreaNameIndex = "WORLD_MAIN__" + checkPoint.region.ToUpper();
        }
    }

    public static void SaveShell()
    {
        var behavior = Player.instance;

        CrabFile.current.locationData.shellID = (string)GameManager.instance.shellAssets[behavior.shell.type];

        CrabFile.current.locationData.shellHealth = behavior.health.hitPoints;
    }

    public static void SaveHammer()
    {
        var behavior = Player.instance;

        CrabFile.current.locationData.hammerID = (string)GameManager.instance.hammerAssets[behavior.hammer.type];

        CrabFile.current.locationData.hammerHp = behavior.hammer.currentHp;
    }

    public void ResetPlayerSessionData()
    {
        shellID = "";
        shellHealth = 0f;

        hammerID = "";
        hammerHp = 0f;

        playerHealth = 3f;
        umami = 0f;

        corpseData = null;
        hasCorpse = false;
    }

    public IEnumerator SpawnHammerFromSave()
    {
        CrabHammerController hammer = null;

        if (hammerID != string.Empty)
        {
            hammer = Instantiate(GameManager.instance.hammerLibrary[hammerID].gameObject).GetComponent<CrabHammerController>();

            // Assign equipped ability
            for (int i = 0; i < CrabFile.current.unlocks.umamiSlots.Length; i++)
            {
                var umamiSlot = CrabFile.current.unlocks.umamiSlots[i];

                yield return null;

                if (umamiSlot == null) { 
                    continue; 
                }

                if (umamiSlot.name == null) { 
                    continue; 
                }

                if (GameManager.instance.umamiLibrary.ContainsKey(umamiSlot.name))
                {

                    Debug.Log($"Ability -{umamiSlot.name}- set for slot #{i}");
                    hammer.abilities[i] = GameManager.instance.umamiLibrary[umamiSlot.name];
                }
            }
                        
            yield return null;
            hammer.FinishPickup();

            yield return null;
            hammer.currentHp = hammerHp;

            yield return null;
            hammer.NewState(typeof(CrabHammerActive));
        }
    }

    public IEnumerator SpawnShellFromSave()
    {
        CrabShellController shell = null;

        if (shellID != string.Empty)
        {
            shell = Instantiate(GameManager.instance.shellLibrary[shellID]).GetComponent<CrabShellController>();

            yield return null;

            shell.health.hitPoints = shellHealth;

            shell.ConsumeUmami(umami);

            yield return null;
            shell.FinishPickup();

            shell.kintsugi = shellKintsugi;
            shell.houseWarming = shellHouseWarming;
        }

        if (hasCorpse)
        {
            if (corpseData.shellName != string.Empty)
            {
                CrabFile.current.locationData.corpseData.shell = GameManager.instance.shellMakerHelper.shellLibrary[corpseData.shellName];
                CrabFile.current.locationData.corpseData.weapon = GameManager.instance.shellMakerHelper.weaponLibrary[corpseData.weaponName];

                CrabFile.current.locationData.corpseData.corpseHealth = corpseData.corpseHealth;
            }
        }
    }

    [Button]
    public void LowerShellHealthOnStart()
    {
        shellHealth -= 15f;
    }

    public void LowerHammerHealthOnStart()
    {

    }

    public void SetLoadedSections(int aSection, int[] oSections)
    {

        activeSection = aSection;
        extraSections = oSections;
    }

    public void SetLoadedSectionActive()
    {
        if (setSectionActive)
        {
            var sectionT = currentLevel.sectionTransforms[activeSection];
            sectionT.gameObject.SetActive(true);

            sectionT.parent = currentLevel.transform;

            foreach (var sectionIndex in extraSections)
            {
                if (sectionIndex == -1)
                {
                    continue;
                }
                var extraSectionT = currentLevel.sectionTransforms[sectionIndex];
                extraSectionT.gameObject.SetActive(true);

                extraSectionT.parent = currentLevel.transform;
            }
        }
    }

    [Button]
    public void TestAnyPos() {
        Level skappoLevel = GameManager.instance.levelLibrary[3];

        SubRegion randomSubRegion = skappoLevel.subRegions[UnityEngine.Random.Range(0, skappoLevel.subRegions.Count)];

        currentLevel = skappoLevel;
        SetLoadedSections(randomSubRegion.sectionIndex, new int[1] { -1 });
        spawnPos = randomSubRegion.spawnPoint.position;
        spawnIn = SpawnIn.AnyPos;
    }

    [Button]
    public void SetDateTime() 
    {
        DateTime now = DateTime.UtcNow;

        analytics.timeOfSave = new int[] { now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second };

        Debug.Log($"{analytics.timeOfSave[0]} : {analytics.timeOfSave[1]} : {analytics.timeOfSave[2]} : {now.Hour} : {now.Minute} : {now.Second}");

        analytics.timeOfSaveLong = GetCurrentDateTime();
    }

    public static long GetCurrentDateTime() 
    {
        DateTime now = DateTime.UtcNow;

        string transform = string.Empty;

        transform += $"{(now.Year > 100 ? now.Year.ToString() : "0" + now.Year.ToString())}";
        transform += $"{(now.Month >= 10 ? now.Month.ToString() : "0" + now.Month.ToString())}";
        transform += $"{(now.Day >= 10 ? now.Day.ToString() : "0" + now.Day.ToString())}";
        transform += $"{(now.Hour >= 10 ? now.Hour.ToString() : "0" + now.Hour.ToString())}";
        transform += $"{(now.Minute >= 10 ? now.Minute.ToString() : "0" + now.Minute.ToString())}";
        transform += $"{(now.Second >= 10 ? now.Second.ToString() : "0" + now.Second.ToString())}";

        long transformLong = long.Parse(transform);

        return transformLong;
    }
}
