// Stand-in for UnityEngine.NavMeshAgent (Unity 5.4 API): the whole world is walkable; an agent with a destination
// walks straight to it at speed each frame, turning to face its way, and stops within stoppingDistance. Its transform
// keeps baseOffset above the ground point it stands on (destinations are ground points).
using System.Collections.Generic;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        /// <summary>
        /// acceleration, autoBraking, radius, height and avoidancePriority are never read. The
        /// agent starts and stops at full speed and passes through other agents, whereas Unity's
        /// agent accelerates, brakes and steers around them.
        /// </summary>
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool autoBraking = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public float radius = 0.5f;
        public float height = 2f;
        public float baseOffset;
        public int avoidancePriority = 50;

        [EngineState] Vector3 target, simulated, moveVelocity;
        [EngineState] bool hasTarget, path, stopped, simulatedSet;

        public NavMeshAgent() { all.Add(this); }

        public Vector3 destination { get { return hasTarget ? target : transform.position - Offset; } set { SetDestination(value); } }
        public bool hasPath { get { return path; } }
        /// <summary>
        /// Always false. In Unity, a path can still be pending for a while after SetDestination,
        /// but here the path exists at once.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool isStopped { get { return stopped; } set { stopped = value; if (value) moveVelocity = Vector3.zero; } }
        public float remainingDistance { get { return hasTarget ? Vector3.Distance(nextPosition, Goal) : 0f; } }
        // Set by a script, it lasts until the agent's next move (the agent steers itself).
        public Vector3 velocity { get { return moveVelocity; } set { moveVelocity = value; } }
        public Vector3 desiredVelocity
        {
            get
            {
                if (!path || stopped) return Vector3.zero;
                Vector3 to = Goal - nextPosition;
                return to.sqrMagnitude > 1e-10f ? to.normalized * speed : Vector3.zero;
            }
        }

        public Vector3 nextPosition
        {
            get { return updatePosition || !simulatedSet ? transform.position : simulated; }
            set { simulated = value; simulatedSet = true; if (updatePosition) transform.position = value; }
        }

        Vector3 Offset { get { return new Vector3(0f, baseOffset, 0f); } }
        Vector3 Goal { get { return target + Offset; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            hasTarget = path = true;
            return true;
        }

        public void Stop() { isStopped = true; }
        public void Stop(bool stopUpdates) { isStopped = true; }
        public void Resume() { isStopped = false; }
        public void ResetPath() { path = false; moveVelocity = Vector3.zero; }

        /// <summary>
        /// Always succeeds. Unity returns false when the point is not on a NavMesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition + Offset;
            simulated = newPosition + Offset;
            ResetPath();
            return true;
        }

        internal static void StepAll(float dt)
        {
            all.RemoveAll(a => a.destroyed || (a.go != null && a.go.asset));
            foreach (NavMeshAgent a in all.ToArray())
                if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy) a.Move(dt);
        }

        void Move(float dt)
        {
            moveVelocity = Vector3.zero;
            if (!path || stopped || dt <= 0f) return;
            Vector3 from = nextPosition, to = Goal - from;
            float distance = to.magnitude;
            if (distance < 1e-4f || distance < stoppingDistance) { path = false; return; }
            Vector3 step = to / distance * Mathf.Min(speed * dt, distance);
            moveVelocity = step / dt;
            nextPosition = from + step;
            float left = (Goal - nextPosition).magnitude;
            if (left < 1e-4f || left < stoppingDistance) path = false;
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
