/*
 * Registers itself as the static instance in Awake; loading and unloading scene commands only
 * flips sceneCommandsLoaded.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour
{
    public static DebugMenu instance;
    public bool sceneCommandsLoaded;

    public void Awake()
    {
        instance = this;
    }

    public void LoadSceneCommands()
    {
        sceneCommandsLoaded = true;
    }

    public void UnloadSceneCommands()
    {
        sceneCommandsLoaded = false;
    }
}
