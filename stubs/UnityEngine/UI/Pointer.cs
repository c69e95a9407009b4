// Stand-in for the Unity engine (headless): Pointer, the host/test way to press UI objects.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Sends pointer events to a GameObject as a tap on it would: to every enabled handler on the
    /// nearest object (itself or a parent) that has a handler for that event. Nothing happens, and
    /// false is returned, when the object is not live (inactive, or in no loaded scene) or an
    /// enabled CanvasGroup above it has interactable or blocksRaycasts off. Returns true when some
    /// handler was called. An exception from a handler is logged (Debug.LogException), as the engine does.
    /// </summary>
    public static class Pointer
    {
        /// <summary>Down, Up, then Click.</summary>
        public static bool Click(GameObject target)
        {
            if (!Reachable(target)) return false;
            var data = NewData(target);
            bool handled = Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            handled |= Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            handled |= Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            return handled;
        }

        public static bool Down(GameObject target)
        {
            if (!Reachable(target)) return false;
            var data = NewData(target);
            return Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        }

        public static bool Up(GameObject target)
        {
            if (!Reachable(target)) return false;
            var data = NewData(target);
            return Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        }

        private static bool Reachable(GameObject target)
        {
            return target != null && Engine.IsLive(target) && CanvasGroup.AllowsInteraction(target.transform, true);
        }

        private static PointerEventData NewData(GameObject target)
        {
            var rt = target.transform as RectTransform;
            return new PointerEventData { pointerPress = target, position = rt != null ? (Vector2)rt.position : Vector2.zero };
        }

        private static bool Execute<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (var c in t.GetComponents<Component>())
                {
                    var h = c as T;
                    if (h == null) continue;
                    var b = c as Behaviour;
                    if (b != null && !b.isActiveAndEnabled) continue;
                    handlers.Add(h);
                }
                if (handlers.Count == 0) continue;
                // As the engine's event system does, a handler's exception is logged and the rest go on.
                foreach (var h in handlers)
                {
                    try { call(h); }
                    catch (System.Exception e) { Debug.LogException(e); }
                }
                return true;
            }
            return false;
        }
    }
}
