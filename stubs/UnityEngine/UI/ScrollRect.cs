// Stand-in for the Unity engine (headless): ScrollRect.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Keeps its scroll position (0..1 normally, bottom/left = 0) and reports changes.</summary>
    public class ScrollRect : UIBehaviour
    {
        [System.Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        private Vector2 _normalized = new Vector2(0f, 1f);

        public Vector2 normalizedPosition
        {
            get { return _normalized; }
            // Only stores the value and raises the event; unlike Unity, it moves no content.
            set { if (_normalized.x == value.x && _normalized.y == value.y) return; _normalized = value; onValueChanged.Invoke(value); }
        }
        public float verticalNormalizedPosition
        {
            get { return _normalized.y; }
            set { normalizedPosition = new Vector2(_normalized.x, value); }
        }
        public float horizontalNormalizedPosition
        {
            get { return _normalized.x; }
            set { normalizedPosition = new Vector2(value, _normalized.y); }
        }
    }
}
