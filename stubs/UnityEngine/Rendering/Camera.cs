// Stand-in for the Unity engine (headless): Camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>
    /// Keeps its settings and does the orthographic point conversions (an unrotated camera looking
    /// along +z; a perspective camera gets the same math). Render() draws nothing.
    /// </summary>
    public class Camera : Behaviour
    {
        private static readonly List<Camera> _all = new List<Camera>();

        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        private float _aspect = -1f;
        /// <summary>Width / height of the target (screen or targetTexture) unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)pixelWidth / Mathf.Max(1, pixelHeight); }
            set { _aspect = value; }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Camera() { _all.Add(this); }

        private static bool Usable(Camera c) { return c != null && c.enabled && Engine.IsLive(c.gameObject); }

        /// <summary>The first enabled camera tagged "MainCamera" (in creation order), or null.</summary>
        public static Camera main
        {
            get
            {
                Prune();
                foreach (var c in _all) if (Usable(c) && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Enabled cameras in active objects, ordered by depth then creation.</summary>
        public static Camera[] allCameras
        {
            get
            {
                Prune();
                var list = new List<Camera>();
                foreach (var c in _all) if (Usable(c)) list.Add(c);
                // A stable sort: equal depths keep creation order.
                var sorted = new List<Camera>(list.Count);
                foreach (var c in list)
                {
                    int i = sorted.Count;
                    while (i > 0 && sorted[i - 1].depth > c.depth) i--;
                    sorted.Insert(i, c);
                }
                return sorted.ToArray();
            }
        }

        private static void Prune() { _all.RemoveAll(c => c == null); }

        public void Render() { }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            return new Vector3((p.x - c.x) / w + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            return new Vector3(c.x + (v.x - 0.5f) * w, c.y + (v.y - 0.5f) * h, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        }
    }
}
