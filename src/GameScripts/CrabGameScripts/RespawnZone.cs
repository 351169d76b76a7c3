/*
 * While the Player is inside, makes respawnPoint the active spawn and sets
 * GameManager.Rt_respawnFromFell; leaving clears both, passing null as the spawn.
 */
using NaughtyAttributes;
using UnityEngine;

public class RespawnZone : MonoBehaviour
{
    public RespawnSpawnPoint respawnPoint;
    [ReadOnly]public bool isActive;

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) {
            SetRespawnZone(true);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player")) {
            SetRespawnZone(false);
        }
    }

    public void SetRespawnZone(bool state)
    {
        GameManager.Rt_respawnFromFell = state;
        isActive = state;
        
        if(state)
            LevelManager.SetActiveSpawn(respawnPoint);
        else
            LevelManager.SetActiveSpawn(null);
    }
}
