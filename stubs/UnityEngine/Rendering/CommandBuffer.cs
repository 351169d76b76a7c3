// Stand-in for the Unity engine (UnityEngine.Rendering): CommandBuffer, RenderTargetIdentifier, BuiltinRenderTextureType — commands are recorded, never executed.
using System.Collections.Generic;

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
        internal readonly List<(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material material, int pass)> m_Blits = new List<(RenderTargetIdentifier, RenderTargetIdentifier, Material, int)>();
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass = -1) => m_Blits.Add((source, dest, mat, pass));
    }
}
