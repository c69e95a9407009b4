// Stand-in for the Unity engine (headless): Canvas and CanvasGroup.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;

        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Its interactable/blocksRaycasts flags gate Selectables and Pointer clicks below it.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        /// <summary>
        /// False when an enabled CanvasGroup on t or its parents has interactable == false, or
        /// (if checkRaycasts) blocksRaycasts == false.
        /// </summary>
        internal static bool AllowsInteraction(Transform t, bool checkRaycasts)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable || (checkRaycasts && !g.blocksRaycasts)) return false;
                }
            }
            return true;
        }
    }
}
