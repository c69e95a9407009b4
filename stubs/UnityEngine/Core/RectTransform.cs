// Stand-in for the Unity engine (headless): RectTransform (layout values kept; anchoredPosition is the local x/y).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal override void TakeOver(Transform old)
        {
            base.TakeOver(old);
            if (old is RectTransform r) CopyRect(r);
        }

        internal override void CopyValues(Transform src)
        {
            base.CopyValues(src);
            if (src is RectTransform r) CopyRect(r);
        }

        void CopyRect(RectTransform r) { m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_Pivot = r.m_Pivot; m_SizeDelta = r.m_SizeDelta; }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        /// <summary>The local x/y of the object (the anchors are not applied to it).</summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }

        /// <summary>Size = sizeDelta plus the anchor spread of the parent's rect (the screen for a root); origin at the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = m_Parent is RectTransform pr ? pr.rect.size : new Vector2(Screen.width, Screen.height);
                Vector2 size = m_SizeDelta + Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
