// Stand-in for Unity's Physics and Physics2D (not PhysX/Box2D): raycasts against collider shapes, and trigger/collision messages by bounds overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"
        internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<long> contacts = new HashSet<long>(), next = new HashSet<long>();

        // A ray starting inside a collider does not hit it (as Unity's).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray) => Cast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers);

        static RaycastHit[] Cast(Vector3 o, Vector3 dir, float max, int mask)
        {
            float len = dir.magnitude;
            if (len < 1e-6f) return new RaycastHit[0];
            Vector3 d = dir / len;
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.Live && (mask & (1 << c.gameObject.layer)) != 0 && c.Cast(o, d, out float t0, out _) && t0 >= 0f && t0 <= max)
                    hits.Add(new RaycastHit { collider = c, distance = t0, point = o + d * t0 });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Narrows [t0, t1] to where o + t*d lies within center +- size/2 on one axis.
        internal static bool Slab(float o, float d, float center, float size, ref float t0, ref float t1)
        {
            float lo = center - MathF.Abs(size) / 2f, hi = center + MathF.Abs(size) / 2f;
            if (MathF.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            t0 = MathF.Max(t0, MathF.Min(a, b)); t1 = MathF.Min(t1, MathF.Max(a, b));
            return t0 <= t1;
        }

        // Ray from oc (relative to the centre) along unit d (or zero: point test) against a sphere.
        internal static bool Sphere(Vector3 oc, Vector3 d, float r, out float t0, out float t1)
        {
            float b = Vector3.Dot(oc, d), disc = b * b - (Vector3.Dot(oc, oc) - r * r);
            t0 = -b - MathF.Sqrt(MathF.Max(disc, 0f)); t1 = -b + MathF.Sqrt(MathF.Max(disc, 0f));
            return disc >= 0f;
        }

        struct Shape { public Collider c; public Rigidbody rb; public Vector3 min, max; public bool dynamic; }

        // Called by the engine after FixedUpdate in every fixed step: moves bodies, then sends
        // OnTriggerEnter(Collider) / OnCollisionEnter(Collision) to both sides of each pair that
        // starts touching. A pair needs a Rigidbody on one side; a collision also needs a non-kinematic one.
        internal static void EngineFixedStep()
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(Time.fixedDeltaTime);
            var shapes = new List<Shape>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live) continue;
                var s = new Shape { c = c, rb = c.attachedRigidbody };
                s.dynamic = s.rb != null && !s.rb.isKinematic;
                c.Aabb(out s.min, out s.max);
                shapes.Add(s);
            }
            var enter = new List<(Collider, Collider, bool)>();
            next.Clear();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape p = shapes[i], q = shapes[j];
                    if ((p.rb == null && q.rb == null) || (p.rb != null && p.rb == q.rb)) continue;
                    if (p.min.x > q.max.x || q.min.x > p.max.x || p.min.y > q.max.y || q.min.y > p.max.y || p.min.z > q.max.z || q.min.z > p.max.z) continue;
                    bool trigger = p.c.isTrigger || q.c.isTrigger;
                    if (!trigger && !p.dynamic && !q.dynamic) continue;
                    if (!trigger) Separate(p, q);
                    int a = p.c.GetInstanceID(), b = q.c.GetInstanceID();
                    long key = ((long)Math.Min(a, b) << 32) | (uint)Math.Max(a, b);
                    next.Add(key);
                    if (!contacts.Contains(key)) enter.Add((p.c, q.c, trigger));
                }
            (contacts, next) = (next, contacts);
            foreach (var (p, q, trigger) in enter) { Send(p, q, trigger); Send(q, p, trigger); }
        }

        // Pushes the non-kinematic side(s) out along the axis of least overlap.
        static void Separate(Shape p, Shape q)
        {
            float ox = MathF.Min(p.max.x, q.max.x) - MathF.Max(p.min.x, q.min.x), oy = MathF.Min(p.max.y, q.max.y) - MathF.Max(p.min.y, q.min.y),
                  oz = MathF.Min(p.max.z, q.max.z) - MathF.Max(p.min.z, q.min.z);
            Vector3 push = ox <= oy && ox <= oz ? new Vector3(p.min.x + p.max.x < q.min.x + q.max.x ? -ox : ox, 0f, 0f)
                : oy <= oz ? new Vector3(0f, p.min.y + p.max.y < q.min.y + q.max.y ? -oy : oy, 0f)
                : new Vector3(0f, 0f, p.min.z + p.max.z < q.min.z + q.max.z ? -oz : oz);
            if (p.dynamic && q.dynamic) push = push * 0.5f;
            if (p.dynamic) p.rb.Push(push);
            if (q.dynamic) q.rb.Push(-push);
        }

        // To the collider's object, and to its Rigidbody's object when that is another one.
        static void Send(Collider self, Collider other, bool trigger)
        {
            string msg = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            object arg = trigger ? other : new Collision(other);
            self.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
            => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        // A zero direction (a ray along Z) hits the colliders that contain the origin. Colliders
        // containing the origin are hit at distance 0; ties go to the one nearest the viewer (lowest z).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            float len = direction.magnitude;
            Vector2 d = len > 1e-6f ? new Vector2(direction.x / len, direction.y / len) : new Vector2(0f, 0f);
            var hits = new List<RaycastHit2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Cast(origin, d, out float t0, out float t1) || t1 < 0f) continue;
                float t = MathF.Max(t0, 0f);
                if (t <= distance) hits.Add(new RaycastHit2D { collider = c, distance = t, point = new Vector2(origin.x + d.x * t, origin.y + d.y * t) });
            }
            return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).ToArray();
        }
    }
}
