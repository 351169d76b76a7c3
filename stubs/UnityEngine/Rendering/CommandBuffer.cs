// Stand-in for the Unity engine (UnityEngine.Rendering): CommandBuffer, RenderTargetIdentifier, BuiltinRenderTextureType — no camera renders, so the commands have nothing to run on.
namespace UnityEngine.Rendering
{
    public enum BuiltinRenderTextureType { None = 0, CurrentActive = 1, CameraTarget = 2 }

    public struct RenderTargetIdentifier
    {
        public readonly BuiltinRenderTextureType type;
        public readonly int nameID;
        public readonly Texture texture;
        public override string ToString() => texture != null ? texture.name : nameID >= 0 ? $"NameID {nameID}" : type.ToString();
    }

    public class CommandBuffer
    {
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass = -1) { }
    }
}
