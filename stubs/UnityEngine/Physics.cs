// Stand-in for the game engine (Unity cannot run here): box colliders, ray queries and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A box: a centre and a size, scaled by the object's scale; a unit cube when not set.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Live
        {
            get { return enabled && !destroyed && !gameObject.isPrefab && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Bounds returns the axis-aligned box that encloses the rotated box, so rays and trigger
        /// overlaps test a rotated collider as that larger box, unlike Unity, which tests the
        /// oriented box itself.
        /// </summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(center);
            Vector3 half = Vector3.Scale(size, t.lossyScale) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = c - ext;
            max = c + ext;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float touch = 1e-4f;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            if (hits.Length == 0) return false;
            hitInfo = hits.OrderBy(h => h.distance).First();
            return true;
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Engine.LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Bounds(out Vector3 min, out Vector3 max);
                float distance;
                if (Intersect(ray, min, max, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance });
                }
            }
            return hits.ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, DefaultRaycastLayers);
        }

        // Slab test; a box that holds the ray's start is not hit.
        static bool Intersect(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            distance = 0f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (o < min[i] - 1e-5f || o > max[i] + 1e-5f) inside = false;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            if (inside || tMax < tMin || tMin < 0f) return false;
            distance = tMin;
            return true;
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            for (int i = 0; i < 3; i++)
            {
                if (amax[i] - bmin[i] <= touch || bmax[i] - amin[i] <= touch) return false;
            }
            return true;
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        // One physics step: Enter for new overlaps, Stay for lasting ones, Exit for parted ones.
        internal static void StepTriggers()
        {
            List<Collider> live = Engine.LiveColliders().ToList();
            Vector3[] min = new Vector3[live.Count], max = new Vector3[live.Count];
            for (int i = 0; i < live.Count; i++) live[i].Bounds(out min[i], out max[i]);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (Overlap(min[i], max[i], min[j], max[j])) now.Add(a.order < b.order ? (a, b) : (b, a));
                }
            }
            foreach ((Collider a, Collider b) in touching.ToList())
            {
                if (now.Contains((a, b)) && a.Live && b.Live) continue;
                touching.Remove((a, b));
                Send(a, b, "OnTriggerExit");
            }
            foreach ((Collider a, Collider b) in now)
            {
                if (!a.Live || !b.Live) continue;
                bool stay = touching.Contains((a, b));
                touching.Add((a, b));
                Send(a, b, stay ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        static void Send(Collider a, Collider b, string message)
        {
            if (!a.destroyed && a.gameObject.activeInHierarchy) Engine.SendTo(a.gameObject, message, b);
            if (!b.destroyed && b.gameObject.activeInHierarchy) Engine.SendTo(b.gameObject, message, a);
        }
    }
}
