// Stand-in for the Unity engine (headless): Collider2D, BoxCollider2D, CircleCollider2D and PhysicsMaterial2D.
namespace UnityEngine
{
    /// <summary>Surface of a collider: pairs use max(bounciness) and sqrt(friction·friction).</summary>
    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    /// <summary>
    /// A shape the physics step tests for contacts. Shapes are axis-aligned (rotation is ignored)
    /// and scaled by the product of the local scales up the hierarchy.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        protected Collider2D() { PhysicsWorld2D.Register(this); }

        /// <summary>The Rigidbody2D on this object or its nearest parent that has one; null = static.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector2 min, max;
                GetAabb(out min, out max);
                return new Bounds((Vector3)((min + max) * 0.5f), (Vector3)(max - min));
            }
        }

        internal float Friction { get { return sharedMaterial != null ? sharedMaterial.friction : 0.4f; } }
        internal float Bounciness { get { return sharedMaterial != null ? sharedMaterial.bounciness : 0f; } }

        internal Vector2 WorldScale()
        {
            float sx = 1f, sy = 1f;
            for (Transform t = transform; t != null; t = t.parent) { sx *= t.localScale.x; sy *= t.localScale.y; }
            return new Vector2(Mathf.Abs(sx), Mathf.Abs(sy));
        }

        internal Vector2 WorldCenter()
        {
            Vector2 s = WorldScale();
            Vector3 p = transform.position;
            return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
        }

        internal abstract void GetAabb(out Vector2 min, out Vector2 max);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal Vector2 HalfExtents() { Vector2 s = WorldScale(); return new Vector2(size.x * s.x * 0.5f, size.y * s.y * 0.5f); }

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            Vector2 c = WorldCenter(), h = HalfExtents();
            min = c - h; max = c + h;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius() { Vector2 s = WorldScale(); return radius * Mathf.Max(s.x, s.y); }

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            Vector2 c = WorldCenter(); float r = WorldRadius();
            min = new Vector2(c.x - r, c.y - r); max = new Vector2(c.x + r, c.y + r);
        }
    }
}
