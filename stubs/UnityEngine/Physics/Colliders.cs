// Stand-in for Unity's colliders, Rigidbody and Collision (not the real PhysX/Box2D ones): shapes placed by their transforms.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Colliders compute their world bounds (Aabb) and a ray's entry and exit distances (Cast) from
    /// their transforms, and the physics and raycast code query these. Unlike Unity's simulation,
    /// no mass, drag, angular velocity or rotation is simulated. Rigidbody.Step only adds gravity
    /// to velocity, moves the transform by that velocity, and then applies any pending MovePosition
    /// target.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool enabled = true; // Unity's Collider is a Component with its own enabled
        public bool isTrigger;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        internal bool Live => enabled && !IsDestroyed && gameObject.activeInHierarchy;
        // World axis-aligned box around the shape (rotation applied to the box's corners).
        internal abstract void Aabb(out Vector3 min, out Vector3 max);
        // Ray (d unit length) against the shape: entry t0 and exit t1 along the ray.
        internal abstract bool Cast(Vector3 o, Vector3 d, out float t0, out float t1);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1f, 1f, 1f);

        internal override void Aabb(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2 & 1) - 0.5f) * size.z));
                min = new Vector3(MathF.Min(min.x, p.x), MathF.Min(min.y, p.y), MathF.Min(min.z, p.z));
                max = new Vector3(MathF.Max(max.x, p.x), MathF.Max(max.y, p.y), MathF.Max(max.z, p.z));
            }
        }

        // Slab test in the box's local space (exact for a rotated, scaled box).
        internal override bool Cast(Vector3 o, Vector3 d, out float t0, out float t1)
        {
            Vector3 lo = transform.InverseTransformPoint(o), ld = transform.InverseTransformPoint(o + d) - lo;
            t0 = float.NegativeInfinity; t1 = float.PositiveInfinity;
            return Physics.Slab(lo.x, ld.x, center.x, size.x, ref t0, ref t1) && Physics.Slab(lo.y, ld.y, center.y, size.y, ref t0, ref t1)
                && Physics.Slab(lo.z, ld.z, center.z, size.z, ref t0, ref t1);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius { get { var s = transform.lossyScale; return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z))); } }

        internal override void Aabb(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center); float r = WorldRadius;
            min = new Vector3(c.x - r, c.y - r, c.z - r); max = new Vector3(c.x + r, c.y + r, c.z + r);
        }

        internal override bool Cast(Vector3 o, Vector3 d, out float t0, out float t1) => Physics.Sphere(o - transform.TransformPoint(center), d, WorldRadius, out t0, out t1);
    }

    // 2D shapes lie in the XY plane at their transform's z.
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal abstract bool Cast(Vector2 o, Vector2 d, out float t0, out float t1);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool Cast(Vector2 o, Vector2 d, out float t0, out float t1)
        {
            float z = transform.position.z;
            Vector3 lo = transform.InverseTransformPoint(new Vector3(o.x, o.y, z)), ld = transform.InverseTransformPoint(new Vector3(o.x + d.x, o.y + d.y, z)) - lo;
            t0 = float.NegativeInfinity; t1 = float.PositiveInfinity;
            return Physics.Slab(lo.x, ld.x, offset.x, size.x, ref t0, ref t1) && Physics.Slab(lo.y, ld.y, offset.y, size.y, ref t0, ref t1);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Cast(Vector2 o, Vector2 d, out float t0, out float t1)
        {
            Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f)), s = transform.lossyScale;
            return Physics.Sphere(new Vector3(o.x - c.x, o.y - c.y, 0f), new Vector3(d.x, d.y, 0f), radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.y)), out t0, out t1);
        }
    }

    public class Rigidbody : Component
    {
        [NonSerialized] public Vector3 velocity;
        public bool isKinematic, useGravity = true;
        [NonSerialized] bool moving;
        [NonSerialized] Vector3 target;

        public Vector3 position => transform.position;
        // Takes effect in the next fixed step, as Unity's.
        public void MovePosition(Vector3 position) { moving = true; target = position; }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                if (useGravity) velocity += Physics.Gravity * dt;
                transform.position += velocity * dt;
            }
            if (moving) { transform.position = target; moving = false; }
        }

        // Pushed out of a solid collider: move by d and drop the velocity into it.
        internal void Push(Vector3 d)
        {
            transform.position += d;
            float len = d.magnitude, v = len > 0f ? Vector3.Dot(velocity, d) / len : 0f;
            if (v < 0f) velocity -= d * (v / len);
        }
    }

    /// <summary>
    /// Carries only the other collider and its Rigidbody. Unity's Collision also reports contact
    /// points, impulse and relative velocity, which this stub does not.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other) { collider = other; rigidbody = other.attachedRigidbody; }
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }
}
