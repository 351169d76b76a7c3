// Stand-in for the Unity engine (UnityEngine): physics enums, RaycastHit, ContactPoint, Collision, ControllerColliderHit, PhysicMaterial, Cloth — plain, in-memory.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    [System.Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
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

    public struct ContactPoint
    {
        internal Vector3 p, n;
        public Vector3 point => p;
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
        public Vector3 impulse => imp;
        public ContactPoint[] contacts => points;
        public int contactCount => points.Length;
        public ContactPoint GetContact(int index) => points[index];
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(CharacterController cc, Collider c, Vector3 p, Vector3 n, Vector3 motion)
        { controller = cc; collider = c; point = p; normal = n; moveLength = motion.magnitude; moveDirection = moveLength > 0f ? motion / moveLength : Vector3.zero; }
        public CharacterController controller { get; }
        public Collider collider { get; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Vector3 moveDirection { get; }
        public float moveLength { get; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
    }

    public class Cloth : Component
    {
        public Vector3 externalAcceleration { get; set; }
        public Vector3 randomAcceleration { get; set; }
    }
}
