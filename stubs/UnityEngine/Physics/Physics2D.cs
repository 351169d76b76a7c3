// Stand-in for the Unity engine (UnityEngine): Physics2D, Rigidbody2D, Collider2D, BoxCollider2D, RaycastHit2D, ContactFilter2D — plain 2D shapes in the XY plane.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
        internal override void StandInAttached() { base.StandInAttached(); if (!Physics2D.colliders.Contains(this)) Physics2D.colliders.Add(this); }
        internal override void StandInDestroyed() { base.StandInDestroyed(); Physics2D.colliders.Remove(this); }
        internal virtual Vector2 Half => Vector2.zero;

        // Local-space box (Half) following the transform; z is ignored.
        internal Vector2 Closest(Vector2 p)
        {
            var l = (Vector2)transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z)); var h = Half;
            var k = new Vector2(Mathf.Clamp(l.x, -Mathf.Abs(h.x), Mathf.Abs(h.x)), Mathf.Clamp(l.y, -Mathf.Abs(h.y), Mathf.Abs(h.y)));
            if (k == l) return p;
            var w = transform.TransformPoint(new Vector3(k.x, k.y, 0f));
            return new Vector2(w.x, w.y);
        }
        internal bool Ray(Vector2 o, Vector2 d, float max, out float t, out Vector2 normal)
        {
            var lo = transform.InverseTransformPoint(new Vector3(o.x, o.y, transform.position.z)); var ld = transform.InverseTransformVector(new Vector3(d.x, d.y, 0f));
            var h = Half; float t0 = 0f, t1 = max; int axis = -1; float sign = 0f; t = 0f; normal = -d;
            for (int k = 0; k < 2; k++)
            {
                float ok = (k == 0 ? lo.x : lo.y), dk = k == 0 ? ld.x : ld.y, hk = Mathf.Abs(k == 0 ? h.x : h.y);
                if (Mathf.Abs(dk) < 1e-9f) { if (ok < -hk || ok > hk) return false; continue; }
                float a = (-hk - ok) / dk, b = (hk - ok) / dk; float s = -1f;
                if (a > b) { var x = a; a = b; b = x; s = 1f; }
                if (a > t0) { t0 = a; axis = k; sign = s; }
                t1 = Mathf.Min(t1, b); if (t0 > t1) return false;
            }
            t = t0;
            if (axis >= 0)
            {
                var wn = transform.TransformDirection(axis == 0 ? new Vector3(sign, 0f, 0f) : new Vector3(0f, sign, 0f));
                normal = new Vector2(wn.x, wn.y).normalized;
            }
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Half => size * 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float drag { get; set; }
        public float gravityScale { get; set; } = 1f;
        internal override void StandInAttached() { base.StandInAttached(); Physics2D.Register(this); }
        internal override void StandInDestroyed() { base.StandInDestroyed(); Physics2D.bodies.Remove(this); }
        /// <summary>
        /// No collider stops this body: velocity and gravity alone move it each fixed step. Unity's
        /// solver would halt a dynamic Rigidbody2D against other colliders.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (!gameObject.activeInHierarchy) return;
            var v = (velocity + Physics2D.gravity * gravityScale * dt) * Mathf.Clamp01(1f - drag * dt);
            velocity = v; transform.position += new Vector3(v.x, v.y, 0f) * dt;
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D col;
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider => col;
        public Transform transform => col != null ? col.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.col != null;
    }

    /// <summary>
    /// Only trigger and layer-mask filtering exists in this stub. Unity's ContactFilter2D also
    /// offers depth and normal-angle filters, and this code cannot apply those.
    /// </summary>
    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask layerMask) { this.layerMask = layerMask; useLayerMask = true; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static bool hooked;

        internal static void Register(Rigidbody2D rb)
        {
            if (!bodies.Contains(rb)) bodies.Add(rb);
            if (!hooked) { hooked = true; Engine.AfterFixedUpdate += () => { foreach (var b in bodies.ToArray()) if (b != null) b.Integrate(Time.fixedDeltaTime); }; }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var res = new List<RaycastHit2D>();
            float len = direction.magnitude; if (len < 1e-8f) return res.ToArray();
            var d = direction / len;
            foreach (var c in colliders)
            {
                if (c == null || !c.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                if (!c.Ray(origin, d, distance, out float t, out var n)) continue;
                res.Add(new RaycastHit2D { col = c, point = origin + d * t, normal = n, distance = t });
            }
            res.Sort((a, b) => a.distance.CompareTo(b.distance));
            return res.ToArray();
        }

        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            foreach (var c in colliders)
            {
                if (c == null || !c.Live || (c.isTrigger && !contactFilter.useTriggers)) continue;
                if (contactFilter.useLayerMask && ((int)contactFilter.layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if ((c.Closest(point) - point).magnitude <= radius) results.Add(c);
            }
            return results.Count;
        }
    }
}
