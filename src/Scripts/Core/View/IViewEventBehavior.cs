/*
 * Tree of views with parent and child links through which back-key presses and game events travel;
 * each handler reports through its out flag whether propagation stops.
 */
namespace Assets.Scripts.Core.View
{
    public interface IViewEventBehavior
    {
        bool AddChildView(IViewEventBehavior viewEventBehavior);
        bool RemoveChildView(IViewEventBehavior viewEventBehavior);
        bool RemoveFromParent();

        /// <summary>
        /// With GetChildAt, lets callers walk the children by index.
        /// </summary>
        int ChildCount();
        IViewEventBehavior GetChildAt(int index);

        object Context { get; }
        IViewEventBehavior ParentView { get; }

        void PropagateBackKeyPress(out bool stopPropagation);
        void OnBackKeyPress(out bool stopPropagation);

        /// <summary>
        /// bubbles defaults to true; param travels with the event.
        /// </summary>
        void PropagateGameEvent(string eventID, bool bubbles = true, object param = null);
        void OnGameEvent(string eventID, out bool stopPropagation, object param = null);
    }
}
