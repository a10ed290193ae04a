// Stand-in for the physics simulation step under Unity (no solver): moves the rigidbodies, finds touching
// colliders (a grid broad phase; bodies at rest are skipped), pushes dynamic bodies out of what they hit and
// stops them there, then sends OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        /// <summary>
        /// Friction is one fixed value for every pair and nothing bounces, since Resolve only
        /// cancels the approach speed; Unity takes friction and bounciness from the colliders'
        /// physic materials.
        /// </summary>
        const float ContactOffset = 0.01f, Friction = 0.6f, WakeSpeed = 0.5f, CellSize = 4f;
        const int BigCells = 16;

        class Pair
        {
            public Collider a, b;          // a has the lower instance id
            public bool trigger;
            public Vector3 normal, point;  // normal points from b to a
            public float depth;
            public Vector3 relative;       // velocity of a relative to b when found
        }

        static readonly Dictionary<(int, int, bool), Pair> contacts = new Dictionary<(int, int, bool), Pair>();
        static readonly Dictionary<long, List<Collider>> grid = new Dictionary<long, List<Collider>>();
        static readonly List<Collider> big = new List<Collider>();
        static int stepCount, queryStamp;

        static Physics()
        {
            Engine.OnReset += () =>
            {
                contacts.Clear();
                gravity = new Vector3(0f, -9.81f, 0f);
            };
        }

        internal static void Step(float dt)
        {
            stepCount++;
            List<Rigidbody> bodies = Rigidbody.Live();
            // Bodies are moved by a whole step before contacts are looked for, with no sweep
            // between the old and new place, so a fast body can pass through a thin collider;
            // Unity's continuous collision detection modes have no counterpart here.
            foreach (Rigidbody rb in bodies) rb.Integrate(dt, gravity, stepCount);

            List<Collider> live = Collider.Live();
            List<Collider> initiators = new List<Collider>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider c = live[i];
                bool fresh = c.liveStep != stepCount - 1 || c.wasTrigger != c.isTrigger;
                c.index = i;
                c.liveStep = stepCount;
                if (fresh) c.freshStep = stepCount;
                c.wasTrigger = c.isTrigger;
                c.body = c.attachedRigidbody;
                c.mover = c.body != null && (c.body.Awake || (c.body.isKinematic && c.body.moved));
                c.initiator = c.mover || fresh;
                if (c.initiator) initiators.Add(c);
            }

            // only pairs with something that moved or just appeared can change
            Dictionary<(int, int, bool), Pair> found = new Dictionary<(int, int, bool), Pair>();
            if (initiators.Count > 0)
            {
                BuildGrid(live);
                foreach (Collider q in initiators) Query(q, live, found);
            }

            List<Pair> hits = new List<Pair>();
            foreach (Pair p in found.Values) if (!p.trigger) hits.Add(p);
            // Each touching pair is pushed apart once per step, one after another in this order;
            // Unity's solver works on all contacts together over several iterations.
            hits.Sort((x, y) => x.point.y.CompareTo(y.point.y));   // from the ground up, so stacks stand
            foreach (Pair p in hits) Resolve(p);
            foreach (Rigidbody rb in bodies) rb.EndStep();

            List<KeyValuePair<Pair, string>> messages = new List<KeyValuePair<Pair, string>>();
            List<(int, int, bool)> gone = new List<(int, int, bool)>();
            foreach (var e in contacts)
            {
                if (found.ContainsKey(e.Key)) continue;
                Pair p = e.Value;
                if (p.a.liveStep != stepCount || p.b.liveStep != stepCount) { Wake(p.a); Wake(p.b); gone.Add(e.Key); }
                else if (!Eligible(p.a, p.b) || ((p.a.initiator || p.b.initiator) && Relevant(p.a, p.b)))
                {
                    messages.Add(new KeyValuePair<Pair, string>(p, "Exit"));
                    if (!p.trigger) { Wake(p.a); Wake(p.b); }
                    gone.Add(e.Key);
                }
                else if (p.trigger && (Stirring(p.a) || Stirring(p.b))) messages.Add(new KeyValuePair<Pair, string>(p, "Stay"));
            }
            foreach (var key in gone) contacts.Remove(key);
            foreach (var e in found)
            {
                messages.Add(new KeyValuePair<Pair, string>(e.Value, contacts.ContainsKey(e.Key) ? "Stay" : "Enter"));
                contacts[e.Key] = e.Value;
            }
            foreach (var m in messages) Dispatch(m.Key, m.Value);
        }

        // ---------- broad phase ----------

        static long Cell(int x, int z) { return ((long)x << 32) ^ (uint)z; }

        static bool Span(Bounds b, out int x0, out int x1, out int z0, out int z1)
        {
            x0 = Mathf.FloorToInt(b.min.x / CellSize); x1 = Mathf.FloorToInt(b.max.x / CellSize);
            z0 = Mathf.FloorToInt(b.min.z / CellSize); z1 = Mathf.FloorToInt(b.max.z / CellSize);
            return x1 - x0 < BigCells && z1 - z0 < BigCells;
        }

        static void BuildGrid(List<Collider> live)
        {
            foreach (List<Collider> list in grid.Values) list.Clear();
            big.Clear();
            foreach (Collider c in live)
            {
                int x0, x1, z0, z1;
                if (!Span(c.StepShape(stepCount).Bounds(), out x0, out x1, out z0, out z1)) { big.Add(c); continue; }
                for (int x = x0; x <= x1; x++)
                    for (int z = z0; z <= z1; z++)
                    {
                        List<Collider> list;
                        if (!grid.TryGetValue(Cell(x, z), out list)) grid[Cell(x, z)] = list = new List<Collider>();
                        list.Add(c);
                    }
            }
        }

        static void Query(Collider q, List<Collider> live, Dictionary<(int, int, bool), Pair> found)
        {
            queryStamp++;
            q.stamp = queryStamp;
            Bounds qb = q.StepShape(stepCount).Bounds();
            qb.Expand(ContactOffset * 2f);
            int x0, x1, z0, z1;
            if (!Span(qb, out x0, out x1, out z0, out z1))
            {
                foreach (Collider c in live) Consider(q, c, qb, found);
                return;
            }
            foreach (Collider c in big) Consider(q, c, qb, found);
            for (int x = x0; x <= x1; x++)
                for (int z = z0; z <= z1; z++)
                {
                    List<Collider> list;
                    if (grid.TryGetValue(Cell(x, z), out list))
                        foreach (Collider c in list) Consider(q, c, qb, found);
                }
        }

        static void Consider(Collider q, Collider c, Bounds qb, Dictionary<(int, int, bool), Pair> found)
        {
            if (c.stamp == queryStamp) return;
            c.stamp = queryStamp;
            if ((c.initiator && c.index < q.index) || !Relevant(q, c)) return;
            Shape sq = q.StepShape(stepCount), sc = c.StepShape(stepCount);
            if (!qb.Intersects(sc.Bounds())) return;
            Vector3 normal, point;
            float depth;
            if (!Shape.Contact(sq, sc, ContactOffset, out normal, out depth, out point)) return;
            bool trigger = q.isTrigger || c.isTrigger;
            if (trigger && depth <= 0f) return;
            bool flip = q.GetInstanceID() > c.GetInstanceID();
            Collider a = flip ? c : q, b = flip ? q : c;
            found[(a.GetInstanceID(), b.GetInstanceID(), trigger)] = new Pair
            {
                a = a, b = b, trigger = trigger, point = point, depth = depth,
                normal = flip ? -normal : normal, relative = VelocityOf(a) - VelocityOf(b)
            };
        }

        static bool Dynamic(Collider c) { return c.body != null && !c.body.isKinematic; }

        // A trigger pair needs a rigidbody on one side, a collision pair a non-kinematic one.
        static bool Eligible(Collider a, Collider b)
        {
            if (a.body != null && a.body == b.body) return false;
            if (a.isTrigger || b.isTrigger) return a.body != null || b.body != null;
            return Dynamic(a) || Dynamic(b);
        }

        // Worth testing now: a collision pair only when one side moves (a body at rest keeps its contacts).
        static bool Relevant(Collider a, Collider b)
        {
            return Eligible(a, b) && (a.isTrigger || b.isTrigger || a.mover || b.mover);
        }

        // a kinematic or awake body keeps its trigger contacts alive (OnTriggerStay); a sleeping one does not
        static bool Stirring(Collider c) { return c.body != null && (c.body.isKinematic || !c.body.sleeping); }

        static Vector3 VelocityOf(Collider c) { return c.body != null ? c.body.Velocity : Vector3.zero; }

        static void Wake(Collider c)
        {
            if (c.liveStep == stepCount && Dynamic(c)) c.body.WakeUp();
        }

        // ---------- response: push out, cancel the approach (inelastic), some friction; a body lying on ----------
        // ---------- another one stands on it as on the ground (no solver)                                  ----------

        static void Resolve(Pair p)
        {
            // bodies moved by the contacts below this one: measure again
            if (!Shape.Contact(p.a.GetShape(), p.b.GetShape(), ContactOffset, out p.normal, out p.depth, out p.point)) return;
            Rigidbody ra = Dynamic(p.a) ? p.a.body : null, rb = Dynamic(p.b) ? p.b.body : null;
            Vector3 n = p.normal, va = VelocityOf(p.a), vb = VelocityOf(p.b);
            float approach = Vector3.Dot(va - vb, n);
            if (ra != null && rb != null && Mathf.Abs(n.y) > 0.7f)
            {
                if (n.y > 0f) rb = null;
                else ra = null;
            }
            if (ra != null && ra.sleeping)
            {
                if (p.b.mover && (approach < -WakeSpeed || p.b.body.isKinematic)) ra.WakeUp();
                else ra = null;
            }
            if (rb != null && rb.sleeping)
            {
                if (p.a.mover && (approach < -WakeSpeed || p.a.body.isKinematic)) rb.WakeUp();
                else rb = null;
            }
            float ia = ra != null ? 1f / ra.mass : 0f, ib = rb != null ? 1f / rb.mass : 0f;
            if (ia + ib <= 0f) return;
            if (ra != null) ra.touching = true;
            if (rb != null) rb.touching = true;
            if (p.depth > 0f)
            {
                if (ra != null) ra.Shift(n * (p.depth * ia / (ia + ib)), stepCount);
                if (rb != null) rb.Shift(-n * (p.depth * ib / (ia + ib)), stepCount);
            }
            if (approach >= 0f) return;
            float j = -approach / (ia + ib);
            Vector3 rel = va - vb, tangent = rel - n * approach, impulse = n * j;
            float slide = tangent.magnitude;
            if (slide > 1e-6f) impulse -= tangent / slide * Mathf.Min(slide / (ia + ib), Friction * j);
            // Only linear velocity changes, so a hit never sets a body spinning; in Unity the
            // impulse acts at the contact point and can turn the body.
            if (ra != null) ra.Velocity = va + impulse * ia;
            if (rb != null) rb.Velocity = vb - impulse * ib;
        }

        // ---------- messages, to each collider's object and its rigidbody's object ----------

        static void Dispatch(Pair p, string phase)
        {
            if (p.trigger)
            {
                Send(p.a, "OnTrigger" + phase, p.b);
                Send(p.b, "OnTrigger" + phase, p.a);
                return;
            }
            Send(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b, p.relative, p.normal, p));
            Send(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a, -p.relative, -p.normal, p));
        }

        static Collision MakeCollision(Collider self, Collider other, Vector3 relative, Vector3 normal, Pair p)
        {
            ContactPoint contact = new ContactPoint { point = p.point, normal = normal, thisCollider = self, otherCollider = other, separation = -p.depth };
            return new Collision(other, relative, new[] { contact });
        }

        static void Send(Collider receiver, string method, object arg)
        {
            if (receiver.destroyed) return;
            GameObject g = receiver.gameObject;
            if (g.activeInHierarchy) Engine.SendToObject(g, method, arg);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != g && body.gameObject.activeInHierarchy) Engine.SendToObject(body.gameObject, method, arg);
        }
    }
}
