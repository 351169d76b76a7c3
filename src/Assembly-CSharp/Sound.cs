using FMODUnity;
using FMOD.Studio;

// The mix snapshot of the place the player is in: Postprocessing picks it by name, UpdateSnapshot switches it on or off.
public static class Sound
{
    public static EventInstance snapshot;

    public static void Postprocessing(string name)
    {
        snapshot.stop(STOP_MODE.ALLOWFADEOUT);
        snapshot.release();
        snapshot = RuntimeManager.CreateInstance("snapshot:/" + name);
    }

    public static void UpdateSnapshot(bool active)
    {
        if (active) snapshot.start();
        else snapshot.stop(STOP_MODE.ALLOWFADEOUT);
    }
}
