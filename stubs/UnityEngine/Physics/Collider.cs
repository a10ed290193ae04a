// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider (Unity 5.x API):
// world-space shapes from the transform; a MeshCollider is the box of its object's Renderer.bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        static readonly List<Collider> all = new List<Collider>();

        public bool enabled = true;
        public bool isTrigger;

        // per physics step: the governing body, whether this collider moves, its pose and shape
        [EngineState] internal Rigidbody body;
        [EngineState] internal bool mover, initiator, wasTrigger;
        [EngineState] internal int index, stamp, shapeStep = -1, poseStep = -9, freshStep, liveStep = -9;
        [EngineState] internal Vector3 posePosition, poseScale;
        [EngineState] internal Quaternion poseRotation;
        [EngineState] internal Shape stepShape;

        public Collider() { all.Add(this); }

        internal bool Valid { get { return !destroyed && go != null && !go.asset && enabled && go.activeInHierarchy; } }

        // Scene colliders that take part in physics now (enabled, on active objects).
        internal static List<Collider> Live()
        {
            all.RemoveAll(c => c.destroyed || (c.go != null && c.go.asset));
            return all.FindAll(c => c.Valid);
        }

        internal Shape GetShape() { return Build(transform.position, transform.rotation, AbsScale(transform)); }

        internal virtual Shape Build(Vector3 position, Quaternion rotation, Vector3 scale) { return Shape.MakeBox(position, rotation, Vector3.zero); }

        // The shape for this step; the transform is read again unless the collider is on a body at rest since.
        internal Shape StepShape(int step)
        {
            if (shapeStep == step) return stepShape;
            if (body == null || (object)body.go != go || poseStep <= body.lastMoveStep || poseStep <= freshStep)
            {
                posePosition = transform.position;
                poseRotation = transform.rotation;
                poseScale = AbsScale(transform);
                poseStep = step;
            }
            stepShape = Build(posePosition, poseRotation, poseScale);
            shapeStep = step;
            return stepShape;
        }

        public Bounds bounds { get { return GetShape().Bounds(); } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentValue)
                    foreach (Component c in t.gameObject.components)
                        if (c is Rigidbody rb && !rb.destroyed) return rb;
                return null;
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        internal static Vector3 AbsScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Shape Build(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return Shape.MakeBox(position + rotation * Vector3.Scale(scale, center), rotation, Vector3.Scale(size * 0.5f, scale));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Shape Build(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 c = position + rotation * Vector3.Scale(scale, center);
            return Shape.MakeRound(c, c, radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Shape Build(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 c = position + rotation * Vector3.Scale(scale, center), local = Vector3.zero;
            local[direction] = 1f;
            float r = radius * Mathf.Max(scale[(direction + 1) % 3], scale[(direction + 2) % 3]);
            float h = Mathf.Max(0f, height * 0.5f * scale[direction] - r);
            Vector3 axis = rotation * local;
            return Shape.MakeRound(c - axis * h, c + axis * h, r);
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex;

        /// <summary>
        /// Ignores the position, rotation and scale it is given and reads the Renderer or transform
        /// afresh, so the pose cached by StepShape has no effect. convex is never read, and the box
        /// keeps the world axes whatever the object's rotation.
        /// </summary>
        internal override Shape Build(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Renderer r = GetComponent<Renderer>();
            Bounds b = r != null ? r.bounds : new Bounds(transform.position, AbsScale(transform));
            return Shape.MakeBox(b.center, Quaternion.identity, b.extents);
        }
    }
}
