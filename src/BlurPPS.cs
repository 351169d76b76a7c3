/*
 * Blur settings held as post-processing float parameters so volumes can override and blend them;
 * blurAmount and darkness default to 0, and the spacing, scale and threshold to 1.
 */
using System;
using UnityEngine.Rendering.PostProcessing;

// The depth-of-field blur of a depth
[Serializable]
public sealed class BlurPPS : PostProcessEffectSettings
{
    public FloatParameter focusPoint = new FloatParameter { value = 10f };
    public FloatParameter focusScale = new FloatParameter { value = 1f };
    public FloatParameter darkness = new FloatParameter { value = 0f };
    public FloatParameter brightnessThreshold = new FloatParameter { value = 1f };
    public FloatParameter blurAmount = new FloatParameter { value = 0f };
    public FloatParameter sampleSpacing = new FloatParameter { value = 1f };
}
