// Stand-in for the Unity engine (headless): Sprite, SpriteAlignment and SpriteMeshType.
namespace UnityEngine
{
    public enum SpriteAlignment { Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom }
    public enum SpriteMeshType { FullRect, Tight }

    /// <summary>A rectangle of a texture with a pivot (in pixels) and a pixels-per-unit scale.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>Pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector2[] vertices { get; private set; }
        public ushort[] triangles { get; private set; }

        /// <summary>Local bounds in world units, around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
                Vector3 center = new Vector3(w * 0.5f - pivot.x / pixelsPerUnit, h * 0.5f - pivot.y / pixelsPerUnit, 0f);
                return new Bounds(center, new Vector3(w, h, 0f));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight);
        }

        /// <summary>pivot is normalized (0..1 of the rect), as in the engine.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            var s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
            s.name = texture != null ? texture.name : "";
            s.vertices = new[] { new Vector2(0, 0), new Vector2(0, rect.height), new Vector2(rect.width, 0), new Vector2(rect.width, rect.height) };
            s.triangles = new ushort[] { 0, 1, 2, 2, 1, 3 };
            return s;
        }

        /// <summary>Replaces the mesh (vertices in pixels, relative to the rect).</summary>
        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            this.vertices = vertices;
            this.triangles = triangles;
        }

        /// <summary>Host/test helper: a blank named sprite on a blank texture of the given size in pixels, pivot centred, 100 pixels per unit.</summary>
        public static Sprite Placeholder(string name, int width = 100, int height = 100)
        {
            var tex = new Texture2D(width, height);
            tex.name = name;
            var s = Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100f);
            s.name = name;
            return s;
        }
    }
}
