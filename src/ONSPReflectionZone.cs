/*
 * Drives a post-processing effect that draws depth fog over the camera image. It takes the
 * property sheet for the hidden "Depth Fog" shader, copies every fog and mask setting from
 * DepthFogPPSSettings into it, and then blits the source to the destination with shader pass 0.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public sealed class DepthFogPPSRenderer : PostProcessEffectRenderer<DepthFogPPSSettings> {
	public override void Render(PostProcessRenderContext context) {
		PropertySheet sheet = context.propertySheets.Get(Shader.Find("Hidden/SC/Depth Fog"));
		sheet.properties.SetFloat("_DepthFogEnabled", settings.DepthFogEnabled.value);
		sheet.properties.SetFloat("_DepthFogDepth", settings.DepthFogDepth.value);
		// Both colors are converted with .linear before upload, so the shader gets linear-space
		// color values, not the gamma values held in the settings.
		sheet.properties.SetColor("_DepthFogColor", settings.DepthFogColor.value.linear);

		sheet.properties.SetFloat("_DepthFogMaskEnabled", settings.DepthFogMaskEnabled.value);
		sheet.properties.SetColor("_DepthFogMaskColor", settings.DepthFogMaskColor.value.linear);	
		sheet.properties.SetFloat("_DepthFogMaskMix", settings.DepthFogMaskMix.value);
		sheet.properties.SetFloat("_DepthFogMaskDepth", settings.DepthFogMaskDepth.value);
		sheet.properties.SetFloat("_DepthFogMaskThickness", settings.DepthFogMaskThickness.value);


		context.command.BlitFullscreenTriangle(context.source, context.destination, sheet, 0);
	}
}
