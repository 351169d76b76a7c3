/*
 * An Item whose ObtainItem reloads the game scenes through the assigned LevelManager.
 */
using UnityEngine;
using NaughtyAttributes;
using TAM.Funkit;
using UnityEngine.UI;

public class DebugAltSceneChanger : Item
{
    public LevelManager levelManager;

    public override void ObtainItem()
    {
        levelManager.ReloadGameScenes();
    }
}
