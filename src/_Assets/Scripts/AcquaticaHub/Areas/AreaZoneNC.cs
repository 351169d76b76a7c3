/*
 * Runs area music for zones that register themselves with the shared MovingObjects list while
 * enabled. StartMusic either plays an entry cue or, when this zone is the registered current zone,
 * creates a loop instance whose loop parameter comes from the loaded level name. StopMusic,
 * pausing and unpausing then act on that stored instance through FMOD parameters. The static
 * currentAreaMusic records whose music last started, and TryStopMusic leaves the music alone while
 * it still names this zone's music.
 */
using System.Collections.Generic;
using Cinemachine;
using ScriptableData;
using UnityEngine;

public class AreaZoneNC : AreaZone
{
    public FMOD.Studio.EventInstance musicInstance;
    public int muteParamValue;

    public string loopParam = "Loop";
    public string[] stopLoops;

    /// <summary>
    /// Shared by every AreaZoneNC; StartMusic writes it and TryStopMusic reads it.
    /// </summary>
    public static string currentAreaMusic;

    public string outAreaStopMusicName;
    public bool musicPaused;
    public MovingObjects movingObjects { get { return MovingObjects.instance; } }

    public void OnEnable()
    {
        movingObjects.BecomeAreaTriggerNC(this);
        Level nestCam = Level.instance;
        // Music is paused on enable only when the loaded level is this zone's exit level.
        if (!nestCam || nestCam != outAreaTo)
        {
            return;
        }
        TryPauseMusic();
    }

    public void OnDisable()
    {
        movingObjects.TryLoseAreaZone();
        TryUnpauseMusic();
    }

    public void StopMusic()
    {
        if (musicInstance.isValid())
        {
            musicInstance.setParameterByName("Level_EXIT", 1);
            // A paused zone still sends the exit parameter but skips the audible exit cue.
            if (!musicPaused)
            {
                AudioManager.PlayOneShot("event:/Environment/area_music/exit_" + outAreaStopMusicName);
            }
        }
    }

    public void TryStopMusic(Level level)
    {
        if (level == outAreaTo && (currentAreaMusic != outAreaStopMusicName))
        {
            StopMusic();
        }
    }

    public void EnteredMSS(MoonSnailShell mss)
    {
        if (mss.areaZone == this)
        {
            TryStopMusic(mss.mssCollectable.level);
        }
    }

    public void TestAreaZoneEntered(AreaZone zone)
    {
        if (zone != this)
        {
            return;
        }
        // Goes on only when the last activated moon snail shell's level is this zone's exit level;
        // TryStopMusic then decides by currentAreaMusic alone.
        if (outAreaTo == MoonSnailShell.lastActivatedMSS.mssCollectable.level)
        {
            TryStopMusic(outAreaTo);
        }
    }

    public void ExitedMSS(MoonSnailShell mss)
    {
        if (mss.areaZone == this && !musicPaused)
        {
            StopMusic();
        }
    }

    public void TryPauseMusic()
    {
        if (musicInstance.isValid())
        {
            musicInstance.setParameterByName("muted", muteParamValue);
            musicPaused = true;
        }
        // The loop-end cues play even when there is no valid music instance.
        if (stopLoops.Length > 0)
        {
            for (int i = 0; i < stopLoops.Length; i++)
            {
                AudioManager.PlayOneShot("event:/Environment/area_music/loop-ends/" + stopLoops[i]);
            }
        }
    }

    public void TryUnpauseMusic()
    {
        if (musicInstance.isValid())
        {
            musicInstance.setParameterByName("muted", 0);
            musicPaused = false;
        }
    }

    public override void StartMusic()
    {
        currentAreaMusic = outAreaStopMusicName;
        Level nestCam = Level.instance;
        // A Level_INDEX of 0, or standing in the entry level, plays the entry cue; otherwise the
        // loop starts only if this is the current registered zone.
        if (AudioManager.GetParameter("Level_INDEX") == 0 || (nestCam && nestCam == outAreaFrom))
        {
            musicInstance = AudioManager.PlayOneShotSource("event:/Environment/area_music/enter_" + outAreaStopMusicName);
        }
        else if (movingObjects.tryGetAreaZone == this)
        {
            musicInstance = AudioManager.CreateInstance("event:/Environment/area_music/loop-loops/" + outAreaStopMusicName);
            // Set before start() so the first playback already carries the value.
            SetLoopParam();
            musicInstance.start();
        }
    }

    public void SetLoopParam()
    {
        int value = 0;
        if (!musicInstance.isValid())
        {
            Debug.Log("Setting up loop param for area zone over invalid event instance for " + outAreaStopMusicName + " at " + gameObject.GetPath());
            return;
        }
        // Example: ToxicShallows gives 3; a level name not listed leaves 0.
        switch (Level.instance.levelName)
        {
            case "AbyssalGarden":
                value = 1;
                break;
            case "DwellingUnderwater":
                value = 2;
                break;
            case "ToxicShallows":
                value = 3;
                break;
            case "SealedPathways":
                value = 4;
                break;
            case "GardensUnseen":
                value = 5;
                break;
            case "CracksInTheArchitecture":
                value = 6;
                break;
            case "CorpseCity":
                value = 7;
                break;
        }
        // A last activated shell numbered 0 forces the value to 0 for any level.
        if (MoonSnailShell.lastActivatedMSS.mssNumber == 0)
        {
            value = 0;
        }
        musicInstance.setParameterByName(loopParam, value);
    }
}

//Which area-trigger zones are live, and the one the player stands in
public class MovingObjects
{
    public static MovingObjects instance = new MovingObjects();
    public List<AreaZoneNC> areaTriggers = new List<AreaZoneNC>();

    public AreaZone tryGetAreaZone
    {
        get
        {
            // Returns the global current zone only if it is an AreaZoneNC still in the list;
            // otherwise null.
            return AreaZone.currentZone is AreaZoneNC zone && areaTriggers.Contains(zone) ? zone : null;
        }
    }

    public void BecomeAreaTriggerNC(AreaZoneNC zone)
    {
        if (!areaTriggers.Contains(zone)) areaTriggers.Add(zone);
    }

    public void TryLoseAreaZone()
    {
        // Drops destroyed zones and those no longer active and enabled.
        areaTriggers.RemoveAll(z => !z || !z.isActiveAndEnabled);
    }
}
