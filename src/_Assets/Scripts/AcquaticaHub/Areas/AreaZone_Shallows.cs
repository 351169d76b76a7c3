using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AreaZone_Shallows : AreaZone {
    public string spookyMusic = "Shallows_SpookyMusic";
    public bool enableOnlyDuringSpookyTime = false;
    public bool disableDuringSpookyTime = false;

    public override void EnterZone() {
        TriggerEntities();
        if ((movingObjects.area == outAreaFrom && spookyTime && globalStats.archived[globalStats.levels.IndexOf(outAreaTo)]) || (movingObjects.area == outAreaTo && movingObjects.nest.shellSet && Level.currentRun.currentLevel == outAreaFrom.data && (spookyTime || Level.debug.map))) {
            if ((movingObjects.area == outAreaTo) && spookyTime) {
                outAreaFrom.concealIslandSpookySidekick = false;
                StopMusic();
                FMOD.Studio.EventInstance event_ = AudioManager.PlayOneShotSource("event:/Environment/" + spookyMusic + "_END");
                event_.setParameterByName("Reflected_Torch", 0);
                event_.setParameterByName("Reflected_Look", 0);
                event_.setParameterByName("Reflected_All", 0);

                if (Level.currentRun.currentLevel == outAreaFrom.data)
                {
                    Achievements.Unlock("Shallows_SpookySidekicks");
                }
            }

            if (disableDuringSpookyTime && spookyTime)
            {
                return;
            }
            if (enableOnlyDuringSpookyTime && !spookyTime)
            {
                return;
            }

            if (!outAreaTo_static && (outAreaTo.collapsable || globalStats.levelProgress[globalStats.levels.IndexOf(outAreaTo)] < 0.9f))
            {
                if (AreaZone.outAreaOld != outAreaFrom || globalStats.previousLevel != outAreaTo)
                {
                    StopMusic();
                }
                outAreaOld = outAreaTo;
                AudioManager.SetParameter("Level_INDEX", (float)globalStats.levels.IndexOf(outAreaTo));
            }
        }
    }

    public override void StartMusic()
    {
        currentAreaMusic = outAreaTo.stopMusicName;
        if (!Level.currentRun)
        {
            Debug.LogWarning("Uh oh -- looks like an area zone tried to start music with no active run? Wtf??");
            return;
        }
        if ((movingObjects.area == outAreaFrom && spookyTime && globalStats.archived[globalStats.levels.IndexOf(outAreaTo)]) || (movingObjects.area == outAreaTo && movingObjects.nest.shellSet && Level.currentRun.currentLevel == outAreaFrom.data && (spookyTime || Level.debug.map))) {
            if (disableDuringSpookyTime && spookyTime)
            {
                return;
            }
            if (enableOnlyDuringSpookyTime && !spookyTime)
            {
                return;
            }

            if (MoonSnailShell.me)
            {
                MoonSnailShell.me.areaZone = this;
            }
            if (AudioManager.GetParameter("Level_INDEX") == 0 || (movingObjects.area == outAreaFrom && AudioManager.GetParameter("Level_INDEX") == globalStats.levels.IndexOf(outAreaFrom)))
            {
                AudioManager.PlayOneShot("event:/Environment/area_music/enter_" + outAreaTo.stopMusicName);
            }
            else if (movingObjects.tryGetAreaZone == this)
            {
                musicInstance = AudioManager.CreateInstance("event:/Environment/area_music/loop-loops/" + outAreaTo.stopMusicName);
                if (!spookyPlaying)
                {
                    musicInstance.start();
                }
            }
        }
    }

    public bool spookyTime => Level.currentRun && outAreaFrom.data == Level.currentRun.currentLevel && Level.currentRun.currentTripTime > 60.0f * (Level.currentRun.timerStarted ? 15.0f : 10.0f);
}
