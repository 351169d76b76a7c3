// Stand-in for the Unity engine (UnityEngine.AI): NavMesh, NavMeshAgent, NavMeshHit, NavMeshPath, NavMeshPathStatus — no baked mesh: static ground is walkable, agents walk straight lines on that ground.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];
        internal NavMeshPathStatus state = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners => (Vector3[])points.Clone();
        public NavMeshPathStatus status => state;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        const float Lift = 0.5f;
        // The walkable "mesh" is the static solid geometry (no Rigidbody, no CharacterController).
        static bool Static(Collider c) => c.attachedRigidbody == null && !(c is CharacterController);

        /// <summary>
        /// areaMask is ignored and any static collider counts as ground, whereas Unity samples only
        /// the baked NavMesh in the given areas.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = Vector3.positiveInfinity, normal = Vector3.zero, distance = float.PositiveInfinity, hit = false };
            // Ground right below (or just above) the point comes first, then the nearest static surface in reach.
            if (Physics.Cast(sourcePosition + Vector3.up * Lift, Vector3.down, 0f, Mathf.Min(maxDistance, 1000f) + Lift, Physics.DefaultRaycastLayers,
                    QueryTriggerInteraction.Ignore, Static, out var rh, null) && (rh.point - sourcePosition).magnitude <= maxDistance)
            {
                hit = new NavMeshHit { position = rh.point, normal = rh.normal, distance = (rh.point - sourcePosition).magnitude, hit = true };
                return true;
            }
            foreach (var c in Physics.OverlapSphere(sourcePosition, maxDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
            {
                if (!Static(c))
                {
                    continue;
                }
                var p = c.ClosestPoint(sourcePosition);
                float distance = (p - sourcePosition).magnitude;
                if (distance < hit.distance)
                {
                    hit = new NavMeshHit { position = p, normal = Vector3.up, distance = distance, hit = true };
                }
            }
            return hit.hit;
        }

        // Whether walkable ground lies within reach of a point, as an agent standing or heading there sees it.
        internal static bool Near(Vector3 position)
        {
            return SamplePosition(position, out _, Lift * 2f, AllAreas);
        }

        /// <summary>
        /// Line of sight is tested with a physics cast half a metre above the start, not along the
        /// NavMesh boundary as in Unity, and areaMask is ignored.
        /// </summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            var up = Vector3.up * Lift; var d = targetPosition - sourcePosition;
            if (Physics.Cast(sourcePosition + up, d, 0f, d.magnitude, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore, Static, out var rh, null))
            {
                var n = rh.normal; n.y = 0f;
                hit = new NavMeshHit { position = rh.point - up, normal = n.sqrMagnitude > 1e-8f ? n.normalized : -d.normalized, distance = rh.distance, hit = true };
                return true;
            }
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.zero, distance = d.magnitude, hit = false };
            return false;
        }

        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
        static bool hooked;
        internal static void Add(NavMeshAgent a)
        {
            if (!agents.Contains(a)) agents.Add(a);
            if (!hooked) { hooked = true; Engine.BeforeUpdate += () => { foreach (var x in agents.ToArray()) if (x != null) x.Tick(Time.deltaTime); }; }
        }
        internal static void Remove(NavMeshAgent a) => agents.Remove(a);
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 dest, simPos; bool pathSet, simInit;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        /// <summary>
        /// avoidancePriority is only stored: agents here never steer around each other, unlike
        /// Unity's local avoidance.
        /// </summary>
        public int avoidancePriority { get; set; } = 50;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public bool autoBraking { get; set; } = true;
        public Vector3 velocity { get; set; }

        internal override void StandInAttached() { base.StandInAttached(); NavMesh.Add(this); }
        internal override void StandInDestroyed() { base.StandInDestroyed(); NavMesh.Remove(this); }

        public bool isOnNavMesh
        {
            get
            {
                return isActiveAndEnabled && NavMesh.Near(nextPosition);
            }
        }
        /// <summary>
        /// Always false in this stub, while Unity computes paths over later frames and reports true
        /// until the path is ready.
        /// </summary>
        public bool pathPending => false;
        public NavMeshPathStatus pathStatus
        {
            get
            {
                if (!pathSet)
                {
                    return NavMeshPathStatus.PathInvalid;
                }
                // A destination off the walkable ground is only reached in part.
                return NavMesh.Near(dest) ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
            }
        }
        /// <summary>
        /// The corners are just the current position and the destination, while Unity's path bends
        /// around obstacles.
        /// </summary>
        public NavMeshPath path => new NavMeshPath { points = pathSet ? new[] { nextPosition, dest } : new Vector3[0], state = pathStatus };
        public Vector3 destination { get => pathSet ? dest : nextPosition; set => SetDestination(value); }
        public Vector3 nextPosition
        {
            get => updatePosition || !simInit ? transform.position : simPos;
            set { simPos = value; simInit = true; if (updatePosition) transform.position = value; }
        }
        public Vector3 steeringTarget => pathSet ? dest : nextPosition;
        public float remainingDistance => pathSet ? (dest - nextPosition).magnitude : 0f;
        public Vector3 desiredVelocity
        {
            get
            {
                if (!pathSet) return Vector3.zero;
                var to = dest - nextPosition; float dist = to.magnitude;
                if (dist <= Mathf.Max(stoppingDistance, 1e-3f)) return Vector3.zero;
                float s = speed;
                s = Mathf.Min(s, Mathf.Sqrt(2f * Mathf.Max(acceleration, 0.01f) * (dist - stoppingDistance)));
                return to / dist * s;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            // The destination is taken to the ground under it (within an agent's height), as the engine maps it onto its mesh
            dest = NavMesh.SamplePosition(target, out var ground, 2f, NavMesh.AllAreas) ? ground.position : target;
            pathSet = true; return true;
        }
        public void ResetPath() => pathSet = false;
        /// <summary>
        /// The offset is added unchecked, whereas Unity keeps the moved agent on the NavMesh.
        /// </summary>
        public void Move(Vector3 offset) => nextPosition += offset;
        /// <summary>
        /// Always succeeds here, while Unity returns false and leaves the agent in place when the
        /// position is not near the NavMesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            simPos = newPosition; simInit = true; transform.position = newPosition; velocity = Vector3.zero; return true;
        }
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) => NavMesh.Raycast(nextPosition, targetPosition, out hit, NavMesh.AllAreas);

        internal void Tick(float dt)
        {
            if (dt <= 0f || !isActiveAndEnabled) return;
            var pos = nextPosition;
            var want = isStopped ? Vector3.zero : desiredVelocity;
            var v = Vector3.MoveTowards(velocity, want, Mathf.Max(acceleration, 0f) * dt);
            var step = v * dt;
            if (pathSet && !isStopped) { var to = dest - pos; if (step.sqrMagnitude > to.sqrMagnitude) step = to; }
            velocity = v; pos += step;
            // The agent walks on the ground, not through the air: it keeps to the ground found under it
            if (NavMesh.SamplePosition(pos, out var hit, 1f, NavMesh.AllAreas)) pos = hit.position;
            simPos = pos; simInit = true;
            if (updatePosition) transform.position = pos;
            var flat = new Vector3(v.x, 0f, v.z);
            if (updateRotation && flat.sqrMagnitude > 1e-4f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
