/*
 * Wraps FMOD Studio for the game. It turns short event names into full paths and fires one-shot
 * sounds. It also keeps one running instance each for ambience, the reverb zone, area music,
 * combat music and secondary music, each tracked by a name so that starting the same name again
 * does nothing. Volume and mute go through VCA handles that Init fetches and that saved settings
 * fill once. Looping sounds are AudioLoop records in a shared static list: UpdateLoops ages, moves
 * and stops them, and the game-pause calls pause and resume them. All state is static; the
 * instance field runs coroutines and gates OnGamePaused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using FMODUnity;
using FMOD.Studio;
using NaughtyAttributes;

public partial class AudioManager
{
    /// <summary>
    /// Used as the MonoBehaviour that runs the FadeOutMusic and TurnOffCombat coroutines;
    /// OnGamePaused does nothing while it is null.
    /// </summary>
    public static AudioManager instance;
    // The title menu's music, paused by the menu-music option
    public EventInstance menuBGMusicEvent;


    /// <summary>
    /// Loops started through StartLoop and not yet removed by StopLoop; GetLoop searches it in
    /// order and UpdateLoops walks it on each call.
    /// </summary>
    public static List<AudioLoop> currentLoops = new List<AudioLoop>();
    public static EventInstance ambienceInstance;
    /// <summary>
    /// Each current*Name holds the path last passed to its Start method, or empty after a stop;
    /// Start compares against it, so repeating the same path leaves the running instance alone.
    /// </summary>
    public static string currentAmbienceName = "";
    public static EventInstance reverbZoneInstance;
    public static string currentReverbZoneName = "";
    public static EventInstance musicInstance;
    public static string currentMusicName = "";
    public static EventInstance combatMusicInstance;
    public static string currentCombatMusicName = "";
    public static EventInstance secondaryMusicInstance;
    /// <summary>
    /// Starts null rather than empty, so even an empty path passed first to StartSecondaryMusic
    /// counts as a change.
    /// </summary>
    public static string secondaryMusicName;
    public static VCA masterVCA;
    public static VCA musicVCA;
    public static VCA ambienceVCA;
    public static VCA sfxVCA;
    public static VCA voVCA;
    public static VCA uiVCA;
    public static Bus sfxBus;
    public static Bus voBus;
    public const string PATH = "event:/";
    /// <summary>
    /// Shared builder reused by GetEventPath; each call clears it, so a result lives on only as the
    /// returned string.
    /// </summary>
    public static StringBuilder _sb = new StringBuilder();
    public static StringBuilder pathBuilder => _sb;
    public const string FMOD_VARIANT_PARAM = "EntityVariant";


    /// <summary>
    /// Enemies registered through TryAddCombatObject; the add and remove helpers keep it free of
    /// duplicates.
    /// </summary>
    public static List<Enemy> combatAudioObjects = new List<Enemy>();
    public static bool muteMasterTrigger, muteMusicTrigger, muteAmbienceTrigger, muteSFXTrigger, muteVOTrigger;

    public void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled manager stops receiving
        // scene-load callbacks.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public static void Update()
    {
        DynamicMixCheck();
    }

    /// <summary>
    /// The mute properties read and write the VCA itself, so they report the mixer's state rather
    /// than a cached flag; FMOD result codes are discarded.
    /// </summary>
    public static bool masterMuted
    {
        get
        {
            masterVCA.getMute(out bool mute);
            return mute;
        }

        set
        {
            masterVCA.setMute(value);
        }
    }

    public static bool musicMuted
    {
        get
        {
            musicVCA.getMute(out bool mute);
            return mute;
        }

        set
        {
            musicVCA.setMute(value);
        }
    }

    public static bool ambienceMuted
    {
        get
        {
            ambienceVCA.getMute(out bool mute);
            return mute;
        }

        set
        {
            ambienceVCA.setMute(value);
        }
    }

    public static bool sfxMuted
    {
        get
        {
            sfxVCA.getMute(out bool mute);
            return mute;
        }

        set
        {
            sfxVCA.setMute(value);
        }
    }

    public static bool voMuted
    {
        get
        {
            voVCA.getMute(out bool mute);
            return mute;
        }

        set
        {
            voVCA.setMute(value);
        }
    }

    /// <summary>
    /// The volume getters return the level last set on each VCA; changes go through SetMasterVolume
    /// and its siblings, since these have no setters.
    /// </summary>
    public static float masterVol { get
        {
            masterVCA.getVolume(out float amt);
            return amt;
        } }

    public static float musicVol
    {
        get
        {
            musicVCA.getVolume(out float amt);
            return amt;
        }
    }

    public static float ambienceVol
    {
        get
        {
            ambienceVCA.getVolume(out float amt);
            return amt;
        }
    }

    public static float sfxVol
    {
        get
        {
            sfxVCA.getVolume(out float amt);
            return amt;
        }
    }

    public static float voVol
    {
        get
        {
            voVCA.getVolume(out float amt);
            return amt;
        }
    }

    /// <summary>
    /// Fetches the VCA and bus handles that the mute and volume members rely on, then applies saved
    /// volumes, so it must run before those members are used.
    /// </summary>
    public static void Init()
    {
        // Get VCA
        masterVCA = RuntimeManager.GetVCA("vca:/MasterVCA");
        musicVCA = RuntimeManager.GetVCA("vca:/MusicVCA");
        ambienceVCA = RuntimeManager.GetVCA("vca:/AmbienceVCA");
        sfxVCA = RuntimeManager.GetVCA("vca:/SFXVCA");
        voVCA = RuntimeManager.GetVCA("vca:/VOVCA");
        uiVCA = RuntimeManager.GetVCA("vca:/UiSFXVCA");

        // Get Bus
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
        voBus = RuntimeManager.GetBus("bus:/VO");

        InitBusses();
    }

    public static EventInstance _SNAPSHOT_MONO;

    /// <summary>
    /// Each read creates, starts and releases a new mono snapshot instance; release lets FMOD free
    /// it once it stops, and the returned handle is how a caller stops it.
    /// </summary>
    public static EventInstance SNAPSHOT_MONO
    {
        get
        {

            EventInstance snapshot = RuntimeManager.CreateInstance(GetEventPath("_Snapshot_Mono"));
            snapshot.start();
            snapshot.release();
            return snapshot;
        }
    }
    public static bool bussesInitialized = false;

    /// <summary>
    /// Re-applies one saved volume after a settings change, reading it with
    /// UserSettings.defaultSlider as the default; the key picks the VCA (ambience uses
    /// VolumeAmbience), and unknown keys do nothing.
    /// </summary>
    public static void UpdateVolume(string setting)
    {
        switch (setting)
        {

            case "MusicVolume":
                SetMusicVolume((float)SaveFile.ReadProperty("MusicVolume", UserSettings.defaultSlider));
                break;

            case "VolumeAmbience":
                SetAmbienceVolume((float)SaveFile.ReadProperty("VolumeAmbience", UserSettings.defaultSlider));
                break;

            case "SFXVolume":
                SetSFXVolume((float)SaveFile.ReadProperty("SFXVolume", UserSettings.defaultSlider));
                break;

            case "MasterVolume":
                SetMasterVolume((float)SaveFile.ReadProperty("MasterVolume", UserSettings.defaultSlider));
                break;
        }
    }
    /// <summary>
    /// Applies all four saved volumes only on the first call; later changes go through
    /// UpdateVolume. The voice and UI VCAs are not set here.
    /// </summary>
    public static void InitBusses()
    {
        if (bussesInitialized == false)
        {
            SetMusicVolume((float)SaveFile.ReadProperty("MusicVolume", UserSettings.defaultSlider));
            SetAmbienceVolume((float)SaveFile.ReadProperty("VolumeAmbience", UserSettings.defaultSlider));
            SetSFXVolume((float)SaveFile.ReadProperty("SFXVolume", UserSettings.defaultSlider));
            SetMasterVolume((float)SaveFile.ReadProperty("MasterVolume", UserSettings.defaultSlider));
            bussesInitialized = true;
        }
    }

    public static void SetMusicVolume(float amt)
    {
        musicVCA.setVolume(amt);
    }

    public static void SetAmbienceVolume(float amt)
    {
        ambienceVCA.setVolume(amt);
    }

    public static void SetSFXVolume(float amt)
    {
        sfxVCA.setVolume(amt);
    }

    public static void SetMasterVolume(float amt)
    {
        masterVCA.setVolume(amt);
    }

    public static void ToggleMusicMuted()
    {
        bool val = !musicMuted;
        musicMuted = val;
    }

    public static void ToggleAmbienceMuted()
    {
        bool val = !ambienceMuted;
        ambienceMuted = val;
    }

    /// <summary>
    /// Mutes both when neither is muted, otherwise unmutes both. For example, with music muted and
    /// ambience not, val = !(true || false) = false, so both end unmuted.
    /// </summary>
    public static void ToggleMusicAndAmbience()
    {
        bool val = !(musicMuted || ambienceMuted);
        musicMuted = val;
        ambienceMuted = val;
    }


    /// <summary>
    /// Bare names get the event:/ prefix and full paths pass through: DoorOpen becomes
    /// event:/DoorOpen, while event:/DoorOpen is returned unchanged.
    /// </summary>
    public static string GetEventPath(string name)
    {
        if (name.StartsWith(PATH)) return name;
        _sb.Clear();
        return _sb.Append(PATH).Append(name).ToString();
    }

    /// <summary>
    /// Passes the name straight to FMOD without GetEventPath, so it needs a full path.
    /// </summary>
    public static EventInstance CreateInstance(string name)
    {
        return RuntimeManager.CreateInstance(name);
    }

    public static bool effectsBlocked = false;
    /// <summary>
    /// While halted, one-shots are skipped unless forced; loops and music ignore this flag.
    /// </summary>
    public static void HaltEffects(bool halted)
    {
        effectsBlocked = halted;
    }

    /// <summary>
    /// Same names as the JackieHurt, JackieHurtBad and HealthCritical constants below.
    /// </summary>
    public static string[] EVENT_TRIGGERS = { "Jackie_Hurt", "Jackie_Hurt_Old", "LowHealth_Alarm" };
    /// <summary>
    /// Returns true, and logs whether the event is 2D or 3D, only when path equals a prefixed
    /// EVENT_TRIGGERS entry; any other path returns false without logging.
    /// </summary>
    public static bool TestEventTrigger(string path)
    {
        for (int i = 0; i < EVENT_TRIGGERS.Length; i++)
        {
            if (path == GetEventPath(EVENT_TRIGGERS[i]))
            {
                EventDescription desc = RuntimeManager.GetEventDescription(path);


                desc.is3D(out bool is3D);
                string descPath = is3D ? "3D" : "2D";
                Debug.Log("Event Path " + descPath + ":" + path);

                return true;
            }

        }
        return false;
    }

    public static bool canPlayOneShots
    {
        get
        {
            return effectsBlocked == false;
        }
    }
    /// <summary>
    /// Creates the instance, optionally attaches it, then starts and releases it. Release frees it
    /// only after it stops, so the returned handle can still set parameters or stop it meanwhile.
    /// When blocked and not forced, it returns default(EventInstance) instead of a started event.
    /// </summary>
    public static EventInstance PlayOneShotSource(string path, GameObject objectSource = null, bool forced = false)
    {
        if (canPlayOneShots || forced == true)
        {
            path = GetEventPath(path);
            EventInstance instance = RuntimeManager.CreateInstance(path);
            if (objectSource != null)
            {
                // Attaching makes FMOD keep the instance at the object's transform, passing the
                // Rigidbody when there is one.
                RuntimeManager.AttachInstanceToGameObject(instance, objectSource.transform, objectSource.GetComponent<Rigidbody>());
            }

            instance.start();
            instance.release();


            return instance;
        }
        else
        {
            return default;
        }
    }

    /// <summary>
    /// Like the overload above, but the position is set once before start and does not follow
    /// anything.
    /// </summary>
    public static EventInstance PlayOneShotSource(string path, Vector3 pos, bool forced = false)
    {
        if (canPlayOneShots || forced == true)
        {
            path = GetEventPath(path);
            EventInstance instance = RuntimeManager.CreateInstance(path);
            instance.set3DAttributes(pos.To3DAttributes());
            instance.start();
            instance.release();
            return instance;
        }
        else
        {
            return default;
        }
    }

    public static void PlayOneShot(string path, GameObject objectSource = null, bool forced = false)
    {
        if (canPlayOneShots || forced == true)
        {
            path = GetEventPath(path);
            // This call only logs for the trigger events; playback goes ahead the same way
            // whatever it returns.
            if (TestEventTrigger(path))
            {

            }
            EventInstance instance = RuntimeManager.CreateInstance(path);
            if (objectSource != null)
            {
                RuntimeManager.AttachInstanceToGameObject(instance, objectSource.transform, objectSource.GetComponent<Rigidbody>());
            }

            instance.start();
            instance.release();


        }
        else
        {

        }
    }

    public static void PlayOneShot(string path, Vector3 pos, bool forced = false)
    {
        if (canPlayOneShots || forced == true)
        {
            path = GetEventPath(path);
            EventInstance instance = RuntimeManager.CreateInstance(path);
            instance.set3DAttributes(pos.To3DAttributes());
            instance.start();
            instance.release();
        }
        else
        {

        }
    }

    /// <summary>
    /// A different path fades out the previous zone before the new one starts; the same path again
    /// is ignored.
    /// </summary>
    public static void StartReverbZone(string path)
    {
        if (currentReverbZoneName != path)
        {
            StopReverbZone();

            currentReverbZoneName = path;

            reverbZoneInstance = RuntimeManager.CreateInstance(GetEventPath(path));

            reverbZoneInstance.start();
        }
    }

    public static void StopReverbZone(STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (reverbZoneInstance.isValid())
        {
            reverbZoneInstance.stop(mode);
        }

        currentReverbZoneName = "";
    }

    public static void StartAmbience(string path)
    {
        if (currentAmbienceName != path)
        {
            StopAmbience();

            currentAmbienceName = path;

            ambienceInstance = RuntimeManager.CreateInstance(GetEventPath(path));


            ambienceInstance.start();
        }
    }

    public static void StopAmbience(STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (ambienceInstance.isValid())
        {
            ambienceInstance.stop(mode);
        }

        currentAmbienceName = "";
    }

    /// <summary>
    /// Stops and releases the previous area music using the given mode, then creates and starts the
    /// new event.
    /// </summary>
    public static void StartAreaMusic(string path, STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (currentMusicName != path)
        {
            StopAreaMusic(mode);

            currentMusicName = path;

            musicInstance = RuntimeManager.CreateInstance(GetEventPath(path));
            musicInstance.start();
        }
    }

    /// <summary>
    /// Stops area, combat and secondary music with the same mode; each stop also clears its stored
    /// name.
    /// </summary>
    public static void StopAllMusic(STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        StopAreaMusic(mode);
        StopCombatMusic(mode);
        StopSecondaryMusic(mode);
    }

    public static void StopAreaMusic(STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (musicInstance.isValid())
        {
            musicInstance.stop(mode);

            musicInstance.release();
        }

        currentMusicName = "";
    }

    public static void StartSecondaryMusic(string path, STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (secondaryMusicName != path)
        {
            StopSecondaryMusic(mode);

            secondaryMusicName = path;
            secondaryMusicInstance.stop(mode);
            secondaryMusicInstance = RuntimeManager.CreateInstance(GetEventPath(path));
            secondaryMusicInstance.start();
        }
    }

    public static void StopSecondaryMusic(STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (secondaryMusicInstance.isValid())
        {
            secondaryMusicInstance.stop(mode);
            secondaryMusicInstance.release();
        }

        secondaryMusicName = "";
    }

    public static void StartCombatMusic(string path, STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (currentCombatMusicName != path)
        {
            StopCombatMusic(mode);

            currentCombatMusicName = path;

            combatMusicInstance = RuntimeManager.CreateInstance(GetEventPath(path));
            combatMusicInstance.start();
        }
    }

    /// <summary>
    /// The name is cleared only when a valid instance was stopped; with no valid instance the
    /// stored name stays as it was.
    /// </summary>
    public static void StopCombatMusic(STOP_MODE mode = STOP_MODE.ALLOWFADEOUT)
    {
        if (combatMusicInstance.isValid())
        {
            combatMusicInstance.stop(mode);

            combatMusicInstance.release();

            currentCombatMusicName = "";
        }
    }

    public static List<AudioLoop> pausedLoops = new List<AudioLoop>();

    /// <summary>
    /// Pauses each loop not flagged maintainDuringPause and remembers it in pausedLoops, so
    /// UnpauseAllLoops resumes exactly those.
    /// </summary>
    public static void PauseAllLoops()
    {
        for (int i = 0; i < currentLoops.Count; i++)
        {
            if (i < currentLoops.Count)
            {
                AudioLoop l = currentLoops[i];

                if (l.maintainDuringPause == false)
                {
                    l.eventInstance.setPaused(true);
                    pausedLoops.Add(l);
                }
            }
        }

    }

    /// <summary>
    /// Loops that UpdateLoops marked for removal since the pause are not resumed; the list is
    /// cleared either way.
    /// </summary>
    public static void UnpauseAllLoops()
    {
        for (int i = 0; i < pausedLoops.Count; i++)
        {
            AudioLoop pl = pausedLoops[i];
            if (pl.markedForRemoval == false)
                pl.eventInstance.setPaused(false);
        }

        pausedLoops.Clear();
    }

    /// <summary>
    /// Pauses or resumes loops together with area, combat and secondary music; does nothing while
    /// instance is null.
    /// </summary>
    public static void OnGamePaused(bool paused)
    {
        if (instance != null)
        {
            if (paused)
            {
                PauseAllLoops();
            }
            else
            {
                UnpauseAllLoops();
            }
            SetMusicPaused(paused);
        }
    }

    public static bool musicPaused = false;
    public static bool secondaryMusicPaused = false;
    /// <summary>
    /// The flags skip repeat calls with the same value. Area and combat music share one flag and
    /// secondary music has its own, which SetSecondaryMusicPaused does not update.
    /// </summary>
    public static void SetMusicPaused(bool paused)
    {
        if (musicPaused != paused)
        {

            musicPaused = paused;
            musicInstance.setPaused(paused);
            combatMusicInstance.setPaused(paused);
        }

        if (secondaryMusicPaused != paused)
        {
            secondaryMusicPaused = paused;
            secondaryMusicInstance.setPaused(paused);
        }

    }

    public static void SetSecondaryMusicPaused(bool paused)
    {
        secondaryMusicInstance.setPaused(paused);
    }

    /// <summary>
    /// With force false, an existing loop for the same path and transform is reused: its frame
    /// counter resets and its maintainDuringPause is overwritten, so callers passing maintainFrames
    /// must call this or MaintainLoop again before the count runs out. With force true a new loop
    /// is always added, so forced loops stack. A positioned loop gets its transform's position once
    /// here, and UpdateLoops keeps it current.
    /// </summary>
    public static EventInstance StartLoop(string p, Transform sourceTransform, bool force = false, int maintainFrames = -1, bool maintainDuringPause = false)
    {
        p = GetEventPath(p);
        AudioLoop l = GetLoop(p, sourceTransform);
        if (l == null || force)
        {
            AudioLoop newLoop = new AudioLoop
            {
                eventInstance = RuntimeManager.CreateInstance(p),
                name = p,
                maintainFrames = maintainFrames,
                currentMaintainFrames = 0,
                maintainDuringPause = maintainDuringPause,
                sourceTransform = sourceTransform,
                hasTransform = sourceTransform != null,
                force = force
            };

            if (newLoop.hasTransform)
            {
                newLoop.eventInstance.set3DAttributes(sourceTransform.position.To3DAttributes());
            }

            newLoop.eventInstance.start();

            currentLoops.Add(newLoop);

            return newLoop.eventInstance;
        }
        else
        {
            // Reached only when force is false, but GetLoop can still return a forced loop by
            // name; such a loop is started again when it is not frame-maintained.
            if (l.force && l.maintained == false)
                l.eventInstance.start();
            l.maintainDuringPause = maintainDuringPause;
            MaintainLoop(p, sourceTransform);
            return l.eventInstance;
        }

    }

    /// <summary>
    /// Returns the first loop in currentLoops with this already-prefixed path. Forced loops match
    /// on path alone; others match only when neither has a transform or both share the same one.
    /// Returns null when nothing matches.
    /// </summary>
    public static AudioLoop GetLoop(string path, Transform parent)
    {
        foreach (AudioLoop l in currentLoops)
        {
            if (l.name == path)
            {
                if (l.force == false)
                {
                    if (parent == null)
                    {
                        if (l.hasTransform == false)
                        {
                            return l;
                        }
                    }
                    else
                    {
                        if (l.hasTransform == true)
                        {
                            if (l.sourceTransform == parent)
                            {
                                return l;
                            }
                        }
                    }
                }
                else
                {
                    return l;
                }

            }
        }

        return null;
    }

    /// <summary>
    /// Prefixes the path, then reports whether GetLoop finds a match for it.
    /// </summary>
    public static bool LoopRunning(string path, Transform parent)
    {
        path = GetEventPath(path);
        AudioLoop l = GetLoop(path, parent);
        if (l != null)
        {
            return true;
        }

        return false;
    }
    public static void StopLoop(string path, Transform parent, STOP_MODE stopMode = STOP_MODE.ALLOWFADEOUT)
    {
        path = GetEventPath(path);
        StopLoop(GetLoop(path, parent), stopMode);
    }

    /// <summary>
    /// Stops the loop with the given mode and drops it from currentLoops; null is ignored, so
    /// stopping by a path with no match is harmless.
    /// </summary>
    public static void StopLoop(AudioLoop loop, STOP_MODE stopMode = STOP_MODE.ALLOWFADEOUT)
    {
        if (loop == null)
            return;
        loop.eventInstance.stop(stopMode);
        currentLoops.Remove(loop);
    }

    public static void FadeOutMusic(float time)
    {
        if (instance != null) instance.StartCoroutine(FadeOutMusicRoutine(time));
    }
    /// <summary>
    /// Lerps the music VCA from its volume at the start to 0 over time seconds, beginning one frame
    /// later. For example, starting at 0.8 with time 2, one second in sets 0.4. With time 0 the
    /// loop never runs, and the volume stays lowered until something sets it again.
    /// </summary>
    public static IEnumerator FadeOutMusicRoutine(float time)
    {
        float initMusicVol = musicVol;
        float startTime = Time.time;
        yield return null;
        while (Time.time < startTime + time)
        {
            musicVCA.setVolume(Mathf.Lerp(initMusicVol, 0f, (Time.time - startTime) / time));
            yield return null;
        }
    }

    /// <summary>
    /// The path goes to GetLoop unchanged, so it must already carry the prefix. Resetting the
    /// counter restarts the maintainFrames countdown in UpdateLoops.
    /// </summary>
    public static void MaintainLoop(string path, Transform parent)
    {
        AudioLoop l = GetLoop(path, parent);
        if (l != null)
        {
            l.currentMaintainFrames = 0;
        }

    }

    public void OnSceneLoaded(Scene scene1, LoadSceneMode mode)
    {

    }

    public static void StopAllLoops() //For testing purposes - Not recommended for normal use, since it stops stackable loops, too
    {
        // Walks backwards, so StopLoop's removal does not shift entries that are still to be
        // visited.
        for (int i = currentLoops.Count - 1; i >= 0; i--)
        {
            if (i < currentLoops.Count)
            {
                AudioLoop l = currentLoops[i];
                StopLoop(l);
            }
        }

        StopCombatMusic();
        StopAreaMusic();
    }

    /// <summary>
    /// Each call ages every maintained loop by one, stops those past maintainFrames and moves
    /// positioned loops to their transform. For example, with maintainFrames 3 and no MaintainLoop,
    /// the counter reaches 4 on the fourth call and the loop stops.
    /// </summary>
    public static void UpdateLoops()
    {
        for (int i = 0; i < currentLoops.Count; i++)
        {
            if (i < currentLoops.Count)
            {
                AudioLoop l = currentLoops[i];
                if (l.hasTransform)
                {
                    // Unity's == null is true once the transform is destroyed. Unmaintained loops
                    // stop at once; maintained ones get a limit of 0, so the increment below stops
                    // them in this same call.
                    if (l.sourceTransform == null)
                    {
                        if (l.maintainFrames <= -1)
                        {
                            StopLoop(l);
                            l.markedForRemoval = true;
                            continue;
                        }
                        else
                        {
                            l.maintainFrames = 0;
                        }
                    }
                }
                // Cleared for loops that survive this pass, so UnpauseAllLoops will resume them.
                l.markedForRemoval = false;
                if (l.maintainFrames > -1)
                {
                    l.currentMaintainFrames += 1;
                    if (l.currentMaintainFrames > l.maintainFrames)
                    {
                        StopLoop(l);
                        l.markedForRemoval = true;
                    }
                }
                // Stopped loops are skipped, so a destroyed transform is never read here.
                if (l.markedForRemoval == false)
                {
                    if (l.hasTransform)
                    {
                        l.eventInstance.set3DAttributes(l.sourceTransform.position.To3DAttributes());
                    }
                }
            }

        }

    }

    /// <summary>
    /// Sets and reads global FMOD Studio parameters, not ones on any instance; result codes are
    /// ignored.
    /// </summary>
    public static void SetParameter(string paramName, float val)
    {
        FMODUnity.RuntimeManager.StudioSystem.setParameterByName(paramName, val);
    }

    public static float GetParameter(string paramName)
    {
        FMODUnity.RuntimeManager.StudioSystem.getParameterByName(paramName, out float value);
        return value;
    }

    /// <summary>
    /// Sets the target weight to 0 and starts a routine that only waits: first until the global
    /// CombatMusicWeight parameter rises above 0, then until it falls back to 0 or below.
    /// </summary>
    public static void TurnOffCombat()
    {
        combatMusicWeight = 0;
        instance.StartCoroutine(TurnOffCombatRoutine());
    }

    public static IEnumerator TurnOffCombatRoutine()
    {
        while (GetParameter("CombatMusicWeight") <= 0f)
        {
            yield return null;
        }
        while (GetParameter("CombatMusicWeight") > 0f)
        {
            yield return null;
        }
    }


    public static IEnumerator currentCombatRoutine;
    public static void UpdateCombatMusic()
    {
    }


    /// <summary>
    /// True once the global CombatMusicWeight parameter has reached or passed the combatMusicWeight
    /// target.
    /// </summary>
    public static bool combatMusicWeightReached
    {
        get
        {
            return GetParameter("CombatMusicWeight") >= combatMusicWeight;
        }
    }



    public static void TryAddCombatObject(Enemy e)
    {
        if (combatAudioObjects.Contains(e) == false)
            combatAudioObjects.Add(e);
    }

    public static void SetMasterMuted(bool value)
    {
        AudioManager.masterMuted = value;
    }

    /// <summary>
    /// Any non-zero value mutes the music and 0 unmutes it.
    /// </summary>
    public static void SetMusicMuted(float value)
    {
        AudioManager.musicMuted = value != 0f;
    }



    public static void TryRemoveCombatObject(Enemy e)
    {
        if (combatAudioObjects.Contains(e))
            combatAudioObjects.Remove(e);
    }

    public const string EXPLOSION = "explosion";
    public const string SwordSwing = "SwordSwing";
    public const string PickupItem = "PickUp_Item";
    public const string PickupStyxcoin = "PickUp_Styxcoin";
    public const string PickupCoin = "PickUp_Coin";
    public const string PickupHealth = "PickUp_Health";
    public const string DoorOpen = "DoorOpen";
    public const string DoorClose = "DoorClose";
    public const string BreakItem = "Break_Item";
    public const string LockOn = "Target_LockOn";
    public const string LockOff = "Target_Unlock";

    public const string JackieHurt = "Jackie_Hurt";
    public const string JackieHurtBad = "Jackie_Hurt_Old";
    public const string HealthCritical = "LowHealth_Alarm";

    public const string HitWood = "CollideWood";
    public const string HitMetal = "CollideMetal";
    public const string HitWall = "CollideWall";

    public const string ThrowChargeLoop = "ChargeLoop";

    /// <summary>
    /// Plays the same event as DoorOpen.
    /// </summary>
    public const string CombatComplete = "DoorOpen";


    public const int DEFAULT_GROUND_INDEX = 0;
    /// <summary>
    /// Index 0 is the empty entry that DEFAULT_GROUND_INDEX points to.
    /// </summary>
    public static List<string> groundTypes = new List<string>()
    {
        "","Wood","Metal","Dry","Carpet"
    };

    /// <summary>
    /// Gets the index within 'groundTypes' based on text, may it be lower or uppercase (or both), but a match is still necesary, so 'wood' will be valid while 'Meta' wont.
    /// </summary>
    public static int GetGroundMaterialIndex(string material)
    {
        // Starts at 0, so null, empty or unmatched names give the default. There is no early
        // break, so a later equal entry would win. For example, wood gives 1 and Meta gives 0.
        int idx = 0;

        if(string.IsNullOrEmpty(material) == false)
        {
            for(int i = 0; i < groundTypes.Count; i++)
            {
                if(material.ToUpper() == groundTypes[i].ToUpper())
                {
                    idx = i;
                }
            }
        }

        return idx;
    }

}

/// <summary>
/// Record for one looping event in AudioManager.currentLoops. maintainFrames -1 means the loop runs
/// until stopped or until its transform is destroyed. A value of 0 or more means it stops once
/// currentMaintainFrames exceeds that value without a MaintainLoop reset. force makes GetLoop match
/// it by path alone.
/// </summary>
[Serializable]
public class AudioLoop
{
    public EventInstance eventInstance;
    public Transform sourceTransform;
    public string name;
    public bool hasTransform;
    public bool markedForRemoval = false;
    public bool maintained
    {
        get { return maintainFrames > -1; }
    }
    public int maintainFrames;
    public int currentMaintainFrames;
    public bool maintainDuringPause;
    public bool force;

    /// <summary>
    /// Debug text; it queries the instance's paused state and prints null for a missing transform.
    /// </summary>
    public override string ToString()
    {
        eventInstance.getPaused(out bool paused);
        string pvar = "Paused: " + paused;
        string mvar = "DuringPause: " + this.maintainDuringPause;

        string nvar = "Name:" + name;
        string pos = sourceTransform != null ? sourceTransform.position.ToString() : "null";
        string gameObj = sourceTransform != null ? sourceTransform.gameObject.ToString() : "null";

        return nvar + " " + pvar + " " + mvar + " " + "Position:" + pos + " " + "GameObject:" + gameObj;
    }
}
