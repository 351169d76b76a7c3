// Stand-in for the Unity engine (UnityEngine): Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider, CharacterController — plain world-space shapes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal int id;
        internal Rigidbody rb;
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public LayerMask excludeLayers { get; set; }
        public LayerMask includeLayers { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        /// <summary>
        /// Once sharedMaterial is set, this returns that same object, so edits here reach every
        /// collider sharing it. Unity instead hands back a duplicate of a shared material, owned by
        /// this collider alone.
        /// </summary>
        public PhysicMaterial material { get => sharedMaterial ??= new PhysicMaterial(); set => sharedMaterial = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Computed here even for a disabled collider or an inactive object. Unity gives an empty
        /// box in those cases.
        /// </summary>
        public Bounds bounds { get { MinMax(out var mn, out var mx); return new Bounds((mn + mx) * 0.5f, mx - mn); } }
        public Vector3 ClosestPoint(Vector3 position) => Closest(position);

        internal bool Live => this != null && enabled && gameObject.m_Live; // a prefab asset is in no physics scene
        internal override void StandInAttached() { base.StandInAttached(); Physics.Register(this); }
        internal override void StandInDestroyed() { base.StandInDestroyed(); Physics.Unregister(this); }

        // Round shapes are a segment a-b swept by radius r (world space); boxes override the three methods below.
        internal virtual bool Core(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0f; return true; }
        internal virtual Vector3 Closest(Vector3 p)
        {
            Core(out var a, out var b, out var r);
            var s = Physics.OnSegment(a, b, p); var d = p - s; float m = d.magnitude;
            return m <= r ? p : s + d * (r / m);
        }
        internal virtual Vector3 Normal(Vector3 q)
        {
            Core(out var a, out var b, out _);
            var d = q - Physics.OnSegment(a, b, q);
            return d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
        }
        internal virtual void MinMax(out Vector3 mn, out Vector3 mx)
        {
            Core(out var a, out var b, out var r); var e = new Vector3(r, r, r);
            mn = Vector3.Min(a, b) - e; mx = Vector3.Max(a, b) + e;
        }
        internal static float MaxAbs(float x, float y) => Mathf.Max(Mathf.Abs(x), Mathf.Abs(y));

        // Box maths in the local space of a transform (rotation and scale follow the transform).
        internal static Vector3 BoxClosest(Transform t, Vector3 c, Vector3 size, Vector3 p)
        {
            var l = t.InverseTransformPoint(p) - c; var h = size * 0.5f;
            var k = new Vector3(Mathf.Clamp(l.x, -Mathf.Abs(h.x), Mathf.Abs(h.x)), Mathf.Clamp(l.y, -Mathf.Abs(h.y), Mathf.Abs(h.y)), Mathf.Clamp(l.z, -Mathf.Abs(h.z), Mathf.Abs(h.z)));
            return k == l ? p : t.TransformPoint(k + c);
        }
        internal static Vector3 BoxNormal(Transform t, Vector3 c, Vector3 size, Vector3 q) => AxisNormal(t, t.InverseTransformPoint(q) - c, size);
        internal static Vector3 AxisNormal(Transform t, Vector3 l, Vector3 size)
        {
            var h = size * 0.5f;
            float fx = Mathf.Abs(l.x) / Mathf.Max(Mathf.Abs(h.x), 1e-6f), fy = Mathf.Abs(l.y) / Mathf.Max(Mathf.Abs(h.y), 1e-6f), fz = Mathf.Abs(l.z) / Mathf.Max(Mathf.Abs(h.z), 1e-6f);
            var n = fx >= fy && fx >= fz ? new Vector3(Mathf.Sign(l.x), 0f, 0f) : fy >= fz ? new Vector3(0f, Mathf.Sign(l.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(l.z));
            return t != null ? t.TransformDirection(n) : n;
        }
        internal static void BoxMinMax(Transform t, Vector3 c, Vector3 size, out Vector3 mn, out Vector3 mx)
        {
            var h = Vector3.Scale(size * 0.5f, t.lossyScale); var q = t.rotation; var m = t.TransformPoint(c);
            Vector3 x = q * new Vector3(h.x, 0f, 0f), y = q * new Vector3(0f, h.y, 0f), z = q * new Vector3(0f, 0f, h.z);
            var e = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            mn = m - e; mx = m + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool Core(out Vector3 a, out Vector3 b, out float r) { a = b = default; r = 0f; return false; }
        internal override Vector3 Closest(Vector3 p) => BoxClosest(transform, center, size, p);
        internal override Vector3 Normal(Vector3 q) => BoxNormal(transform, center, size, q);
        internal override void MinMax(out Vector3 mn, out Vector3 mx) => BoxMinMax(transform, center, size, out mn, out mx);
    }

    public class MeshCollider : Collider
    {
        // Shape: the world bounds box of the object's Renderer (no mesh data is kept).
        void Box(out Vector3 mn, out Vector3 mx)
        {
            var r = GetComponent<Renderer>();
            if (r != null) { var b = r.bounds; mn = b.min; mx = b.max; } else mn = mx = transform.position;
        }
        internal override bool Core(out Vector3 a, out Vector3 b, out float r) { a = b = default; r = 0f; return false; }
        internal override Vector3 Closest(Vector3 p) { Box(out var mn, out var mx); return Vector3.Max(mn, Vector3.Min(mx, p)); }
        internal override Vector3 Normal(Vector3 q)
        {
            Box(out var mn, out var mx);
            return AxisNormal(null, q - (mn + mx) * 0.5f, mx - mn);
        }
        internal override void MinMax(out Vector3 mn, out Vector3 mx) => Box(out mn, out mx);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override bool Core(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale; a = b = transform.TransformPoint(center);
            r = radius * Mathf.Max(MaxAbs(s.x, s.y), Mathf.Abs(s.z)); return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override bool Core(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale; var c = transform.TransformPoint(center);
            Vector3 axis; float along;
            if (direction == 0) { axis = transform.right; along = Mathf.Abs(s.x); r = radius * MaxAbs(s.y, s.z); }
            else if (direction == 2) { axis = transform.forward; along = Mathf.Abs(s.z); r = radius * MaxAbs(s.x, s.y); }
            else { axis = transform.up; along = Mathf.Abs(s.y); r = radius * MaxAbs(s.x, s.z); }
            float half = Mathf.Max(height * along * 0.5f, r) - r;
            a = c - axis * half; b = c + axis * half; return true;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isKinematic { get; set; } // not Unity API: src/ toggles it; nothing here moves a controller but its transform
        /// <summary>
        /// Nothing in this class sets isGrounded or velocity, so they stay false and zero. In Unity
        /// they report the outcome of the last Move.
        /// </summary>
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override bool Core(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale; var c = transform.TransformPoint(center);
            r = radius * MaxAbs(s.x, s.z);
            float half = Mathf.Max(height * Mathf.Abs(s.y) * 0.5f, r) - r;
            a = c - Vector3.up * half; b = c + Vector3.up * half; return true;
        }
    }
}
