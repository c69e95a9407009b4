// Stand-in for the Unity engine (headless): Renderer, SpriteRenderer, MeshRenderer, MeshFilter, Mesh and TrailRenderer.
namespace UnityEngine
{
    /// <summary>Keeps its values; draws nothing.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingLayerID;
        public int sortingOrder;

        // Kept outside the fields so that a copy made by Instantiate makes its own on first use.
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Renderer, Material> _instances =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Renderer, Material>();

        /// <summary>
        /// This renderer's own material: the first read copies sharedMaterial (or makes a default
        /// one), and that copy becomes sharedMaterial, as in the engine.
        /// </summary>
        public Material material
        {
            get
            {
                Material own;
                if (!_instances.TryGetValue(this, out own) || own == null || own != sharedMaterial)
                {
                    own = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                    sharedMaterial = own;
                    _instances.AddOrUpdate(this, own);
                }
                return own;
            }
            set { sharedMaterial = value; if (value != null) _instances.AddOrUpdate(this, value); else _instances.Remove(this); }
        }

        /// <summary>World bounds: a box of LocalSize() scaled by the transform, at its position.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = LocalSize(), sc = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x * sc.x), Mathf.Abs(s.y * sc.y), Mathf.Abs(s.z * sc.z)));
            }
        }

        internal virtual Vector3 LocalSize() { return Vector3.zero; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        private Vector2 _size;
        private bool _sizeSet;
        /// <summary>Drawn size in world units: the sprite's size unless set.</summary>
        public Vector2 size
        {
            get { if (_sizeSet) return _size; return sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero; }
            set { _size = value; _sizeSet = true; }
        }

        internal override Vector3 LocalSize() { Vector2 s = size; return new Vector3(s.x, s.y, 0f); }
    }

    public class MeshRenderer : Renderer
    {
        internal override Vector3 LocalSize()
        {
            var f = GetComponent<MeshFilter>();
            return f != null && f.mesh != null ? f.mesh.bounds.size : Vector3.zero;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        /// <summary>Box around the vertices.</summary>
        public Bounds bounds
        {
            get
            {
                if (vertices == null || vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = vertices[0], max = vertices[0];
                foreach (var v in vertices)
                {
                    min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                    max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1f;

        public void Clear() { }
    }
}
