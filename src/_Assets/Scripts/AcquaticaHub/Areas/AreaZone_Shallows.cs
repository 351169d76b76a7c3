/*
 * Handles a shallows area zone whose music and level index change, and which switches to a spooky
 * ending once a run has lasted long enough in the entry level. EnterZone and StartMusic share the
 * same gate. Either the player stands in the entry level during spooky time with the exit level's
 * scene complete, or stands in the exit level with a shell while the entry level is loaded, in
 * spooky time or debug mode. Two flags then limit the zone to spooky time or keep it out of it.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AreaZone_Shallows : AreaZone {
    public string spookyMusic = "Shallows_SpookyMusic";
    public bool enableOnlyDuringSpookyTime = false;
    public bool disableDuringSpookyTime = false;
    public bool outAreaTo_static;
    public FMOD.Studio.EventInstance musicInstance;
    public static string currentAreaMusic;

    LevelData DataOf(Level l)
    {
        return WorldData.globalWorldData.GetDataFromLevel(l);
    }

    public void StopMusic()
    {
        if (musicInstance.isValid())
        {
            musicInstance.setParameterByName("Level_EXIT", 1);
            AudioManager.PlayOneShot("event:/Environment/area_music/exit_" + outAreaTo.stopMusicName);
        }
    }

    public override void EnterZone() {
        entered = true;
        if ((Level.instance == outAreaFrom && spookyTime && DataOf(outAreaTo).sceneComplete) || (Level.instance == outAreaTo && Player.instance.nest.shell && LevelDirector.instance.loadedLevel == outAreaFrom && (spookyTime || CrabFile.current.debugModeOn))) {
            // Reaching the exit level in spooky time ends the spooky sequence: the sidekick is
            // revealed, area music stops and the spooky end event starts with its three Reflected
            // parameters at 0.
            if ((Level.instance == outAreaTo) && spookyTime) {
                outAreaFrom.concealIslandSpookySidekick = false;
                StopMusic();
                FMOD.Studio.EventInstance event_ = AudioManager.PlayOneShotSource("event:/Environment/" + spookyMusic + "_END");
                event_.setParameterByName("Reflected_Torch", 0);
                event_.setParameterByName("Reflected_Look", 0);
                event_.setParameterByName("Reflected_All", 0);

                if (LevelDirector.instance.loadedLevel == outAreaFrom)
                {
                    AchievementManager.AddProgress("Shallows_SpookySidekicks");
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

            // Only a non-static exit level that collapses or is not yet complete updates
            // Level_INDEX; music stops first when the previous out area was not this entry level
            // or the index differs.
            if (!outAreaTo_static && (outAreaTo.collapsable || !DataOf(outAreaTo).sceneComplete))
            {
                if (AreaZone.outAreaOld != outAreaFrom || AudioManager.GetParameter("Level_INDEX") != DataOf(outAreaTo).worldIndex)
                {
                    StopMusic();
                }
                outAreaOld = outAreaTo;
                AudioManager.SetParameter("Level_INDEX", DataOf(outAreaTo).worldIndex);
            }
        }
    }

    public override void StartMusic()
    {
        // Set before the run check, so it changes even when StartMusic returns early.
        currentAreaMusic = outAreaTo.stopMusicName;
        if (CrabFile.current == null)
        {
            Debug.LogWarning("Uh oh -- looks like an area zone tried to start music with no active run? Wtf??");
            return;
        }
        if ((Level.instance == outAreaFrom && spookyTime && DataOf(outAreaTo).sceneComplete) || (Level.instance == outAreaTo && Player.instance.nest.shell && LevelDirector.instance.loadedLevel == outAreaFrom && (spookyTime || CrabFile.current.debugModeOn))) {
            if (disableDuringSpookyTime && spookyTime)
            {
                return;
            }
            if (enableOnlyDuringSpookyTime && !spookyTime)
            {
                return;
            }

            if (mss)
            {
                mss._az = this;
            }
            if (AudioManager.GetParameter("Level_INDEX") == 0 || (Level.instance == outAreaFrom && AudioManager.GetParameter("Level_INDEX") == DataOf(outAreaFrom).worldIndex))
            {
                AudioManager.PlayOneShot("event:/Environment/area_music/enter_" + outAreaTo.stopMusicName);
            }
            else if (currentZone == this)
            {
                musicInstance = AudioManager.CreateInstance("event:/Environment/area_music/loop-loops/" + outAreaTo.stopMusicName);
                // In spooky time the loop is created but not started.
                if (!spookyTime)
                {
                    musicInstance.start();
                }
            }
        }
    }

    public bool spookyTime
    {
        get
        {
            // Example: without time attack, spooky time begins after 600 seconds of run time in
            // the entry level; with time attack, after 900.
            return CrabFile.current != null && LevelDirector.instance.loadedLevel == outAreaFrom && CrabFile.current.timeInRun > 60.0f * (CrabFile.current.timeAttack.isOn ? 15.0f : 10.0f);
        }
    }
}
