// Part of the plain stand-in for the Unity engine (not the engine itself): 2D colliders and ray queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset = Vector2.zero;

        // The collider's box in its transform's space (centre, size), or false when it has none.
        internal virtual bool LocalBox(out Vector2 center, out Vector2 size)
        {
            center = size = Vector2.zero;
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool LocalBox(out Vector2 center, out Vector2 boxSize)
        {
            center = offset;
            boxSize = size;
            return true;
        }
    }

    // Its shape is the box of the sprite it was added beside (or of the current sprite if there was none).
    public class PolygonCollider2D : Collider2D
    {
        Vector2 shapeCenter, shapeSize;
        bool hasShape;

        internal void TakeShape()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr == null || sr.sprite == null) return;
            Bounds b = sr.sprite.bounds;
            shapeCenter = new Vector2(b.center.x, b.center.y);
            shapeSize = new Vector2(b.size.x, b.size.y);
            hasShape = true;
        }

        /// <summary>
        /// The shape is a box from the sprite's bounds, taken on first query, whereas Unity's
        /// PolygonCollider2D uses polygon paths.
        /// </summary>
        internal override bool LocalBox(out Vector2 center, out Vector2 size)
        {
            if (!hasShape) TakeShape();
            center = shapeCenter + offset;
            size = shapeSize;
            return hasShape;
        }
    }

    /// <summary>
    /// Only collider, point and distance are filled here; Unity's hit also carries normal,
    /// fraction, centroid and rigidbody.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.LiveSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D && ((Collider2D)c).enabled && !c.destroyed) list.Add((Collider2D)c);
            }
            return list;
        }

        // Axis-aligned world box around a local box placed by the transform.
        internal static Bounds WorldBox(Transform t, Vector2 center, Vector2 size)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = t.TransformPoint(new Vector3(center.x + ((i & 1) == 0 ? -0.5f : 0.5f) * size.x,
                                                         center.y + ((i & 2) == 0 ? -0.5f : 0.5f) * size.y, 0f));
                minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x);
                minY = Math.Min(minY, p.y); maxY = Math.Max(maxY, p.y);
            }
            Vector3 z = t.position;
            return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, z.z), new Vector3(maxX - minX, maxY - minY, 0f));
        }

        // Where the segment a..b (world, 2D) first meets the collider, as a fraction 0..1 of it; 0 when a is inside.
        static bool Meet(Collider2D c, Vector2 a, Vector2 b, out float fraction)
        {
            fraction = 0f;
            Vector2 center, size;
            if (!c.LocalBox(out center, out size)) return false;
            Transform t = c.transform;
            float z = t.position.z;
            Vector3 la = t.InverseTransformPoint(new Vector3(a.x, a.y, z));
            Vector3 lb = t.InverseTransformPoint(new Vector3(b.x, b.y, z));
            float lo = 0f, hi = 1f;
            if (!Slab(la.x, lb.x - la.x, center.x - Math.Abs(size.x) * 0.5f, center.x + Math.Abs(size.x) * 0.5f, ref lo, ref hi)) return false;
            if (!Slab(la.y, lb.y - la.y, center.y - Math.Abs(size.y) * 0.5f, center.y + Math.Abs(size.y) * 0.5f, ref lo, ref hi)) return false;
            fraction = lo;
            return true;
        }

        static bool Slab(float start, float delta, float min, float max, ref float lo, ref float hi)
        {
            if (Math.Abs(delta) < 1e-12f) return start >= min && start <= max;
            float t0 = (min - start) / delta, t1 = (max - start) / delta;
            if (t0 > t1) { float s = t0; t0 = t1; t1 = s; }
            lo = Math.Max(lo, t0);
            hi = Math.Min(hi, t1);
            return lo <= hi;
        }

        // Colliders the segment meets, nearest first; equal distances: nearest the camera in z first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 dir = direction.normalized;
            // An infinite distance is capped at one million units, so colliders farther along the
            // ray are missed, unlike Unity, which casts without a limit.
            if (float.IsInfinity(distance)) distance = 1e6f;
            Vector2 end = origin + dir * distance;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                float f;
                if (!Meet(c, origin, end, out f)) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = f * distance, point = origin + dir * (f * distance) });
            }
            Camera cam = Camera.main;
            Func<Collider2D, float> depth = c => cam != null ? Math.Abs(c.transform.position.z - cam.transform.position.z) : c.transform.position.z;
            RaycastHit2D[] arr = hits.ToArray();
            int[] order = new int[arr.Length];
            for (int i = 0; i < arr.Length; i++) order[i] = i;
            Array.Sort(order, (i, j) =>
            {
                int d = arr[i].distance.CompareTo(arr[j].distance);
                if (d != 0) return d;
                d = depth(arr[i].collider).CompareTo(depth(arr[j].collider));
                return d != 0 ? d : i.CompareTo(j);
            });
            RaycastHit2D[] result = new RaycastHit2D[arr.Length];
            for (int i = 0; i < arr.Length; i++) result[i] = arr[order[i]];
            return result;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }

        // Colliders under a 3D ray, each taken on its object's z plane; nearest along the ray first.
        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            if (Math.Abs(ray.direction.z) > 1e-12f)
            {
                foreach (Collider2D c in Colliders())
                {
                    float tz = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                    if (tz < 0f) continue;
                    Vector3 p = ray.origin + ray.direction * tz;
                    float f;
                    if (!Meet(c, p, p, out f)) continue;
                    hits.Add(new RaycastHit2D { collider = c, distance = tz, point = p });
                }
            }
            RaycastHit2D[] arr = hits.ToArray();
            int[] order = new int[arr.Length];
            for (int i = 0; i < arr.Length; i++) order[i] = i;
            Array.Sort(order, (i, j) => { int d = arr[i].distance.CompareTo(arr[j].distance); return d != 0 ? d : i.CompareTo(j); });
            int n = Math.Min(results.Length, arr.Length);
            for (int i = 0; i < n; i++) results[i] = arr[order[i]];
            return n;
        }
    }
}
