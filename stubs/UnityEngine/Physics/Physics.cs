// Stand-in for the Unity engine (UnityEngine): Physics — queries against the registered colliders and a plain simulation step.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        const float Inf = float.PositiveInfinity, Skin = 0.01f;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<long> ignored = new HashSet<long>();
        static Dictionary<long, Pair> pairs = new Dictionary<long, Pair>(), next = new Dictionary<long, Pair>();
        static int lastId; static bool hooked;

        class Pair { public Collider a, b; public bool trigger; public Vector3 n, point, velA, velB, impulse; }

        static void Hook() { if (!hooked) { hooked = true; Engine.AfterFixedUpdate += () => Simulate(Time.fixedDeltaTime); } }
        internal static void Register(Collider c) { c.id = ++lastId; if (!colliders.Contains(c)) colliders.Add(c); Hook(); }
        internal static void Unregister(Collider c) => colliders.Remove(c);
        internal static void Register(Rigidbody r) { if (!bodies.Contains(r)) bodies.Add(r); Hook(); }
        internal static void Unregister(Rigidbody r) => bodies.Remove(r);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        // ---------- queries ----------
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null, out _, null);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo, null);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo, null);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { var all = new List<RaycastHit>(); Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null, out _, all); return all.ToArray(); }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Linecast(start, end, out _, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(start, end - start, 0f, (end - start).magnitude, layerMask, queryTriggerInteraction, null, out hitInfo, null);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo, null);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo, null);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { var all = new List<RaycastHit>(); Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, null, out _, all); return all.ToArray(); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(position, position, radius, layerMask, queryTriggerInteraction, false).ToArray();
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(point0, point1, radius, layerMask, queryTriggerInteraction, false).ToArray();
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(position, position, radius, layerMask, queryTriggerInteraction, true).Count > 0;
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(start, end, radius, layerMask, queryTriggerInteraction, true).Count > 0;

        static bool Accept(Collider c, int mask, QueryTriggerInteraction q)
            => c != null && (mask & (1 << c.gameObject.layer)) != 0 && c.Live
               && (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers));

        static List<Collider> Overlap(Vector3 a, Vector3 b, float r, int mask, QueryTriggerInteraction q, bool first)
        {
            var res = new List<Collider>();
            foreach (var c in colliders)
            {
                if (!Accept(c, mask, q)) continue;
                if (SegDist(c, a, b, out _, out _) <= r) { res.Add(c); if (first) break; }
            }
            return res;
        }

        // Sweeps a sphere of radius R (0 = ray) along the ray; nearest hit, or every hit into `all`.
        internal static bool Cast(Vector3 o, Vector3 dir, float R, float max, int mask, QueryTriggerInteraction q, System.Func<Collider, bool> filter, out RaycastHit best, List<RaycastHit> all)
        {
            best = default; bool found = false;
            float len = dir.magnitude; if (len < 1e-8f || max < 0f) return false;
            var d = dir / len;
            foreach (var c in colliders)
            {
                if (!Accept(c, mask, q) || (filter != null && !filter(c))) continue;
                if (!CastOne(c, o, d, R, max, out var h)) continue;
                all?.Add(h);
                if (!found || h.distance < best.distance) { best = h; found = true; }
            }
            return found;
        }

        static bool CastOne(Collider c, Vector3 o, Vector3 d, float R, float max, out RaycastHit hit)
        {
            hit = default;
            c.MinMax(out var mn, out var mx); var e = new Vector3(R, R, R) + Vector3.one * 1e-3f;
            if (!Slab(o, d, mn - e, mx + e, max, out float t)) return false;
            if ((o - c.Closest(o)).magnitude <= R) return false; // starts inside: ignored, as in Unity
            for (int i = 0; i < 160 && t <= max; i++)
            {
                var p = o + d * t; var cp = c.Closest(p); var off = p - cp; float dist = off.magnitude - R;
                if (dist < 1e-4f)
                {
                    hit = new RaycastHit { col = c, point = cp, distance = t, normal = R > 0f && off.sqrMagnitude > 1e-10f ? off.normalized : c.Normal(cp) };
                    return true;
                }
                t += dist;
            }
            return false;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 mn, Vector3 mx, float max, out float tEnter)
        {
            float t0 = 0f, t1 = max; tEnter = 0f;
            for (int k = 0; k < 3; k++)
            {
                float ok = Get(o, k), dk = Get(d, k), lo = Get(mn, k), hi = Get(mx, k);
                if (Mathf.Abs(dk) < 1e-9f) { if (ok < lo || ok > hi) return false; continue; }
                float a = (lo - ok) / dk, b = (hi - ok) / dk; if (a > b) { var s = a; a = b; b = s; }
                t0 = Mathf.Max(t0, a); t1 = Mathf.Min(t1, b); if (t0 > t1) return false;
            }
            tEnter = t0; return true;
        }

        static float Get(Vector3 v, int k) => k == 0 ? v.x : k == 1 ? v.y : v.z;
        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a; float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }
        // Distance from segment a-b to a collider's shape (alternating projections; exact enough for convex shapes).
        static float SegDist(Collider c, Vector3 a, Vector3 b, out Vector3 p, out Vector3 q)
        {
            c.MinMax(out var mn, out var mx);
            p = OnSegment(a, b, (mn + mx) * 0.5f); q = c.Closest(p);
            for (int i = 0; i < 8 && a != b; i++) { p = OnSegment(a, b, q); q = c.Closest(p); }
            return (p - q).magnitude;
        }

        // ---------- contacts ----------
        static long Key(Collider a, Collider b) { int x = Mathf.Min(a.id, b.id), y = Mathf.Max(a.id, b.id); return ((long)x << 32) | (uint)y; }

        // n points from b towards a; depth > 0 when they overlap; true when closer than skin.
        internal static bool Contact(Collider a, Collider b, float skin, out Vector3 n, out float depth, out Vector3 point)
        {
            if (a.Core(out var a0, out var a1, out var ra)) return CoreContact(a0, a1, ra, a, b, skin, out n, out depth, out point);
            if (b.Core(out var b0, out var b1, out var rb)) { bool r = CoreContact(b0, b1, rb, b, a, skin, out n, out depth, out point); n = -n; return r; }
            // With neither shape round, both are taken as world axis-aligned boxes. So a rotated
            // BoxCollider collides here as its world bounds box, not as the oriented box Unity
            // uses.
            a.MinMax(out var amn, out var amx); b.MinMax(out var bmn, out var bmx);
            float best = Inf; int axis = 0; n = Vector3.up; depth = 0f; point = default;
            for (int k = 0; k < 3; k++)
            {
                float o = Mathf.Min(Get(amx, k), Get(bmx, k)) - Mathf.Max(Get(amn, k), Get(bmn, k));
                if (o < -skin || (skin == 0f && o <= 0f)) return false;
                if (o < best) { best = o; axis = k; }
            }
            float s = Get(amn + amx, axis) >= Get(bmn + bmx, axis) ? 1f : -1f;
            n = axis == 0 ? new Vector3(s, 0f, 0f) : axis == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s);
            depth = best; point = (Vector3.Max(amn, bmn) + Vector3.Min(amx, bmx)) * 0.5f;
            return true;
        }

        static bool CoreContact(Vector3 s0, Vector3 s1, float r, Collider self, Collider other, float skin, out Vector3 n, out float depth, out Vector3 point)
        {
            float d = SegDist(other, s0, s1, out var p, out var q);
            n = Vector3.up; depth = 0f; point = q;
            if (d >= r + skin || (skin == 0f && d >= r)) return false;
            if (d > 1e-5f) { n = (p - q) / d; depth = r - d; return true; }
            other.MinMax(out var mn, out var mx); self.MinMax(out var smn, out var smx);
            var away = (smn + smx) * 0.5f - (mn + mx) * 0.5f;
            n = away.sqrMagnitude > 1e-10f ? away.normalized : Vector3.up; depth = r; point = p;
            return true;
        }

        static bool Excluded(Collider a, Collider b)
            => ((int)a.excludeLayers & (1 << b.gameObject.layer)) != 0 || ((int)b.excludeLayers & (1 << a.gameObject.layer)) != 0;

        static bool Dynamic(Collider c) => c.rb != null && !c.rb.isKinematic;
        static Vector3 Vel(Collider c) => c.rb != null ? c.rb.velocity : Vector3.zero;

        // Unity's rules: triggers need a Rigidbody or CharacterController on one side; collisions need a dynamic body.
        static bool Candidate(Collider a, Collider b, out bool trigger)
        {
            trigger = a.isTrigger || b.isTrigger;
            if (a.gameObject == b.gameObject || (a.rb != null && a.rb == b.rb)) return false;
            if ((a.rb != null && !a.rb.detectCollisions) || (b.rb != null && !b.rb.detectCollisions)) return false;
            if (ignored.Contains(Key(a, b)) || Excluded(a, b)) return false;
            if (trigger) return a.rb != null || b.rb != null || a is CharacterController || b is CharacterController;
            return Dynamic(a) || Dynamic(b);
        }

        public static void Simulate(float step)
        {
            if (step <= 0f) return;
            foreach (var r in bodies.ToArray()) if (r != null) r.Integrate(step);
            var live = new List<Collider>();
            foreach (var c in colliders) if (c != null && c.Live) { c.rb = c.attachedRigidbody; live.Add(c); }
            int cnt = live.Count; var mn = new Vector3[cnt]; var mx = new Vector3[cnt]; var order = new int[cnt]; var keys = new float[cnt];
            for (int i = 0; i < cnt; i++) { live[i].MinMax(out mn[i], out mx[i]); order[i] = i; keys[i] = mn[i].x; }
            System.Array.Sort(keys, order);
            next.Clear();
            for (int oi = 0; oi < cnt; oi++)
                for (int oj = oi + 1; oj < cnt && mn[order[oj]].x <= mx[order[oi]].x + Skin; oj++)
                {
                    int i = order[oi], j = order[oj];
                    if (mn[i].y > mx[j].y + Skin || mn[j].y > mx[i].y + Skin || mn[i].z > mx[j].z + Skin || mn[j].z > mx[i].z + Skin) continue;
                    var a = live[i]; var b = live[j];
                    if (!Candidate(a, b, out bool trig)) continue;
                    if (!Contact(a, b, trig ? 0f : Skin, out var n, out var depth, out var pt)) continue;
                    var p = new Pair { a = a, b = b, trigger = trig, n = n, point = pt, velA = Vel(a), velB = Vel(b) };
                    if (!trig) p.impulse = Resolve(a, b, n, depth);
                    next[Key(a, b)] = p;
                }
            var events = new List<(Pair, string)>();
            foreach (var kv in next) events.Add((kv.Value, (pairs.ContainsKey(kv.Key) ? "Stay" : "Enter")));
            foreach (var kv in pairs)
                if (!next.ContainsKey(kv.Key) && kv.Value.a != null && kv.Value.b != null && kv.Value.a.Live && kv.Value.b.Live) events.Add((kv.Value, "Exit"));
            var swap = pairs; pairs = next; next = swap;
            foreach (var (p, phase) in events) Dispatch(p, phase);
        }

        static Vector3 Resolve(Collider a, Collider b, Vector3 n, float depth)
        {
            var ra = Dynamic(a) ? a.rb : null; var rb = Dynamic(b) ? b.rb : null;
            float ia = ra != null ? 1f / Mathf.Max(ra.mass, 1e-4f) : 0f, ib = rb != null ? 1f / Mathf.Max(rb.mass, 1e-4f) : 0f, sum = ia + ib;
            if (sum <= 0f) return Vector3.zero;
            if (depth > 0f) { if (ra != null) ra.transform.position += n * (depth * ia / sum); if (rb != null) rb.transform.position -= n * (depth * ib / sum); }
            var rel = Vel(a) - Vel(b); float vn = Vector3.Dot(rel, n);
            if (vn >= 0f) return Vector3.zero;
            var ma = a.sharedMaterial; var mb = b.sharedMaterial;
            // The two materials' values are always averaged, and only dynamicFriction is used.
            // Unity picks the combine rule from each material's bounceCombine and frictionCombine,
            // which default to Average, and uses staticFriction for contacts at rest.
            float e = ((ma != null ? ma.bounciness : 0f) + (mb != null ? mb.bounciness : 0f)) * 0.5f;
            float mu = ((ma != null ? ma.dynamicFriction : 0.6f) + (mb != null ? mb.dynamicFriction : 0.6f)) * 0.5f;
            float j = -(1f + e) * vn / sum; var J = n * j;
            var vt = rel - n * vn; float vtm = vt.magnitude;
            if (vtm > 1e-5f) J -= vt / vtm * Mathf.Min(vtm / sum, mu * j);
            if (ra != null) ra.velocity += J * ia;
            if (rb != null) rb.velocity -= J * ib;
            return J;
        }

        static void Dispatch(Pair p, string phase)
        {
            if (p.trigger) { Send(p.a, "OnTrigger" + phase, p.b); Send(p.b, "OnTrigger" + phase, p.a); return; }
            Send(p.a, "OnCollision" + phase, Make(p, p.b, p.n, p.velA, p.velB, p.impulse, phase));
            Send(p.b, "OnCollision" + phase, Make(p, p.a, -p.n, p.velB, p.velA, -p.impulse, phase));
        }

        static Collision Make(Pair p, Collider other, Vector3 n, Vector3 vSelf, Vector3 vOther, Vector3 imp, string phase)
        {
            var c = new Collision { other = other, relVel = vOther - vSelf, imp = imp };
            if (phase != "Exit") c.points = new[] { new ContactPoint { p = p.point, n = n } };
            return c;
        }

        static void Send(Collider c, string msg, object arg)
        {
            if (c == null) return;
            var go = c.gameObject; if (go == null) return;
            go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            var rb = c.rb; if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
