// Stand-in for the Unity engine (UnityEngine): Camera, Light, RenderSettings, QualitySettings, Graphics, Display, Terrain, TerrainData, GeometryUtility (camera part) — plain, in-memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Disc = 4 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_All = new List<Camera>();
        internal override void StandInAttached() { if (!s_All.Contains(this)) s_All.Add(this); }
        internal override void StandInDestroyed() => s_All.Remove(this);

        static IEnumerable<Camera> Live => s_All.Where(c => c && c.isActiveAndEnabled);
        public static Camera main => Live.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera current { get; internal set; }   // set only while a camera renders; nothing renders here

        float[] m_CullDistances = new float[32];
        float m_Aspect = -1f;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public float[] layerCullDistances { get => (float[])m_CullDistances.Clone(); set { if (value != null && value.Length == 32) m_CullDistances = (float[])value.Clone(); } }

        public int pixelWidth => Math.Max(1, (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width));
        public int pixelHeight => Math.Max(1, (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height));
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, pixelWidth, pixelHeight);
            }
        }
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; set => m_Aspect = value; }

        // Camera space looks down -Z (OpenGL convention), as in Unity.
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, f = farClipPlane;
                var m = new Matrix4x4();
                if (orthographic)
                {
                    m.m00 = 1f / (orthographicSize * aspect); m.m11 = 1f / orthographicSize;
                    m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
                }
                else
                {
                    float cot = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                    m.m00 = cot / aspect; m.m11 = cot;
                    m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
                }
                return m;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(c);
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, -c.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position) { var r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
    }

    public static partial class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) => CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; } = 1;
        static int s_Level = 2;
        /// <summary>
        /// Only the index is stored, with no range check, and applyExpensiveChanges is ignored.
        /// Unity applies that quality level's settings, and this stub changes none of them.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = index;
    }

    public static class Graphics
    {
        /// <summary>
        /// No pixels are drawn and the source and material are ignored. The only effect is that
        /// dest becomes RenderTexture.active. Unity renders the source into dest through the
        /// material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) => RenderTexture.active = dest;
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth => Screen.currentResolution.width;
        public int systemHeight => Screen.currentResolution.height;
    }

    public class TerrainData : Object
    {
        float[,] m_Heights = new float[33, 33];
        float[,,] m_Alphamaps = new float[16, 16, 1];
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int heightmapResolution
        {
            get => m_Heights.GetLength(0);
            // Any value of 2 or more is taken as given and resets every height to zero. Unity
            // instead rounds the resolution to a power of two plus one within its allowed range.
            set { int r = Math.Max(2, value); m_Heights = new float[r, r]; }
        }
        public int alphamapWidth => m_Alphamaps.GetLength(1);
        public int alphamapHeight => m_Alphamaps.GetLength(0);
        public int alphamapLayers => m_Alphamaps.GetLength(2);

        // World-unit height at normalised coordinates (bilinear).
        public float GetInterpolatedHeight(float x, float y)
        {
            int r = heightmapResolution - 1;
            float fx = Mathf.Clamp01(x) * r, fy = Mathf.Clamp01(y) * r;
            int x0 = Math.Min((int)fx, r - 1), y0 = Math.Min((int)fy, r - 1);
            float tx = fx - x0, ty = fy - y0;
            float a = Mathf.Lerp(m_Heights[y0, x0], m_Heights[y0, x0 + 1], tx), b = Mathf.Lerp(m_Heights[y0 + 1, x0], m_Heights[y0 + 1, x0 + 1], tx);
            return Mathf.Lerp(a, b, ty) * size.y;
        }
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var r = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) for (int l = 0; l < alphamapLayers; l++) r[j, i, l] = m_Alphamaps[y + j, x + i, l];
            return r;
        }
    }

    public class Terrain : Behaviour
    {
        static readonly List<Terrain> s_All = new List<Terrain>();
        internal override void StandInAttached() { if (!s_All.Contains(this)) s_All.Add(this); }
        internal override void StandInDestroyed() => s_All.Remove(this);
        public static Terrain[] activeTerrains => s_All.Where(t => t && t.isActiveAndEnabled).ToArray();

        public TerrainData terrainData { get; set; }
        public Vector3 GetPosition() => transform.position;
        // Height at a world position, relative to the terrain's own height, as in Unity.
        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null) return 0f;
            Vector3 local = worldPosition - GetPosition(), s = terrainData.size;
            return terrainData.GetInterpolatedHeight(local.x / s.x, local.z / s.z);
        }
    }
}
