/*
 * Window lifecycle events with fixed values 0 to 4, ending with AllClosed.
 */
namespace Assets.Scripts.Core.View.Window
{
    public enum WindowEventType
    {
        Opening = 0,
        Open = 1,
        Closing = 2,
        Closed = 3,
        AllClosed = 4,
    }
}
