/*
 * Pushes the scene's world number, level number and water source to FMOD as global parameters.
 */
using FMODUnity;
using UnityEngine;

public class MusicDirector : MonoBehaviour
{
    public static MusicDirector instance;
    public string waterSource;
    public int worldIndex;
    public int levelIndex;

    public void Awake()
    {
        instance = this;
    }

    public static void SetMusicCues()
    {
        // Needs an instance from Awake first. waterSource names the parameter that is set to 1.
        RuntimeManager.StudioSystem.setParameterByName("World", instance.worldIndex);
        RuntimeManager.StudioSystem.setParameterByName("Level", instance.levelIndex);
        RuntimeManager.StudioSystem.setParameterByName(instance.waterSource, 1);
    }
}
