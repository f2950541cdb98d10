// Stand-in for the Unity engine (not the engine's code): box colliders, rigidbodies moved by
// their velocity, trigger messages and raycasts, written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box that holds the collider, turned with its object.</summary>
        public Bounds bounds
        {
            get
            {
                var b = new Bounds { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue) };
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var w = transform.TransformPoint(corner);
                    b.min = new Vector3(Math.Min(b.min.x, w.x), Math.Min(b.min.y, w.y), Math.Min(b.min.z, w.z));
                    b.max = new Vector3(Math.Max(b.max.x, w.x), Math.Max(b.max.y, w.y), Math.Max(b.max.z, w.z));
                }
                return b;
            }
        }

        /// <summary>Distance along the ray to the box, or -1 when missed or when the origin lies
        /// inside it.</summary>
        internal float Cast(Vector3 origin, Vector3 dir)
        {
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + dir) - center - o;
            float near = float.MinValue, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-7f) { if (Math.Abs(os[i]) > hs[i]) return -1; continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near > far || near < 0 ? -1 : near;
        }
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders =>
            Host.scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        /// <summary>The nearest collider on the mask's layers hit within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Colliders)
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.Cast(origin, dir);
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, point = origin + dir * t, distance = t };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Trigger messages need a rigidbody on one side, on the collider's object or above.</summary>
        static bool HasBody(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.gameObject.components.OfType<Rigidbody>().Any()) return true;
            return false;
        }

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        /// <summary>Moves the rigidbodies that are not kinematic, then sends OnTriggerEnter and
        /// OnTriggerExit to both objects of each pair that starts or stops overlapping.</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Host.scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                if (!rb.isKinematic) rb.transform.position += rb.velocity * dt;
            var all = Colliders.ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in all.Where(c => c.isTrigger))
                foreach (var c in all)
                    if (c.gameObject != t.gameObject && (HasBody(t) || HasBody(c)) && t.bounds.Intersects(c.bounds)) now.Add((t, c));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                Host.Send(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
                Host.Send(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
            }
            // A pair lost by deactivation still gets OnTriggerExit here; Unity sends none.
            foreach (var pair in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList())
            {
                Host.Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
                Host.Send(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
            }
            touching = now;
        }
    }
}
