using UnityEngine;

// While state is on, the player stepping on it makes its point the level's active spawn
public class SetSpawnPoint : MonoBehaviour
{
    public RespawnSpawnPoint spawnPoint;
    public bool state = true;

    public void OnTriggerEnter(Collider other)
    {
        if (state && other.CompareTag("Player")) LevelManager.SetActiveSpawn(spawnPoint);
    }
}
