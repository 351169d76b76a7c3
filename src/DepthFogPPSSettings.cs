/*
 * Depth-fog settings registered with the post-processing stack under "SC/Depth Fog", drawn by
 * DepthFogPPSRenderer before the built-in stack effects. The fog and mask values are stack
 * parameters, so volumes can override and blend them. The nested serializable classes for
 * lighting, caustics, fog and world zones are not stack parameters, so volumes don't blend them.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(DepthFogPPSRenderer), PostProcessEvent.BeforeStack, "SC/Depth Fog")]
public sealed class DepthFogPPSSettings : PostProcessEffectSettings
{
    /// <summary>
    /// On/off switches are stored as floats: the fog starts on at 1 and the mask starts off at 0.
    /// </summary>
    public FloatParameter DepthFogEnabled = new FloatParameter { value = 1f };
    public FloatParameter DepthFogDepth = new FloatParameter { value = 0f };
    public ColorParameter DepthFogColor = new ColorParameter { value = Color.blue };
    public FloatParameter DepthFogMaskEnabled = new FloatParameter { value = 0f };
    public ColorParameter DepthFogMaskColor = new ColorParameter { value = Color.black };
    public FloatParameter DepthFogMaskMix = new FloatParameter { value = 0f };
    public FloatParameter DepthFogMaskDepth = new FloatParameter { value = 0f };
    public FloatParameter DepthFogMaskThickness = new FloatParameter { value = 1f };

    // The looks of one depth of the ocean, which LightController copies onto the camera's layer and the shaders
    public LightingPPS lighting;
    public BlurPPS blur;
    public Caustics caustics;
    public Fog fog;
    public Ambience ambience;
    public ReverbZone reverbZone;

    [Serializable]
    public class CausticsData
    {
        [Serializable] public struct VoronoiMask { public float height, depth; }

        /// <summary>
        /// Identity by default, which leaves the caustic projection untransformed until it is set.
        /// </summary>
        public Matrix4x4 matrix = Matrix4x4.identity;
        public Texture texture;
        public Color color = Color.white;
        public float tiling, distortion, speed, falloff, brightness, shallowsBias;
        public VoronoiMask voronoiMask;
        public Vector4 lightPos;
    }

    [Serializable]
    public class Caustics
    {
        public CausticsData data = new CausticsData();
        public float godRaysSpeed = 1f;
        public Color godRaysColor = Color.white;
    }

    [Serializable]
    public class Fog
    {
        public Color color = Color.blue;
        public float density;
    }

    // A box of the world with its own colours (Ambience) or its own reverb and plant colours (ReverbZone)
    [Serializable]
    public class Zone
    {
        public string scene;
        public Bounds bounds;

        /// <summary>
        /// False for a null position; otherwise true when the point lies within bounds.
        /// </summary>
        public bool InZone(Vector3? position)
        {
            return position.HasValue && bounds.Contains(position.Value);
        }
    }

    /// <summary>
    /// Ambience and ReverbZone add their values to the shared scene name and bounds, so each is
    /// tested with InZone.
    /// </summary>
    [Serializable]
    public class Ambience : Zone
    {
        public Color skyColor, skyHorizonColor, skyGroundColor, sandColor, grassColor, rockColor, rockFresnelColor, sandFresnelColor,
            sandShadowColor, yappHsvColor, algaeColorA1, algaeColorA2, algaeColorB1, algaeColorB2, fanWaterColor;
    }

    [Serializable]
    public class ReverbZone : Zone
    {
        public Color biome1color, biome1colorIntensity, currentSpeedMult;
        public float tideLineMult, tidalRange;
        /// <summary>
        /// volume starts at 1, while the other reverb values start at 0.
        /// </summary>
        public float decayTime, highCut, decayRatioHigh, dryLevel, wetLevel, volume = 1f;
    }
}
