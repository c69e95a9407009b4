// Stand-in for the Unity engine (headless): Text.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
    }
}
