// Stand-in for the Unity engine (headless): Graphic and MaskableGraphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A UI element that would draw; here it only keeps its values.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }
}
