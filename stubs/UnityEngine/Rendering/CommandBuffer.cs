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
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { this.type = type; nameID = -1; texture = null; }
        public RenderTargetIdentifier(int nameID) { type = BuiltinRenderTextureType.None; this.nameID = nameID; texture = null; }
        public RenderTargetIdentifier(string name) : this(Shader.PropertyToID(name)) { }
        public RenderTargetIdentifier(Texture tex) { type = BuiltinRenderTextureType.None; nameID = -1; texture = tex; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(string name) => new RenderTargetIdentifier(name);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
        public override string ToString() => texture != null ? texture.name : nameID >= 0 ? $"NameID {nameID}" : type.ToString();
    }

    public class CommandBuffer
    {
        internal readonly List<(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material material, int pass)> m_Blits = new List<(RenderTargetIdentifier, RenderTargetIdentifier, Material, int)>();
        public string name { get; set; } = "";
        public int blitCount => m_Blits.Count;
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => m_Blits.Add((source, dest, null, -1));
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass = -1) => m_Blits.Add((source, dest, mat, pass));
        public void Clear() => m_Blits.Clear();
    }
}
