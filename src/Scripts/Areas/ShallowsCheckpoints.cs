/*
 * Chooses where a level spawns the player, based on whether the save data shows the Shallows were
 * entered. OnEnable writes slot 0 of the level manager's customSpawnPoints and activates the
 * matching gate. OnDisable clears the list and hides both gates when there is no current save file
 * or the level loaded from one. SetSpawnPoints fills the references by hand: it finds the level
 * manager, points slot 0 at the shallows point and reads each gate from its world point's
 * LoadingZone. SaveTriggerZone reads the two world points from here.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.Audio;
using FMODUnity;

public class ShallowsCheckpoints : MonoBehaviour
{
    public LevelManager levelManager;
    [FormerlySerializedAs("thresholdSpawnPoint")]
    public WorldPoint thresholdWorldPoint;
    public LoadingZone thresholdGate;

    [FormerlySerializedAs("shallowsSpawnPoint")]
    public WorldPoint shallowsWorldPoint;
    public LoadingZone shallowsGate;

    public void OnEnable()
    {
        if (Application.isPlaying)
        {
            // Only slot 0 is written below, yet setup is rejected unless the list holds at least
            // two entries.
            if (levelManager == null || levelManager.customSpawnPoints == null || levelManager.customSpawnPoints.Length < 2)
            {
                Debug.LogError("Shallows checkpoint's reference to level manager or to custom spawn points list is null!");
                return;
            }

            // With no current save file, or before EnteredShallows is unlocked, the level starts
            // at the threshold point with the threshold gate open.
            if ((CrabFile.current == null || !SaveDataMgr.data[ProgressData.ShallowsProgress.EnteredShallows].unlocked))
            {
                levelManager.customSpawnPoints[0] = thresholdWorldPoint.transform;
                thresholdGate.gameObject.SetActive(true);
            }
            else
            {
                levelManager.customSpawnPoints[0] = shallowsWorldPoint.transform;
                shallowsGate.gameObject.SetActive(true);
            }
        }
    }
    public void OnDisable()
    {

        if (Application.isPlaying && (CrabFile.current == null || levelManager.loadType == LevelManager.LoadType.SaveFile))
        {
            // The list is set to null, so a later OnEnable hits the null check above, logs the
            // error and leaves the spawn points alone.
            levelManager.customSpawnPoints = null;
            thresholdGate.gameObject.SetActive(false);
            shallowsGate.gameObject.SetActive(false);
        }
    }

    public void SetSpawnPoints()
    {
        levelManager = FindObjectOfType<LevelManager>();
        levelManager.customSpawnPoints[0] = shallowsWorldPoint.transform;

        shallowsGate = shallowsWorldPoint.GetComponent<LoadingZone>();
        thresholdGate = thresholdWorldPoint.GetComponent<LoadingZone>();
    }
}
