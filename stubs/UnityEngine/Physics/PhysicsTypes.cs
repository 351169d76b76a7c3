// Stand-in for the Unity engine (UnityEngine): physics enums, RaycastHit, ContactPoint, Collision, PhysicMaterial, Cloth — plain, in-memory.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        internal Collider col;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => col;
        public Rigidbody rigidbody => col != null ? col.attachedRigidbody : null;
        public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : col != null ? col.transform : null; } }
    }

    /// <summary>
    /// Only the normal is exposed here. Unity's ContactPoint also gives point, separation,
    /// thisCollider and otherCollider, so code reading those will not compile against this stub.
    /// </summary>
    public struct ContactPoint
    {
        internal Vector3 p, n;
        public Vector3 normal => n;
    }

    public class Collision
    {
        internal Collider other; internal Vector3 relVel, imp; internal ContactPoint[] points = new ContactPoint[0];
        public Collider collider => other;
        public Rigidbody rigidbody => other != null ? other.attachedRigidbody : null;
        public GameObject gameObject => other != null ? other.gameObject : null;
        public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : other != null ? other.transform : null; } }
        public Vector3 relativeVelocity => relVel;
        public ContactPoint[] contacts => points;
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public float dynamicFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
    }

    public class Cloth : Component
    {
        public Vector3 externalAcceleration { get; set; }
        public Vector3 randomAcceleration { get; set; }
    }
}
