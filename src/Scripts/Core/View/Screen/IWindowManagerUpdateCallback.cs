/*
 * Receives window manager events with the event type and the affected window's details.
 */
using Assets.Scripts.Core.View.Window;

namespace Assets.Scripts.Core.View.Screen
{
    public interface IWindowManagerUpdateCallback
    {
        void OnWindowManagerUpdate(WindowEventType eventType, WindowDetail windowDetail);
    }
}
