using UnityEngine;

[ExecuteInEditMode]
public class EyeTracker : MonoBehaviour {
    public NPC npc;
    public Transform eyeTarget;
    public Renderer eyeMeshRenderer;
    public int materialIndex;
    public string eyeTrackString;
    public string pupilDilationString;
    public string pupilJitterString;

    public MaterialPropertyBlock mpb;
    public float weight;

    [Range(0.3f, 1)] public float pupilDilation;
    [Range(0, 1f)] public float pupilJitter;

    public float cachedDilation;
    public float cachedJitter;

    public bool dirty;
}
