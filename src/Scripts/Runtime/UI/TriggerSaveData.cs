/*
 * A coroutine waits one frame, then moves the player to trainExitPosition and clears the on-train
 * flag.
 */
using System.Collections;
using UnityEngine;

public class TriggerSaveData : MonoBehaviour
{
    public Vector3 trainExitPosition;

    public IEnumerator RestorePlayerFromTrain()
    {
        yield return null;
        Player.instance.transform.position = trainExitPosition;
        LoadScene.playerIsOnTrain = false;
    }
}
