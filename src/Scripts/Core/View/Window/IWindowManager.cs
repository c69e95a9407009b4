using System;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Core.View.Window
{
    public interface IWindowManager
    {
        /// <summary>
        /// Carries each WindowEventType change together with the detail of the affected window.
        /// </summary>
        Signal<WindowEventType, WindowDetail> OnWindowEventSignal { get; }

        bool CloseWindow(WindowID windowId, object returnValue = null);

        /// <summary>
        /// Use this overload to close the one instance returned by OpenWindow when the same
        /// WindowID can be open more than once.
        /// </summary>
        bool CloseWindow(WindowDetail window, object returnValue = null);

        /// <summary>
        /// Opens the window.
        /// </summary>
        /// <param name="windowId">From WindowID enum.</param>
        /// <param name="parent">Window parent.</param>
        /// <param name="context">Window context.</param>
        /// <param name="onClosedCallback">Callback invoked when window is completely closed.</param>
        /// <returns>Null if window can't be opened, WindowDetail object otherwise.</returns>
        WindowDetail OpenWindow(
            WindowID windowId,
            WindowDetail parent,
            object context = null,
            Action<WindowDetail, object> onClosedCallback = null,
            Action<WindowDetail> onOpenedCallback = null
        );
    }
}
