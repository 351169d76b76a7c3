/*
 * Keeps where the player re-enters the world and what they carry in: spawn mode and position,
 * loaded sections, shell and hammer with their health, corpse data and per-file analytics.
 * CollectPlaceInWorld fills it from the player's checkpoint, choosing a moon snail shell spawn
 * through SetSpawnerMSS or a world point through SetSpawnWorldPoint. On load,
 * SetLoadedSectionActive reloads the recorded sections, and the two coroutines rebuild the saved
 * hammer and shell on the player over several frames. The static CollectPlaceInWorld, SaveShell
 * and SaveHammer write into CrabFile.current's locationData rather than into the instance they are
 * called on.
 */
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
    /// <summary>
    /// Only WorldPoint uses worldIndex; the inspector attributes use this to enable worldIndex and
    /// disable the shell and section fields.
    /// </summary>
    public bool useWorldIndex { get { return spawnIn == SpawnIn.WorldPoint; } }

    [Serializable]
    public class FileAnalytics
    {
        public int lastSlotSavedIn;
        public float totalPlayTime;
        public long totalPlayTimeLong;
        public int[] _timeOfSave;
        /// <summary>
        /// Never returns null: an unset array is replaced by a fixed default, so
        /// minutesSinceLastSave can always build a DateTime from six parts.
        /// </summary>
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

                // The six parts are read as UTC, matching the writers in this file, which store
                // them from DateTime.UtcNow.
                DateTime timestamp = new DateTime(timeOfSave[0], timeOfSave[1], timeOfSave[2], timeOfSave[3], timeOfSave[4], timeOfSave[5], DateTimeKind.Utc);
                TimeSpan timeSinceSave = now - timestamp;

                // Truncated toward zero, so 90.5 minutes reports 90.
                return (int)timeSinceSave.TotalMinutes;
            }
        }

        public void SetFallOff() 
        {
            // hasFallenOff makes this fire once per file; later calls do nothing.
            if (!hasFallenOff) 
            {
                hasFallenOff = true;

                var trophyIDString = $"TROPHY_ID_HOW_DID_YOU_FALL_OFF";

                Steamworks.SteamUserStats.SetAchievement(trophyIDString);

                Steamworks.SteamUserStats.GetStat("stat_the_close_ones", out int closeOnes);
                // Reads the current Steam stat and writes it back one higher. StoreStats at the
                // end sends this stat and the achievement together.
                Steamworks.SteamUserStats.SetStat("stat_the_close_ones", closeOnes + 1);
                FMODUnity.RuntimeManager.PlayOneShot("event:/Achievement", Camera.main.transform.position, UserSettings.GetSlider("MasterVolume"));

                Steamworks.SteamUserStats.StoreStats();
            }
        }

        public void SavePlaytime() 
        {
            var timeSinceOpen = PersistantPlaytimer.GetInstance().GetTimeOpen();
            // Every call adds the time open to the running total. It then stamps the save time
            // both as six UTC parts and as the digit number from GetCurrentDateTime.
            totalPlayTimeLong += timeSinceOpen;
            DateTime now = DateTime.UtcNow;
            timeOfSave = new int[] { now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second };
            timeOfSaveLong = PlayerLocationData.GetCurrentDateTime();
        }
    }

    [BoxGroup("Player Spawn Info")]
    [ReadOnly]
    public string recentAreaNameIndex;

    /// <summary>
    /// Indexed by (int)dateFormat, so the order must follow DateFormat: MonthDayYear, DayMonthYear,
    /// YearMonthDay.
    /// </summary>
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

        if (hasCorpse)
        {
            Debug.LogWarning("TO DO : replicated corpse data | may not be necessary");
        }

        return newData;
    }

    public DateFormat dateFormat
    {
        get
        {
            // Japanese, both Chinese variants and Korean use year-month-day; every other language
            // falls back to month-day-year.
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
        // Unity calls OnEnable when the asset is loaded or created, so files missing analytics or
        // umami tracking are repaired here. The play time range check only logs.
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

    /// <summary>
    /// Makes the same repairs as OnEnable, for callers that set the asset up explicitly.
    /// </summary>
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
        // Valid when mssIndex is at most the last index: with 3 shells, indices 0 to 2 pass and 3
        // fails.
        return LevelManager.instance.moonSnailShells.Count - 1 >= mssIndex;
    }

    /// <summary>
    /// Points the spawn at shell 0 of the first world with section 0 active. spawnPos stays zero
    /// because SetSpawnInformation is not called here.
    /// </summary>
    public void SetLocationToStart()
    {
        activeSection = 0;
        extraSections = new int[1];

        spawnPos = new Vector3(0, 0, 0);
        spawnFDir = new Vector3(0, 0, 0);

        spawnIn = SpawnIn.MSS;

        currentLevel = WorldData.globalWorldData.worlds[0].worldChoice;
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

        // The sections loaded around the moon snail shell's level
        extraSections = LevelManager.instance.levelData.extraSections.ToArray();

        // Records the shell as the last activated one before switching the spawn target to it.
        SetLastActivatedMSS(newLevel, newMssIndex);

        currentLevel = newLevel;
        mssIndex = newMssIndex;

        activeSection = LevelManager.instance.activeSection;

        spawnIn = SpawnIn.MSS;

        spawnFDir = Player.instance.transform.forward;

        // Called last because it reads mssIndex, which must already hold the new shell index.
        SetSpawnInformation();
    }

    // The player respawns at the moon snail shell
    public void SetSpawnInformation()
    {
        // Throws if mssIndex is outside LevelManager's shell list.
        spawnPos = LevelManager.instance.moonSnailShells[mssIndex].transform.position;
    }

    public void SetSpawnWorldPoint(Level newLevel, int index)
    {
        // -1 is the marker SetLoadedSectionActive skips, so a world point spawn loads only
        // activeSection, which this method leaves unchanged.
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
        // Leaves corpseData as it was; RemoveCorpseData clears it as well.
        hasCorpse = false;
    }

    //Save functions

    public void SetSpawnIn(SpawnIn spawn) {
        // Keeps the previous mode so RevertSpawnIn can swap back: from MSS, SetSpawnIn(Zone)
        // leaves spawnIn at Zone and lastSpawnIn at MSS.
        lastSpawnIn = spawnIn;
        spawnIn = spawn;
    }

    public void RevertSpawnIn() 
    {
        // Swaps the two modes, so calling it twice restores the original pair.
        int tmp = (int)lastSpawnIn;
        lastSpawnIn = spawnIn;
        spawnIn = (SpawnIn)tmp;
    }

    public void SetLocationFromDebug() 
    {
        // Every mode other than MSS, including AnyPos and Zone, is rebuilt as a world point.
        if (spawnIn == SpawnIn.MSS) {
            SetSpawnerMSS(currentLevel, mssIndex);
        }
        else {
            SetSpawnWorldPoint(currentLevel, worldIndex);
        }
    }

    public void RemoveCorpseData()
    {
        corpseData = default;
        hasCorpse = false;
    }

    public static void CollectPlaceInWorld()
    {
        var locationData = CrabFile.current.locationData;

        Player.instance.HealFull();

        // For Progress File Analytics
        var progressData = GameManager.instance.activeCrabfile.progressData;

        // Adds the seconds between the stored checkpoint time and now to the total play time.
        progressData.TotalPlayTime += Time.time - progressData.TimeAtLastCheckPoint;

        // Prefers the checkpoint the player is at and falls back to the last one; GetComponent is
        // then called on whichever was chosen.
        PlayerCheckPoint checkPoint = (Player.instance.currentCheckPoint != null
            ? Player.instance.currentCheckPoint
            : Player.lastCheckPoint).GetComponent<PlayerCheckPoint>();

        // Set level
        locationData.currentLevel = checkPoint.level;

        // Get spawn position for world gameplay - spawn location data
        locationData.spawnPos = checkPoint.transform.position;

        locationData.useMoonJellyport = checkPoint.useMoonJellyport;
        // A Jellyport checkpoint takes its position and its later shell or world index from the
        // last checkpoint, while currentLevel has already been set from the first.
        if (locationData.useMoonJellyport)
        {
            checkPoint = Player.lastCheckPoint.GetComponent<PlayerCheckPoint>();
            locationData.spawnPos = checkPoint.transform.position;
        }

        // -1 means the checkpoint has no moon snail shell. Only shell checkpoints update the
        // analytics block.
        if (checkPoint.mssIndex != -1)
        {
            locationData.SetSpawnerMSS(checkPoint.level, checkPoint.mssIndex);

            locationData.analytics.lastSlotSavedIn = GameManager.instance.saveSlot;

            locationData.analytics.totalPlayTime = GameManager.instance.activeCrabfile.progressData.TotalPlayTime;

            locationData.analytics.totalPlayTimeLong = CrabFile.current.progressData.totalPlayTimeLong +
                                                       PersistantPlaytimer.GetInstance().GetTimeOpen();

            locationData.analytics.clipsTotal = CrabFile.current.inventoryData.inventory[22].amount;

            locationData.analytics.UmamiCrystalsTotal = AssetListCollection.instance.totalUmamiCrystals;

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
            // A region "reef" gives "WORLD_MAIN__REEF".
            locationData.recentAreaNameIndex = "WORLD_MAIN__" + checkPoint.region.ToUpper();
        }
    }

    public static void SaveShell()
    {
        var behavior = Player.instance;

        CrabFile.current.locationData.shellID = behavior.shell.prefabName;

        CrabFile.current.locationData.shellHealth = behavior.shell.health;
    }

    public static void SaveHammer()
    {
        var behavior = Player.instance;

        CrabFile.current.locationData.hammerID = behavior.hammer.prefabName;

        CrabFile.current.locationData.hammerHp = behavior.hammer.health;
    }

    public void ResetPlayerSessionData()
    {
        shellID = "";
        shellHealth = 0f;

        hammerID = "";
        hammerHp = 0f;

        playerHealth = 3f;
        umami = 0f;

        corpseData = default;
        hasCorpse = false;
    }

    public IEnumerator SpawnHammerFromSave()
    {
        Shell hammer = null;

        if (hammerID != string.Empty)
        {
            // Skipped when hammerID is empty. Otherwise the saved id looks up the prefab, which is
            // then instantiated.
            hammer = Instantiate(AssetListCollection.GetShellPrefab(hammerID).gameObject).GetComponent<Shell>();

            // Assign equipped ability
            for (int i = 0; i < CrabFile.current.unlocks.umamiSlots.Length; i++)
            {
                var umamiSlot = CrabFile.current.unlocks.umamiSlots[i];

                // Yields one frame per umami slot before checking it, so the loop spans as many
                // frames as there are slots.
                yield return null;

                if (umamiSlot == null) { 
                    continue; 
                }

                if (umamiSlot.name == null) { 
                    continue; 
                }

                if (InventoryData.LookupItem(umamiSlot.name) != null)
                {

                    Debug.Log($"Ability -{umamiSlot.name}- set for slot #{i}");
                    // Slot 0 fills attack A and every later slot writes attack B, so with three
                    // named slots B ends up with the third.
                    if (i == 0)
                    {
                        CrabFile.current.inventoryData.equippedUmamiAttackA = umamiSlot.name;
                    }
                    else
                    {
                        CrabFile.current.inventoryData.equippedUmamiAttackB = umamiSlot.name;
                    }
                }
            }
                        
            yield return null;
            // The hammer is handed to the player a frame before its health is set.
            Player.instance.TakeShell(hammer.gameObject);

            yield return null;
            hammer.SetHealth(hammerHp);
        }
    }

    public IEnumerator SpawnShellFromSave()
    {
        Shell shell = null;

        if (shellID != string.Empty)
        {
            // Health and umami are applied a frame after spawning, and the kintsugi and
            // housewarming flags only after the player takes the shell.
            shell = Instantiate(AssetListCollection.GetShellPrefab(shellID).gameObject).GetComponent<Shell>();

            yield return null;

            shell.SetHealth(shellHealth);

            Player.instance.umami = umami;

            yield return null;
            Player.instance.TakeShell(shell.gameObject);

            shell.kintsugiTriggered = shellKintsugi;
            shell.housewarmingUsed = shellHouseWarming;
        }

        // The corpse is restored whether or not a shell was saved, but only when its data carries
        // a shell name.
        if (hasCorpse)
        {
            if (corpseData.shellName != string.Empty)
            {
                PlayerCorpse.Init(corpseData);
            }
        }
    }

    [Button]
    public void LowerShellHealthOnStart()
    {
        // No lower bound: health can drop below 0 here.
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
        // Runs only once setSectionActive is set. activeSection loads first, then each extra
        // section that isn't -1.
        if (setSectionActive)
        {
            var sections = WorldData.globalWorldData.globalSections;
            SceneLoader.instance.Load(sections[activeSection]);

            foreach (var sectionIndex in extraSections)
            {
                if (sectionIndex == -1)
                {
                    continue;
                }
                SceneLoader.instance.Load(sections[sectionIndex]);
            }
        }
    }

    [Button]
    public void TestAnyPos() {
        Level skappoLevel = WorldData.globalWorldData.worlds[3].worldChoice;

        // Random.Range with int arguments excludes the maximum, so any world point index from 0 to
        // Count - 1 can be picked.
        WorldPoint randomSubRegion = WorldData.globalWorldData.globalWorldPoints[UnityEngine.Random.Range(0, WorldData.globalWorldData.globalWorldPoints.Count)];

        currentLevel = skappoLevel;
        // Loads only the point's first section, with -1 as the empty extra list.
        SetLoadedSections(randomSubRegion.loadSections[0], new int[1] { -1 });
        spawnPos = randomSubRegion.transform.position;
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

        // Builds year, month, day, hour, minute and second into one digit string, padding
        // one-digit parts with a leading 0, so month 7 becomes "07". With a four-digit year this
        // gives 14 digits, so a later time parses to a larger number.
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
