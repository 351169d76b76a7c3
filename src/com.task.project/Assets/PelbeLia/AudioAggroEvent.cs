using UnityEngine;

public partial class AudioAggroEvent
{
    public GameObject gizmoObject;

    public string name => (source != null ? source.name + " " : "") + eventType;
    public Vector3 position => sourcePosition;
    public float radius => defaultRadius;

    // the volume steps are the distances the sound carries
    public static float GetDefaultSoundRadius(Volume volume) => (float)volume;
}
