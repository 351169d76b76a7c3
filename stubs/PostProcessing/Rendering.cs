// Stand-in for Post Processing v2 (UnityEngine.Rendering.PostProcessing): custom-effect renderer API (needs the engine's Shader, Material, Texture, CommandBuffer).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }

    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }
        public abstract void Render(PostProcessRenderContext context);
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command { get; set; }
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public PropertySheetFactory propertySheets { get; set; } = new PropertySheetFactory();
    }

    public sealed class PropertySheet
    {
        public MaterialPropertyBlock properties { get; }
        public Material material { get; }
        internal PropertySheet(Material material) { this.material = material; properties = new MaterialPropertyBlock(); }
    }

    public sealed class PropertySheetFactory
    {
        private readonly Dictionary<Shader, PropertySheet> sheets = new Dictionary<Shader, PropertySheet>();
        public PropertySheet Get(Shader shader)
        {
            if (shader == null) throw new ArgumentException("A property sheet needs a shader; none was given.");
            if (!sheets.TryGetValue(shader, out var sheet)) sheets[shader] = sheet = new PropertySheet(new Material(shader));
            return sheet;
        }
    }

    public static class RuntimeUtilities
    {
        /// <summary>
        /// A plain Blit is used, so clear is ignored and values set on the sheet's property block
        /// never reach the draw. The real method draws a fullscreen triangle with that block and
        /// clears the target when clear is true.
        /// </summary>
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass, bool clear = false)
            => cmd.Blit(source, destination, propertySheet.material, pass);

        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, Material material, int pass)
            => cmd.Blit(source, destination, material, pass);
    }
}
