// Stand-in for the Unity engine (UnityEngine): Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, TrailRenderer, SpriteRenderer, MeshFilter, LODGroup, LOD, ShadowCastingMode — plain, in-memory.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        Dictionary<int, object> m_Block;
        Dictionary<int, object>[] m_IndexBlocks = new Dictionary<int, object>[0];

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }
        // Unity's rule: reading .material/.materials gives this renderer its own copy of the shared material(s) once.
        public Material material { get => Own(0); set => sharedMaterial = value; }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }
        Material Own(int i)
        {
            if (i >= m_Materials.Length) return null;
            var m = m_Materials[i];
            if (m is not null && !ReferenceEquals(m.m_Owner, this))
            {
                m = new Material(m) { name = m.name + " (Instance)", m_Owner = this };
                m_Materials[i] = m;
            }
            return m;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_Block = properties == null ? null : new Dictionary<int, object>(properties.m_Values);
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            if (materialIndex >= m_IndexBlocks.Length) Array.Resize(ref m_IndexBlocks, materialIndex + 1);
            m_IndexBlocks[materialIndex] = properties == null ? null : new Dictionary<int, object>(properties.m_Values);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(m_Block);
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) => dest.CopyFrom(materialIndex < m_IndexBlocks.Length ? m_IndexBlocks[materialIndex] : null);

        internal virtual Bounds? LocalBounds => null;
        internal virtual Bounds WorldBounds()
        {
            var lb = LocalBounds;
            return lb == null ? new Bounds(transform.position, Vector3.zero) : TransformBounds(transform.localToWorldMatrix, lb.Value);
        }
        public Bounds bounds => WorldBounds();

        internal static Bounds TransformBounds(Matrix4x4 m, Bounds b)
        {
            Vector3 c = m.MultiplyPoint3x4(b.center), e = b.extents;
            var ext = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(c, ext * 2f);
        }

        // Visible = enabled, active, and inside the view frustum of some live camera that renders its layer.
        public bool isVisible
        {
            // This is worked out on each read from a frustum test; Unity's value comes from the
            // last culling pass and also counts shadow casting and Scene view cameras.
            get
            {
                if (!enabled || gameObject == null || !gameObject.m_Live) return false;
                var b = bounds;
                foreach (var cam in Camera.s_All)
                    if (cam && cam.isActiveAndEnabled && (cam.cullingMask & (1 << gameObject.layer)) != 0
                        && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), b)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds { get { var mf = GetComponent<MeshFilter>(); return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : null; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        float[] m_Weights = new float[0];
        public Mesh sharedMesh { get; set; }
        internal override Bounds? LocalBounds => sharedMesh?.bounds;
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index >= m_Weights.Length) Array.Resize(ref m_Weights, index + 1);
            m_Weights[index] = value;
        }
        /// <summary>
        /// Copies the shared mesh as it is and ignores the blend shape weights and any bone pose;
        /// Unity's BakeMesh bakes the current skinned and blended shape.
        /// </summary>
        public void BakeMesh(Mesh mesh) { if (mesh != null && sharedMesh != null) mesh.CopyFrom(sharedMesh); else mesh?.Clear(); }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        Bounds? PointBounds()
        {
            if (m_Positions.Length == 0) return null;
            var b = new Bounds(m_Positions[0], Vector3.zero);
            foreach (var p in m_Positions) b.Encapsulate(p);
            return b;
        }
        internal override Bounds? LocalBounds => useWorldSpace ? null : PointBounds();
        internal override Bounds WorldBounds() => useWorldSpace ? PointBounds() ?? new Bounds(transform.position, Vector3.zero) : base.WorldBounds();
    }

    /// <summary>
    /// Adds nothing to Renderer here; Unity's TrailRenderer has trail settings such as time and
    /// width.
    /// </summary>
    public class TrailRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        internal override Bounds? LocalBounds => sprite?.bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        // Unity's rule: reading .mesh gives this filter its own copy of the shared mesh once.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh is not null && !ReferenceEquals(sharedMesh.m_Owner, this))
                {
                    var copy = new Mesh { name = sharedMesh.name + " Instance", m_Owner = this };
                    copy.CopyFrom(sharedMesh);
                    sharedMesh = copy;
                }
                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }

    public struct LOD
    {
        public Renderer[] renderers;
    }

    public class LODGroup : Component
    {
        /// <summary>
        /// Nothing in this stub ever fills this array, so GetLODs always returns an empty array,
        /// while Unity's LODGroup can be filled through SetLODs.
        /// </summary>
        LOD[] m_LODs = new LOD[0];
        public LOD[] GetLODs() => (LOD[])m_LODs.Clone();
    }
}
