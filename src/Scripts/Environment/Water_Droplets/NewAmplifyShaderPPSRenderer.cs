/*
 * Post-processing renderer that blits the source to the destination through the water droplets
 * settings' material, using pass 0.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public sealed class NewAmplifyShaderPPSRenderer : PostProcessEffectRenderer<WaterDropletsPPS> {

	public override void Render(PostProcessRenderContext context)
	{
		context.command.BlitFullscreenTriangle(context.source, context.destination, settings.material, 0);
	}
}
