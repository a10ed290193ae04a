// Stand-in for PhysX's geometry under Unity's colliders: a world-space box, a round shape (sphere or capsule:
// a segment and a radius) or a terrain height field, with ray casts, closest points and pairwise contacts.
namespace UnityEngine
{
    internal struct Shape
    {
        public const int Box = 0, Round = 1, Height = 2;

        public int kind;
        public Vector3 center, ax, ay, az, half;   // box: centre, unit axes, half extents
        public Vector3 p0, p1;                      // round: segment ends (equal for a sphere)
        public float radius;
        public TerrainCollider terrain;

        public static Shape MakeBox(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape
            {
                kind = Box, center = center, half = half,
                ax = rotation * Vector3.right, ay = rotation * Vector3.up, az = rotation * Vector3.forward
            };
        }

        public static Shape MakeRound(Vector3 p0, Vector3 p1, float radius)
        {
            return new Shape { kind = Round, p0 = p0, p1 = p1, radius = radius, center = (p0 + p1) * 0.5f };
        }

        Vector3 Axis(int i) { return i == 0 ? ax : i == 1 ? ay : az; }
        Vector3 Local(Vector3 p) { Vector3 d = p - center; return new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az)); }
        Vector3 World(Vector3 l) { return center + ax * l.x + ay * l.y + az * l.z; }

        public Bounds Bounds()
        {
            if (kind == Height) return terrain.HeightBounds();
            if (kind == Round)
            {
                Vector3 r = new Vector3(radius, radius, radius);
                Bounds b = new Bounds();
                b.SetMinMax(Vector3.Min(p0, p1) - r, Vector3.Max(p0, p1) + r);
                return b;
            }
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
                e[i] = Mathf.Abs(ax[i]) * half.x + Mathf.Abs(ay[i]) * half.y + Mathf.Abs(az[i]) * half.z;
            return new Bounds(center, e * 2f);
        }

        // The point of the shape (on it or inside it) nearest to p.
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (kind == Box)
            {
                Vector3 l = Local(p);
                for (int i = 0; i < 3; i++) l[i] = Mathf.Clamp(l[i], -half[i], half[i]);
                return World(l);
            }
            if (kind == Round)
            {
                Vector3 s = OnSegment(p0, p1, p), d = p - s;
                return d.sqrMagnitude <= radius * radius ? p : s + d.normalized * radius;
            }
            Vector3 q = terrain.HeightBounds().ClosestPoint(p);
            float h = terrain.SurfaceY(q);
            return q.y <= h ? q : new Vector3(q.x, h, q.z);
        }

        public static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // ---------- ray casts (a ray starting inside a shape does not hit it, as in Unity) ----------

        public bool Raycast(Vector3 o, Vector3 d, float max, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.up;
            if (kind == Height) return terrain.RaycastHeights(o, d, max, out t, out normal);
            if (kind == Round) return RayRound(o, d, max, out t, out normal);
            Vector3 lo = Local(o), ld = new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az));
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int face = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ld[i]) < 1e-8f)
                {
                    if (lo[i] < -half[i] || lo[i] > half[i]) return false;
                    continue;
                }
                float t0 = (-half[i] - lo[i]) / ld[i], t1 = (half[i] - lo[i]) / ld[i];
                if (t0 > t1) { float tmp = t0; t0 = t1; t1 = tmp; }
                if (t0 > enter) { enter = t0; face = i; }
                exit = Mathf.Min(exit, t1);
                if (enter > exit) return false;
            }
            if (enter < 0f || enter > max) return false;
            t = enter;
            normal = Axis(face) * (ld[face] > 0f ? -1f : 1f);
            return true;
        }

        // Where a ray cast meets the shape: on a box, the point lies exactly in the face it enters (as PhysX's ray-box test).
        public Vector3 HitPoint(Vector3 o, Vector3 d, float t, Vector3 normal)
        {
            if (kind != Box) return o + d * t;
            Vector3 l = Local(o + d * t), n = Local(center + normal);
            for (int i = 0; i < 3; i++) if (Mathf.Abs(n[i]) > 0.5f) l[i] = half[i] * Mathf.Sign(n[i]);
            return World(l);
        }

        bool RayRound(Vector3 o, Vector3 d, float max, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector3.up;
            if ((o - OnSegment(p0, p1, o)).sqrMagnitude <= radius * radius) return false;
            RaySphere(o, d, p0, ref t, ref normal);
            RaySphere(o, d, p1, ref t, ref normal);
            Vector3 axis = p1 - p0;
            float len = axis.magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = axis / len, m = o - p0;
                Vector3 dp = d - u * Vector3.Dot(d, u), mp = m - u * Vector3.Dot(m, u);
                float a = Vector3.Dot(dp, dp), b = Vector3.Dot(mp, dp), c = Vector3.Dot(mp, mp) - radius * radius;
                float disc = b * b - a * c;
                if (a > 1e-12f && disc >= 0f)
                {
                    float tc = (-b - Mathf.Sqrt(disc)) / a;
                    float s = Vector3.Dot(m + d * tc, u);
                    if (tc >= 0f && tc < t && s >= 0f && s <= len)
                    {
                        t = tc;
                        normal = ((m + d * tc) - u * s) / radius;
                    }
                }
            }
            return t <= max;
        }

        void RaySphere(Vector3 o, Vector3 d, Vector3 c, ref float t, ref Vector3 normal)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), disc = b * b - (Vector3.Dot(m, m) - radius * radius);
            if (disc < 0f) return;
            float ts = -b - Mathf.Sqrt(disc);
            if (ts >= 0f && ts < t)
            {
                t = ts;
                normal = (o + d * ts - c) / radius;
            }
        }

        // ---------- contacts ----------

        // Whether a and b touch (within the contact offset); normal points from b to a (the way to push a out),
        // depth is the overlap along it.
        public static bool Contact(Shape a, Shape b, float offset, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up;
            depth = 0f;
            point = a.center;
            if (a.kind == Height && b.kind == Height) return false;
            if (a.kind == Height || (a.kind == Box && b.kind == Round))
            {
                bool hit = Contact(b, a, offset, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            if (b.kind == Height) return OnHeights(a, b.terrain, offset, out normal, out depth, out point);
            if (a.kind == Round && b.kind == Round)
            {
                Vector3 ca, cb;
                SegmentSegment(a.p0, a.p1, b.p0, b.p1, out ca, out cb);
                Vector3 d = ca - cb;
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                depth = a.radius + b.radius - dist;
                point = cb + normal * (b.radius - depth * 0.5f);
                return depth >= -offset;
            }
            if (a.kind == Round) return RoundOnBox(a, b, offset, out normal, out depth, out point);
            return BoxOnBox(a, b, offset, out normal, out depth, out point);
        }

        /// <summary>
        /// Samples only the eight box corners, or the lowest point of each end sphere of a round
        /// shape, and keeps the deepest; an edge or face dipping into a bump between samples gives
        /// no contact, unlike PhysX's height-field test, which works on the actual terrain
        /// triangles.
        /// </summary>
        static bool OnHeights(Shape a, TerrainCollider t, float offset, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up;
            depth = float.NegativeInfinity;
            point = a.center;
            int n = a.kind == Box ? 8 : 2;
            for (int i = 0; i < n; i++)
            {
                Vector3 p = a.kind == Box
                    ? a.World(new Vector3((i & 1) == 0 ? -a.half.x : a.half.x, (i & 2) == 0 ? -a.half.y : a.half.y, (i & 4) == 0 ? -a.half.z : a.half.z))
                    : (i == 0 ? a.p0 : a.p1) - Vector3.up * a.radius;
                float h = t.SurfaceY(p);
                if (float.IsNaN(h) || h - p.y <= depth) continue;
                depth = h - p.y;
                point = new Vector3(p.x, h, p.z);
            }
            return depth >= -offset;
        }

        static bool RoundOnBox(Shape a, Shape box, float offset, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 s = OnSegment(a.p0, a.p1, box.center), q = s;
            for (int i = 0; i < 4; i++)
            {
                q = box.ClosestPoint(s);
                s = OnSegment(a.p0, a.p1, q);
            }
            q = box.ClosestPoint(s);
            Vector3 d = s - q;
            float dist = d.magnitude;
            if (dist > 1e-5f)
            {
                normal = d / dist;
                depth = a.radius - dist;
                point = q;
                return depth >= -offset;
            }
            Vector3 l = box.Local(s);
            int face = 0;
            for (int i = 1; i < 3; i++)
                if (box.half[i] - Mathf.Abs(l[i]) < box.half[face] - Mathf.Abs(l[face])) face = i;
            normal = box.Axis(face) * (l[face] >= 0f ? 1f : -1f);
            depth = a.radius + box.half[face] - Mathf.Abs(l[face]);
            point = s;
            return true;
        }

        /// <summary>
        /// Reports a single contact point, midway between the boxes' closest points, where PhysX
        /// gives several contact points for a box resting face on face.
        /// </summary>
        static bool BoxOnBox(Shape a, Shape b, float offset, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up;
            depth = float.PositiveInfinity;
            point = a.center;
            Vector3 between = a.center - b.center;
            for (int k = 0; k < 15; k++)
            {
                Vector3 axis = k < 3 ? a.Axis(k) : k < 6 ? b.Axis(k - 3) : Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
                float len = axis.magnitude;
                if (len < 1e-4f) continue;
                axis /= len;
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += a.half[i] * Mathf.Abs(Vector3.Dot(a.Axis(i), axis));
                    rb += b.half[i] * Mathf.Abs(Vector3.Dot(b.Axis(i), axis));
                }
                float along = Vector3.Dot(between, axis), overlap = ra + rb - Mathf.Abs(along);
                if (overlap < -offset) return false;
                if ((k < 6 ? overlap : overlap * 1.05f + 1e-4f) < depth)
                {
                    depth = overlap;
                    normal = along >= 0f ? axis : -axis;
                }
            }
            Vector3 pb = b.ClosestPoint(a.center);
            point = (pb + a.ClosestPoint(pb)) * 0.5f;
            return true;
        }

        static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r), s = 0f, t = 0f;
            if (a <= 1e-12f && e > 1e-12f) t = Mathf.Clamp01(f / e);
            else if (a > 1e-12f)
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) s = Mathf.Clamp01(-c / a);
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }
    }
}
