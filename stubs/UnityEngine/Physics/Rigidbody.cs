// Stand-in for the Unity engine (UnityEngine): Rigidbody — plain integration of forces, gravity and drag, stepped by Physics.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 force, accel, torque, angAccel; Vector3? movePos; Quaternion? moveRot; bool sleeping;
        public Vector3 velocity { get; set; }
        public Vector3 linearVelocity { get => velocity; set => velocity = value; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        internal override void StandInAttached() { base.StandInAttached(); Physics.Register(this); }
        internal override void StandInDestroyed() { base.StandInDestroyed(); Physics.Unregister(this); }

        float InvMass => mass > 0f ? 1f / mass : 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: this.force += force; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocity += force * InvMass; break;
                default: velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        /// <summary>
        /// Torque is scaled by inverse mass, not by an inertia tensor as in Unity. The same torque
        /// therefore spins every body of equal mass equally, whatever its shape or size.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: this.torque += torque; break;
                case ForceMode.Acceleration: angAccel += torque; break;
                case ForceMode.Impulse: angularVelocity += torque * InvMass; break;
                default: angularVelocity += torque; break;
            }
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var c = transform.TransformPoint(centerOfMass);
            var d = c - (explosionPosition - Vector3.up * upwardsModifier);
            float dist = (c - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
            AddForce((d.sqrMagnitude > 1e-10f ? d.normalized : Vector3.up) * f, mode);
        }
        public void MovePosition(Vector3 position) => movePos = position;
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds? b = null;
            foreach (var c in GetComponentsInChildren<Collider>()) if (c.attachedRigidbody == this) { if (b is Bounds x) { x.Encapsulate(c.bounds); b = x; } else b = c.bounds; }
            return b is Bounds bb ? bb.ClosestPoint(position) : this.position;
        }
        public void MoveRotation(Quaternion rot) => moveRot = rot;
        public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;

        /// <summary>
        /// Only velocity and forces move the body. Unlike Unity, no collider blocks it, and a body
        /// never falls asleep on its own. Sleep stops it until WakeUp, AddForce or AddTorque clears
        /// the flag.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (movePos.HasValue) { transform.position = movePos.Value; movePos = null; }
            if (moveRot.HasValue) { transform.rotation = moveRot.Value; moveRot = null; }
            if (!isKinematic && !sleeping && gameObject.m_Live) // a prefab asset is in no physics scene
            {
                var v = velocity + (force * InvMass + accel) * dt;
                if (useGravity) v += Physics.gravity * dt;
                v *= Mathf.Clamp01(1f - drag * dt);
                var w = (angularVelocity + (torque * InvMass + angAccel) * dt) * Mathf.Clamp01(1f - angularDrag * dt);
                if (w.magnitude > 7f) w = w.normalized * 7f;
                var c = constraints;
                if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
                if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
                if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
                if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
                if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
                velocity = v; angularVelocity = w;
                transform.position += v * dt;
                if (w.sqrMagnitude > 1e-12f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
            }
            force = accel = torque = angAccel = Vector3.zero;
        }
    }
}
