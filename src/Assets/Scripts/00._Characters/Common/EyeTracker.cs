/*
 * Each LateUpdate, and in the editor as well, aims the eyes by writing a look direction, pupil
 * dilation and pupil jitter into one material slot of the eye renderer through a property block.
 * The aim point is targetTransform when set. Otherwise it is a blend of the eye target and
 * headTarget. Awake must create the block before the first update.
 */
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

    public Transform targetTransform;
    public Vector3 headTarget;
    public float headStrength;
    public float blinkStrength;

    public void Awake()
    {
        mpb = new MaterialPropertyBlock();
    }

    public void LateUpdate()
    {
        ForceLookAtTarget();
    }

    // Points the pupils at the target (else between the eye target and the head's look target) through the eye material.
    public void ForceLookAtTarget()
    {
        if (eyeMeshRenderer == null)
            return;
        // When there is no eye target, the fallback is one unit ahead of the eyes. headStrength 0
        // keeps that point, 1 uses headTarget and 0.5 aims halfway between them.
        Vector3 target = targetTransform != null ? targetTransform.position : Vector3.Lerp(eyeTarget != null ? eyeTarget.position : transform.position + transform.forward, headTarget, headStrength);
        // The slot's current block is read first, so properties set on it elsewhere are written
        // back along with these.
        eyeMeshRenderer.GetPropertyBlock(mpb, materialIndex);
        // The direction is converted into the eyes' local space and scaled by weight. For example,
        // a target straight ahead with weight 0.5 gives (0, 0, 0.5).
        mpb.SetVector(eyeTrackString, transform.InverseTransformDirection((target - transform.position).normalized) * weight);
        mpb.SetFloat(pupilDilationString, pupilDilation);
        mpb.SetFloat(pupilJitterString, pupilJitter);
        eyeMeshRenderer.SetPropertyBlock(mpb, materialIndex);
        cachedDilation = pupilDilation;
        cachedJitter = pupilJitter;
        dirty = false;
    }
}
