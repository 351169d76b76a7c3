using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(DepthFogPPSRenderer), PostProcessEvent.BeforeStack, "SC/Depth Fog")]
public sealed class DepthFogPPSSettings : PostProcessEffectSettings
{
    public FloatParameter DepthFogEnabled = new FloatParameter { value = 1f };
    public FloatParameter DepthFogDepth = new FloatParameter { value = 0f };
    public ColorParameter DepthFogColor = new ColorParameter { value = Color.blue };
    public FloatParameter DepthFogMaskEnabled = new FloatParameter { value = 0f };
    public ColorParameter DepthFogMaskColor = new ColorParameter { value = Color.black };
    public FloatParameter DepthFogMaskMix = new FloatParameter { value = 0f };
    public FloatParameter DepthFogMaskDepth = new FloatParameter { value = 0f };
    public FloatParameter DepthFogMaskThickness = new FloatParameter { value = 1f };
}
