/*
 * Keeps the area's inventories, world point and scene name; UpdateScene records the new scene's
 * name, and the active scene is the fallback before any update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class AreaManager
{
    public static bool inPauseTransition;
    public List<int> inventory = new List<int> { 0 };
    public List<int> scotchInventory = new List<int>();
    public int worldPoint;
    public int worldPointCheckpointInScene;
    public bool spawnedAtMasterSave;
    public string currentScene;

    public void UpdateScene(Scene oldScene, Scene newScene)
    {
        currentScene = newScene.name;
    }

    public string GetCurrentScene()
    {
        // currentScene is null until UpdateScene runs.
        return currentScene ?? SceneManager.GetActiveScene().name;
    }
}
