using UnityEngine;

public partial class AudioAggroEvent
{
    public GameObject gizmoObject;

    public string name { get { return (source != null ? source.name + " " : "") + eventType; } }
    public Vector3 position { get { return sourcePosition; } }
    public float radius { get { return defaultRadius; } }

    // The volume steps are the distances the sound carries
    public static float GetDefaultSoundRadius(Volume volume)
    {
        return (float)volume;
    }
}
