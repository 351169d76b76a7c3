using Cinemachine;
using ScriptableData;
using UnityEngine;

public class AreaZoneNC : AreaZone
{
    public FMOD.Studio.EventInstance musicInstance;
    public int muteParamValue;

    public string loopParam = "Loop";
    public string[] stopLoops;

    public static string currentAreaMusic;

    public void OnEnable()
    {
        movingObjects.BecomeAreaTriggerNC(this);
        NESTCamera nestCam = getCurrentSurfaceCam();
        if (!nestCam || nestCam.area != outAreaTo)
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
            TryStopMusic(mss.level);
        }
    }

    public void TestAreaZoneEntered(AreaZone zone)
    {
        if (zone != this)
        {
            return;
        }
        if (outAreaTo == globalStats.levels[MoonSnailShell.me.currentIndex])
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
        }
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
        }
    }

    public override void StartMusic()
    {
        currentAreaMusic = outAreaStopMusicName;
        NESTCamera nestCam = getCurrentSurfaceCam();
        if (AudioManager.GetParameter("Level_INDEX") == 0 || (nestCam && nestCam.area == outAreaFrom))
        {
            musicInstance = AudioManager.PlayOneShotSource("event:/Environment/area_music/enter_" + outAreaStopMusicName);
        }
        else if (movingObjects.tryGetAreaZone == this)
        {
            musicInstance = AudioManager.CreateInstance("event:/Environment/area_music/loop-loops/" + outAreaStopMusicName);
            SetLoopParam();
            musicInstance.start();
        }
    }

    public void SetLoopParam()
    {
        int value = 0;
        if (!musicInstance.isValid())
        {
            Debug.Log("Setting up loop param for area zone over invalid event instance for " + outAreaStopMusicName + " at " + DebugExtra.FullPath(gameObject));
            return;
        }
        switch (Level.currentRun.currentLevel.savedPath)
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
        if (MoonSnailShell.me.currentIndex == 0)
        {
            value = 0;
        }
        musicInstance.setParameterByName(loopParam, value);
    }
}
