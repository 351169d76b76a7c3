/*
 * Post-processing settings drawn by NewAmplifyShaderPPSRenderer after the stack, with a screen
 * texture parameter and a material; the final true allows the effect in the scene view.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Attributes = UnityEngine.Rendering.PostProcessing.PostProcessAttribute;

[Serializable]
[PostProcess(typeof(NewAmplifyShaderPPSRenderer), PostProcessEvent.AfterStack, "WaterDropletsPPS", true)]public sealed class WaterDropletsPPS : PostProcessEffectSettings 
{
	[Tooltip("Screen")]
	public	TextureParameter	_MainTex	= new TextureParameter	{ };
	public Material material;
}
