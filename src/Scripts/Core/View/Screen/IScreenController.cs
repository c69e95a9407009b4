/*
 * Screen lifecycle on top of view events: initialize, prepare with arguments, activate or
 * deactivate, then focus, ready and closing callbacks.
 */
namespace Assets.Scripts.Core.View.Screen
{
    public interface IScreenController : IViewEventBehavior
    {

        void InitializeScreen();

        void PrepareScreen(params object[] list);

        void DeactivateScreen();

        void ActivateScreen();

        void OnFocus();

        void OnScreenReady();

        void OnScreenClosing();
    }
}
