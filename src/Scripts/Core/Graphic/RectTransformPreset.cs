using UnityEngine;

namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// A stored RectTransform layout (anchors, pivot, position and size) that can be applied to
    /// any RectTransform.
    /// </summary>
    [System.Serializable]
    public class RectTransformPreset
    {
        public Vector2 AnchorMin;
        public Vector2 AnchorMax;
        public Vector2 Pivot;
        public Vector2 AnchoredPosition;
        public Vector2 SizeDelta;

        /// <summary>
        /// Anchors and pivot are set before the position and size, which are measured from them.
        /// </summary>
        public void LoadTo(RectTransform rectTransform)
        {
            rectTransform.anchorMin = AnchorMin;
            rectTransform.anchorMax = AnchorMax;
            rectTransform.pivot = Pivot;
            rectTransform.anchoredPosition = AnchoredPosition;
            rectTransform.sizeDelta = SizeDelta;
        }
    }
}
