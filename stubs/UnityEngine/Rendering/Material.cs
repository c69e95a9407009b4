// Stand-in for the Unity engine (headless): Material, Shader and BlendMode.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader known only by name; Find never fails headless.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();

        /// <summary>
        /// Any non-null name yields a shader, created and cached on first request; Unity's
        /// Shader.Find returns null for a name it does not know.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!_byName.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; _byName[name] = s; }
            return s;
        }
    }

    /// <summary>Keeps its shader and property values.</summary>
    public class Material : Object
    {
        public Shader shader;
        private readonly Dictionary<string, object> _props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source._props) _props[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string name, Texture value) { _props[name] = value; }
        public void SetFloat(string name, float value) { _props[name] = value; }
        public void SetInt(string name, int value) { _props[name] = (float)value; }
        public void SetColor(string name, Color value) { _props[name] = value; }

        public Texture GetTexture(string name) { object v; return _props.TryGetValue(name, out v) ? v as Texture : null; }
        public float GetFloat(string name) { object v; return _props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public Color GetColor(string name) { object v; return _props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
}
