/*
 * This part of EntityView holds cached references, timing and intensity fields, and shader
 * property names. It also has two tinting helpers that write through a MaterialPropertyBlock.
 * StayCold reads its previous values back from that shared block, so repeated calls ease the cold
 * look in gradually.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Playables;
public partial class EntityView : MonoBehaviour
{
    public Entity entityCache;
    public Enemy enemyCache;
    public bool hasTriedGetEntity;
    public bool hasTriedGetEntityAsEnemy;
    public Renderer[] renderers;
    public List<EventInstance> currentOneShots;
    public const int ONESHOTCACHEMAXSIZE = 20;
    [SerializeField]
    public bool isFMODVariant;
    [SerializeField]
    [ShowIf("isFMODVariant")]
    public int FMODVariantParam;
    /// <summary>
    /// Shared property block. StayCold reads back from it, so values carry over between calls.
    /// </summary>
    public MaterialPropertyBlock _mpb;
    public bool isDirty;
    /// <summary>
    /// Shader property and keyword names used with the property block.
    /// </summary>
    public const string Keyword = "_EMISSION";
    public const string gradientScaleString = "_GradientScale";
    public const string gradientOffsetString = "_GradientOffset";
    public const string emissionColor = "_EmissionColor";
    public const string maskedEmissionColor = "_MaskedEmissionColor";
    public const string pulseIntensityString = "_PulseIntensity";
    public const string blorpIntensityString = "_Blorp";
    public Animator animatorCache;
    public bool _hasAnim;
    public bool hasTriedGetAnim;
    public Color startingEmissionColor;
    public EntityViewSFXOverride SFXOverride;
    public bool hasSFXOrigin;
    public int activeVFXIndex;
    public float recentVFXsimulationSpeed;
    public ParticleSystem[] vfx;
    public bool hasCachedCenterTop;
    public Vector3 cachedCenterTop;
    [NonSerialized]
    public bool entityVisible;
    [HideInInspector]
    public Material initMaterial;
    [HideInInspector]
    public float animatorSpeed;
    [HideInInspector]
    public float hitPauseAmount;
    public const float maxFlashIntensity = 1.1f;
    public float flashIntensity;
    public float flashIntensityDecayTime;
    public float throbIntensity;
    public float coldIntensity;
    public float pulseIntensity;
    public float maxPulseIntensity;
    public float blorpIntensity;
    public float blorpIntensityDecayTime;
    public float pulseIntensityDecayTime;
    public Color flashColor;
    public ViewDeathBehaviorOverride deathBehaviorOverride;
    public Transform SFXOrigin;
    [SerializeField]
    [ReadOnly]
    public StudioEventEmitter _fmodEmitter;
    public float defaultPerilDistance;

    public void StayOnFire()
    {
	    // Passes a small flash of 0.05 on each call.
	    SetFlash(0.05f);
    }
    public void StayCold(float coldness)
    {
	    // Moves 1.4% of the way toward the target each call. From 0 toward 1, one call gives
	    // 0.014, and about 49 calls reach roughly 0.5, so the speed depends on how often this is
	    // called.
	    _mpb.SetFloat("_Cold",Mathf.Lerp(_mpb.GetFloat("_Cold"), coldness, 0.014f));
	    // The tint eases toward (0.65, 1, 1) at 6% per call. The Color converts to a Vector4 with
	    // alpha 1.
	    _mpb.SetVector("_AOColor", Vector4.Lerp(_mpb.GetVector("_AOColor"), new Color(0.65f, 1f, 1f), 0.06f));
	    
	    // Fetched on every call, and covers this object and all active children.
	    SkinnedMeshRenderer[] r = GetComponentsInChildren<SkinnedMeshRenderer>();
	    for (int i = 0; i < r.Length; i++)
	    {
		    if (r[i] == initMaterial) continue;
			r[i].SetPropertyBlock(_mpb);
	    }
    }
}
