/*
 * One-shots go straight to the AudioManager, while each looping event lives as its own
 * FmodIndividualEmitter component on the source object. StartLoopOneShot skips a path that already
 * has an emitter there, so repeated starts do not stack. StopLoopOneShot destroys the matching
 * emitters, and their OnDestroy fades out and releases the instance. For the same reason,
 * destroying the source object also stops its loops.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

// One-shots and loops that sound from an object; a loop lives in an FmodIndividualEmitter on it.
public static class FmodManager
{
    public static void DoOneShot(string path, GameObject source)
    {
        AudioManager.PlayOneShot(path, source);
    }

    public static void StartLoopOneShot(string path, GameObject source)
    {
        foreach (FmodIndividualEmitter e in source.GetComponents<FmodIndividualEmitter>())
            if (e.eventID == path)
                return;
        source.AddComponent<FmodIndividualEmitter>().Play(path);
    }

    public static void StopLoopOneShot(string path, GameObject source)
    {
        foreach (FmodIndividualEmitter e in source.GetComponents<FmodIndividualEmitter>())
            if (e.eventID == path)
                Object.Destroy(e);
    }
}

public class FmodIndividualEmitter : MonoBehaviour
{
    public string eventID;
    public EventInstance eventInstance;

    public void Play(string path)
    {
        eventID = path;
        eventInstance = RuntimeManager.CreateInstance(AudioManager.GetEventPath(path));
        RuntimeManager.AttachInstanceToGameObject(eventInstance, transform);
        eventInstance.start();
    }

    public void OnDestroy()
    {
        eventInstance.stop(STOP_MODE.ALLOWFADEOUT);
        eventInstance.release();
    }
}
