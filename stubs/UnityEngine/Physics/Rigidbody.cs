// Stand-in for UnityEngine.Rigidbody, ForceMode and RigidbodyConstraints (Unity 5.x API): a body the fixed step
// moves (gravity, drag, forces, spin); it sleeps when it comes to rest and wakes when pushed or touched.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> all = new List<Rigidbody>();
        const int StepsToSleep = 10;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Stays at the transform's origin unless set; Unity works it out from the attached
        /// colliders until a script sets it.
        /// </summary>
        public Vector3 centerOfMass;
        public float maxAngularVelocity = 7f;
        public float sleepThreshold = 0.005f;
        bool kinematic;
        Vector3 linear, angular;

        [EngineState] internal bool sleeping, moved, seen, touching, shifted;
        [EngineState] internal int lastMoveStep;
        [EngineState] int restSteps;
        [EngineState] Vector3 lastPosition, pushLinear, pushAngular, accelLinear, accelAngular;
        [EngineState] Quaternion lastRotation;
        [EngineState] Vector3 lastScale;
        [EngineState] Vector3? movePosition;
        [EngineState] Quaternion? moveRotation;

        public Rigidbody() { all.Add(this); }

        public bool isKinematic
        {
            get { return kinematic; }
            set { if (kinematic != value) { kinematic = value; WakeUp(); } }
        }

        public Vector3 velocity { get { return linear; } set { linear = value; WakeUp(); } }
        public Vector3 angularVelocity { get { return angular; } set { angular = value; WakeUp(); } }
        /// <summary>
        /// Writes the transform at once; in Unity, setting Rigidbody.position moves the transform
        /// only after the next physics step.
        /// </summary>
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; }

        public void Sleep() { sleeping = true; linear = angular = Vector3.zero; restSteps = 0; }
        public void WakeUp() { sleeping = false; restSteps = 0; }
        public bool IsSleeping() { return sleeping; }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (kinematic) return;
            switch (mode)
            {
                case ForceMode.Force: accelLinear += force / mass; break;
                case ForceMode.Acceleration: accelLinear += force; break;
                case ForceMode.Impulse: pushLinear += force / mass; break;
                default: pushLinear += force; break;
            }
            WakeUp();
        }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (kinematic) return;
            Vector3 perInertia = mode == ForceMode.Force || mode == ForceMode.Impulse ? Vector3.Scale(torque, InverseInertia()) : torque;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) accelAngular += perInertia;
            else pushAngular += perInertia;
            WakeUp();
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
        }
        // Pushes away from the point (lowered by upwardsModifier), falling off linearly to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 centre = worldCenterOfMass;
            float distance = (centre - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = (centre - from).sqrMagnitude > 1e-10f ? (centre - from).normalized : Vector3.up;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(dir * explosionForce * falloff, mode);
        }

        // ---------- the fixed step (Physics.Step) ----------

        internal bool Simulated { get { return !destroyed && go != null && !go.asset && go.activeInHierarchy; } }
        internal bool Awake { get { return !kinematic && !sleeping; } }

        internal static List<Rigidbody> Live()
        {
            all.RemoveAll(b => b.destroyed || (b.go != null && b.go.asset));
            return all.FindAll(b => b.Simulated);
        }

        internal void Integrate(float dt, Vector3 gravity, int step)
        {
            if (movePosition.HasValue) { transform.position = movePosition.Value; movePosition = null; }
            if (moveRotation.HasValue) { transform.rotation = moveRotation.Value; moveRotation = null; }
            Vector3 p = transform.position;
            Quaternion r = transform.rotation;
            moved = !seen || (p - lastPosition).sqrMagnitude > 1e-10f || r != lastRotation || transform.localScale != lastScale;
            if (sleeping && moved && seen) WakeUp();
            lastPosition = p;
            lastRotation = r;
            lastScale = transform.localScale;
            seen = true;
            touching = false;
            if (moved || Awake) lastMoveStep = step;
            if (kinematic || sleeping)
            {
                pushLinear = pushAngular = accelLinear = accelAngular = Vector3.zero;
                return;
            }
            shifted = true;
            linear += pushLinear + accelLinear * dt;
            angular += pushAngular + accelAngular * dt;
            pushLinear = pushAngular = accelLinear = accelAngular = Vector3.zero;
            if (useGravity) linear += gravity * dt;
            linear *= Mathf.Max(0f, 1f - drag * dt);
            angular *= Mathf.Max(0f, 1f - angularDrag * dt);
            angular = Vector3.ClampMagnitude(Freeze(angular, 3), maxAngularVelocity);
            linear = Freeze(linear, 0);
            Shift(linear * dt, step);
            float turn = angular.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 1e-6f) transform.rotation = Quaternion.AngleAxis(turn, angular.normalized) * transform.rotation;
        }

        internal void Shift(Vector3 delta, int step)
        {
            transform.position += Freeze(delta, 0);
            shifted = true;
            lastMoveStep = step;
        }

        Vector3 Freeze(Vector3 v, int shift)
        {
            for (int i = 0; i < 3; i++)
                if (((int)constraints & (2 << (i + shift))) != 0) v[i] = 0f;
            return v;
        }

        // After contacts: a body that stays at rest long enough falls asleep.
        internal void EndStep()
        {
            // Spin on a body that touched something is cut by a fifth each step; Unity has no such
            // fixed damping and takes the slowdown from contact friction.
            if (touching) angular *= 0.8f;
            if (Awake)
            {
                if (0.5f * (linear.sqrMagnitude + angular.sqrMagnitude) < sleepThreshold) { if (++restSteps >= StepsToSleep) Sleep(); }
                else restSteps = 0;
            }
            if (!shifted) return;
            lastPosition = transform.position;
            lastRotation = transform.rotation;
            shifted = false;
        }

        internal Vector3 Velocity { get { return kinematic || sleeping ? Vector3.zero : linear; } set { linear = Freeze(value, 0); } }

        /// <summary>
        /// Treats the body as a solid box the size of its colliders' combined world bounds, along
        /// world axes; Unity uses an inertia tensor built from the collider shapes, with its own
        /// rotation.
        /// </summary>
        Vector3 InverseInertia()
        {
            Bounds b = new Bounds(transform.position, Vector3.zero);
            bool any = false;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.attachedRigidbody != this) continue;
                if (any) b.Encapsulate(c.bounds); else b = c.bounds;
                any = true;
            }
            Vector3 s = any ? b.size : Vector3.one, inv = Vector3.zero;
            Vector3 i = new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
            for (int k = 0; k < 3; k++) inv[k] = i[k] > 1e-8f ? 1f / i[k] : 0f;
            return inv;
        }
    }
}
