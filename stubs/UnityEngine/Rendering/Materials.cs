// Stand-in for the Unity engine (UnityEngine): Shader, Material, MaterialPropertyBlock, Texture, Texture2D, RenderTexture, Sprite, Mesh — plain, in-memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAFloat = 20 }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    // Shader property values, by property id: float (SetFloat/SetInt), int (SetInteger), Vector4 (colours and vectors), Texture, Matrix4x4.
    static class ShaderValues
    {
        public static float F(Dictionary<int, object> d, int id) => d != null && d.TryGetValue(id, out var v) ? v is float f ? f : v is int i ? i : 0f : 0f;
        public static Vector4 V(Dictionary<int, object> d, int id) => d != null && d.TryGetValue(id, out var v) && v is Vector4 x ? x : default;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        Shader() { }
        // No shader assets exist here: every name resolves to one Shader object kept by name.
        public static Shader Find(string name)
        {
            // Every non-null name yields a Shader, created the first time it is asked for and then
            // reused by name; Unity's Shader.Find returns null when no shader of that name can be
            // found.
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out var s) || !s) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            name ??= "";
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(string name, float value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int id, float value) => s_Globals[id] = value;
        public static void SetGlobalColor(string name, Color value) => s_Globals[PropertyToID(name)] = (Vector4)value;
        public static void SetGlobalColor(int id, Color value) => s_Globals[id] = (Vector4)value;
        public static Color GetGlobalColor(string name) => ShaderValues.V(s_Globals, PropertyToID(name));
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int id, Texture value) => s_Globals[id] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalMatrix(int id, Matrix4x4 value) => s_Globals[id] = value;
        public static float GetGlobalFloat(string name) => ShaderValues.F(s_Globals, PropertyToID(name));
        public static float GetGlobalFloat(int id) => ShaderValues.F(s_Globals, id);
    }

    public class Material : Object
    {
        internal Renderer m_Owner;          // the renderer whose .material made this copy
        Dictionary<int, object> m_Props = new Dictionary<int, object>();
        HashSet<string> m_Keywords = new HashSet<string>();
        Material m_Self;                    // != this after a field-wise clone: the collections are then copied before use
        int m_Queue = -1;

        public Shader shader { get; set; }
        Material() { m_Self = this; }
        public Material(Shader shader) : this() { this.shader = shader; }
        public Material(Material source) : this()
        {
            shader = source.shader; name = source.name; m_Queue = source.m_Queue;
            m_Props = new Dictionary<int, object>(source.P); m_Keywords = new HashSet<string>(source.m_Keywords);
        }

        Dictionary<int, object> P
        {
            get
            {
                if (!ReferenceEquals(m_Self, this)) { m_Self = this; m_Props = new Dictionary<int, object>(m_Props); m_Keywords = new HashSet<string>(m_Keywords); }
                return m_Props;
            }
        }
        static int Id(string n) => Shader.PropertyToID(n);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        /// <summary>
        /// True only once a value has been set under this name on this material or its source;
        /// Unity's HasProperty answers whether the shader declares the property, even if no value
        /// was ever set.
        /// </summary>
        public bool HasProperty(string name) => P.ContainsKey(Id(name));
        public void SetFloat(string name, float value) => P[Id(name)] = value;
        public void SetFloat(int id, float value) => P[id] = value;
        public float GetFloat(string name) => ShaderValues.F(P, Id(name));
        public void SetInt(string name, int value) => P[Id(name)] = (float)value;
        public void SetColor(string name, Color value) => P[Id(name)] = (Vector4)value;
        public void SetColor(int id, Color value) => P[id] = (Vector4)value;
        public Color GetColor(string name) => ShaderValues.V(P, Id(name));
        public void SetVector(string name, Vector4 value) => P[Id(name)] = value;
        public void SetTexture(int id, Texture value) => P[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => P[Id(name)] = value;
        public void SetMatrix(int id, Matrix4x4 value) => P[id] = value;

        // Texture scale/offset live in "<name>_ST" as (scale.x, scale.y, offset.x, offset.y), as in Unity's shaders.
        Vector4 ST(string name) => P.TryGetValue(Id(name + "_ST"), out var v) && v is Vector4 st ? st : new Vector4(1f, 1f, 0f, 0f);
        public void SetTextureOffset(string name, Vector2 value) { var st = ST(name); st.z = value.x; st.w = value.y; P[Id(name + "_ST")] = st; }
        public void SetTextureScale(string name, Vector2 value) { var st = ST(name); st.x = value.x; st.y = value.y; P[Id(name + "_ST")] = st; }
        public Vector2 GetTextureScale(string name) { var st = ST(name); return new Vector2(st.x, st.y); }
    }

    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<int, object> m_Values = new Dictionary<int, object>();
        public void Clear() => m_Values.Clear();
        internal void CopyFrom(Dictionary<int, object> source)
        {
            m_Values.Clear();
            if (source != null) foreach (var kv in source) m_Values[kv.Key] = kv.Value;
        }
        static int Id(string n) => Shader.PropertyToID(n);
        public void SetFloat(string name, float value) => m_Values[Id(name)] = value;
        public float GetFloat(string name) => ShaderValues.F(m_Values, Id(name));
        public void SetColor(string name, Color value) => m_Values[Id(name)] = (Vector4)value;
        public void SetVector(string name, Vector4 value) => m_Values[Id(name)] = value;
        public Vector4 GetVector(string name) => ShaderValues.V(m_Values, Id(name));
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; }
        Texture2D() { }
        static Texture2D s_Black;
        // Unity's built-in 4x4 texture, all pixels (0,0,0,0).
        public static Texture2D blackTexture => s_Black ??= new Texture2D(4, 4);
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width; this.height = height; format = textureFormat;
        }
        public override int width { get => base.width; set { base.width = value; m_Pixels = new Color32[Math.Max(0, width * height)]; } }
        public override int height { get => base.height; set { base.height = value; m_Pixels = new Color32[Math.Max(0, width * height)]; } }

        // A real PNG of the pixels (rows bottom-up as in Unity), RGB for RGB24 and RGBA otherwise.
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int w = width, h = height;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    var c = m_Pixels[y * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
                    if (alpha) raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)w); BigEndian(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }           // in pixels, from the rect's bottom-left corner
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds
        {
            get
            {
                var size = new Vector2(rect.width, rect.height);
                var c = (size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(size.x / pixelsPerUnit, size.y / pixelsPerUnit, 0.2f));
            }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public sealed class Mesh : Object
    {
        internal Component m_Owner;   // the MeshFilter whose .mesh made this copy
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[] m_Triangles = new int[0];

        public Mesh() { }
        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
        public Vector3[] vertices { get => Copy(m_Vertices); set { m_Vertices = Copy(value); RecalculateBounds(); } }
        /// <summary>
        /// Indices are stored as given, with no check against vertexCount, unlike Unity, which logs
        /// an error and rejects out-of-range indices; a bad index here surfaces later as an
        /// IndexOutOfRangeException in RecalculateNormals.
        /// </summary>
        public int[] triangles { get => Copy(m_Triangles); set => m_Triangles = Copy(value); }
        public int vertexCount => m_Vertices.Length;
        public Bounds bounds { get; set; }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0];
            bounds = default;
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                var f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        internal void CopyFrom(Mesh s)
        {
            m_Vertices = Copy(s.m_Vertices); m_Normals = Copy(s.m_Normals); m_UV = Copy(s.m_UV);
            m_Colors = Copy(s.m_Colors); m_Triangles = Copy(s.m_Triangles); bounds = s.bounds;
        }
    }
}
