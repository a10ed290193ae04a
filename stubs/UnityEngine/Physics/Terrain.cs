// Stand-in for UnityEngine.Terrain, TerrainData and TerrainCollider (Unity 5.x API): a height field laid from the
// terrain object's position along +x and +z; heights are kept normalised (0..1 of size.y) as in Unity.
namespace UnityEngine
{
    public class TerrainData : Object
    {
        int resolution = 33;
        float[,] heights = new float[33, 33];

        public Vector3 size = new Vector3(32f, 1f, 32f);

        /// Samples per side; setting it clears the heights.
        public int heightmapResolution
        {
            get { return resolution; }
            // Takes any value of 2 or more; Unity rounds the resolution to a power of two plus
            // one.
            set { resolution = Mathf.Max(2, value); heights = new float[resolution, resolution]; }
        }

        /// Heights as Unity takes them: [z, x], normalised, from the sample (xBase, yBase).
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int z = 0; z < values.GetLength(0); z++)
                for (int x = 0; x < values.GetLength(1); x++)
                    if (yBase + z < resolution && xBase + x < resolution)
                        heights[yBase + z, xBase + x] = Mathf.Clamp01(values[z, x]);
        }

        public float GetHeight(int x, int y) { return heights[Mathf.Clamp(y, 0, resolution - 1), Mathf.Clamp(x, 0, resolution - 1)] * size.y; }

        // Bilinear height (world units above the terrain) at normalised coordinates.
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (resolution - 1), fz = Mathf.Clamp01(y) * (resolution - 1);
            int ix = Mathf.Min((int)fx, resolution - 2), iz = Mathf.Min((int)fz, resolution - 2);
            float tx = fx - ix, tz = fz - iz;
            float h0 = Mathf.Lerp(heights[iz, ix], heights[iz, ix + 1], tx);
            float h1 = Mathf.Lerp(heights[iz + 1, ix], heights[iz + 1, ix + 1], tx);
            return Mathf.Lerp(h0, h1, tz) * size.y;
        }

        internal float HeightAt(Vector3 origin, Vector3 p)
        {
            return GetInterpolatedHeight((p.x - origin.x) / size.x, (p.z - origin.z) / size.z);
        }

        internal float CellSize { get { return Mathf.Min(size.x, size.z) / (resolution - 1); } }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;

        // The first enabled terrain of the scene.
        public static Terrain activeTerrain
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Terrain)))
                    if (((Terrain)o).enabled) return (Terrain)o;
                return null;
            }
        }

        public Vector3 GetPosition() { return transform.position; }

        // Height of the surface at the world point, relative to the terrain's own position (as Unity gives it).
        public float SampleHeight(Vector3 worldPosition)
        {
            return terrainData == null ? 0f : terrainData.HeightAt(transform.position, worldPosition);
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;

        TerrainData Data
        {
            get
            {
                if (terrainData != null) return terrainData;
                Terrain t = GetComponent<Terrain>();
                return t != null ? t.terrainData : null;
            }
        }

        internal override Shape Build(Vector3 position, Quaternion rotation, Vector3 scale) { return new Shape { kind = Shape.Height, terrain = this, center = position }; }

        internal Bounds HeightBounds()
        {
            TerrainData d = Data;
            Vector3 size = d == null ? Vector3.zero : d.size;
            Bounds b = new Bounds();
            b.SetMinMax(transform.position, transform.position + size);
            return b;
        }

        // World height of the surface below or above p; NaN outside the field.
        internal float SurfaceY(Vector3 p)
        {
            TerrainData d = Data;
            Vector3 o = transform.position;
            if (d == null || p.x < o.x || p.z < o.z || p.x > o.x + d.size.x || p.z > o.z + d.size.z) return float.NaN;
            return o.y + d.HeightAt(o, p);
        }

        internal bool RaycastHeights(Vector3 o, Vector3 dir, float max, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.up;
            TerrainData d = Data;
            Bounds b = HeightBounds();
            b.Expand(new Vector3(0.02f, 0.02f, 0.02f));
            float start;
            if (d == null || !b.IntersectRay(new Ray(o, dir), out start)) return false;
            start = Mathf.Max(start, 0f);
            // The ray is marched in half-cell steps and refined by 20 halvings once a step ends at
            // or below the surface, so a bump that the ray enters and leaves within one step is
            // missed; Unity tests the terrain's triangles directly.
            float step = Mathf.Max(d.CellSize * 0.5f, 0.01f), prevT = start;
            float prev = Above(o + dir * start);
            for (float tc = start + step; tc <= max + step; tc += step)
            {
                float cur = tc > max ? max : tc;
                Vector3 p = o + dir * cur;
                if (!b.Contains(p)) return false;
                float f = Above(p);
                if (prev > 0f && f <= 0f)
                {
                    float lo = prevT, hi = cur;
                    for (int i = 0; i < 20; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (Above(o + dir * mid) > 0f) lo = mid; else hi = mid;
                    }
                    t = hi;
                    Vector3 hit = o + dir * t;
                    float e = d.CellSize * 0.5f;
                    normal = new Vector3(SurfaceY(hit - Vector3.right * e) - SurfaceY(hit + Vector3.right * e), 2f * e,
                        SurfaceY(hit - Vector3.forward * e) - SurfaceY(hit + Vector3.forward * e)).normalized;
                    if (float.IsNaN(normal.x)) normal = Vector3.up;
                    return true;
                }
                prev = f;
                prevT = cur;
                if (cur >= max) break;
            }
            return false;
        }

        float Above(Vector3 p)
        {
            float h = SurfaceY(p);
            return float.IsNaN(h) ? 1f : p.y - h;
        }
    }
}
