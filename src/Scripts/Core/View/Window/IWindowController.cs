/*
 * Internal window controller contract: holds its WindowDetail, closes with or without a result,
 * reacts when open and close animations finish, and hides or shows.
 */
using System;

namespace Assets.Scripts.Core.View.Window
{
    internal interface IWindowController : IViewEventBehavior
    {
        WindowDetail WindowDetail { get; set; }

        void OnWindowClosed(Action closingFinishedCallback);

        void CloseWindow(object result);

        void CloseWindow();

        void OnWindowCloseAnimationFinished();

        void OnWindowOpenAnimationFinished();

        void Hide();

        void Show();
    }
}
