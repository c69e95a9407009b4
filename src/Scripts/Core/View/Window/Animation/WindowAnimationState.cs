/*
 * Window animation phases: closed, opening, open and closing.
 */
namespace Assets.Scripts.Core.View.Window.Animation
{
    public enum WindowAnimationState
    {
        Closed,
        Opening,
        Open,
        Closing
    }
}
