/*
 * Feeds FMOD the combat weight, keeps a single postprocessing snapshot instance, remembers and
 * restores level music, and makes positioned event instances wrapped in AudioObject. LateUpdate
 * calls Update and then UpdateLoops, so both run after other scripts' Update. Awake stores this
 * object as the shared instance.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public partial class AudioManager : MonoBehaviour
{
    // The sum of the combat weights of the enemies fighting the player, read by FMOD as "CombatMusicWeight"
    public static int combatMusicWeight;
    public static string capturedMusicName = "";
    public int liquidLayer = 4;

    public void Awake()
    {
        instance = this;
    }

    public void LateUpdate()
    {
        Update();
        UpdateLoops();
    }

    public static void DynamicMixCheck()
    {
        // Destroyed enemies are pruned first so their weight stops counting.
        combatAudioObjects.RemoveAll(e => e == null);
        combatMusicWeight = 0;
        foreach (Enemy e in combatAudioObjects)
            combatMusicWeight += Mathf.Max(0, e.combatMusicWeight);
        SetParameter("CombatMusicWeight", combatMusicWeight);
    }

    // The mix snapshot of the place the player is in: Postprocessing picks it by name, UpdateSnapshot switches it on or off
    public static EventInstance postprocessingSnapshot;

    public static void Postprocessing(string name)
    {
        // The old snapshot fades out and is released before a new one is made, so only the newest
        // is held and UpdateSnapshot acts on it.
        postprocessingSnapshot.stop(STOP_MODE.ALLOWFADEOUT);
        postprocessingSnapshot.release();
        // A name such as "Cave" becomes the path "snapshot:/Cave".
        postprocessingSnapshot = RuntimeManager.CreateInstance("snapshot:/" + name);
    }

    public static void UpdateSnapshot(bool active)
    {
        // Starting does not release the instance, so it can be stopped and started again.
        if (active) postprocessingSnapshot.start();
        else postprocessingSnapshot.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public static void CaptureMusic()
    {
        capturedMusicName = currentMusicName;
    }

    public static void ResetToCurrentLevelMusic()
    {
        // A current zone's music takes priority; the captured name is used only when there is no
        // zone.
        if (AreaZone.currentZone != null)
            AreaZone.StartCurrentMusic();
        else
            StartAreaMusic(capturedMusicName);
    }

    // Stops every playing instance of the event
    public static void StopEvent(string path)
    {
        // GetEventPath turns the short name into the full event path before the lookup.
        RuntimeManager.GetEventDescription(GetEventPath(path)).getInstanceList(out EventInstance[] instances);
        foreach (EventInstance i in instances)
            i.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public static IEnumerator PlaySoundDelayed(EventInstance sound, float delay)
    {
        yield return new WaitForSeconds(delay);
        sound.start();
        // Released right after start, so FMOD frees it once it finishes; the caller must not use
        // the instance afterwards.
        sound.release();
    }

    public AudioObject CreateAudioObject(string path, Vector3 pos, Transform parent, bool play = false)
    {
        AudioObject ao = new AudioObject { eventInstance = CreateInstance(GetEventPath(path)) };
        ao.eventInstance.set3DAttributes(pos.To3DAttributes());
        if (parent != null)
            RuntimeManager.AttachInstanceToGameObject(ao.eventInstance, parent);
        // When play is false the caller must call Play later, which also releases the instance.
        return play ? ao.Play() : ao;
    }

    public AudioObject SpawnAudioObjectFromBank(string path, Vector3 pos, Transform parent, bool play = true)
    {
        return CreateAudioObject(path, pos, parent, play);
    }
}

// One sound placed in the world, set up before it plays
public class AudioObject
{
    public EventInstance eventInstance;

    public AudioObject SetPitch(float pitch)
    {
        eventInstance.setPitch(pitch);
        return this;
    }

    public AudioObject RandomizePitch(float min, float max)
    {
        return SetPitch(Random.Range(min, max));
    }

    public AudioObject Play()
    {
        if (AudioManager.canPlayOneShots)
            eventInstance.start();
        // Release runs even when one-shots are blocked, so a blocked sound is freed without ever
        // playing.
        eventInstance.release();
        return this;
    }
}
