using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

// The lighting grade of a depth: exposure, lift and gain, shadow colour
[Serializable]
public sealed class LightingPPS : PostProcessEffectSettings
{
    public FloatParameter intensity = new FloatParameter { value = 1f };
    public FloatParameter exposure = new FloatParameter { value = 0f };
    public ColorParameter shadowsColor = new ColorParameter { value = Color.black };
    public Vector4Parameter liftAndGain = new Vector4Parameter { value = new Vector4(0f, 0f, 1f, 1f) };
    public Vector4 liftAndGainDebug = new Vector4(0f, 0f, 1f, 1f);
}
