// Stand-in for the Unity engine (headless): Image.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type = Type.Simple;

        private float _fillAmount = 1f;
        /// <summary>Kept within 0..1 like the engine does.</summary>
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp(value, 0f, 1f); } }
    }
}
