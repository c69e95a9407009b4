/*
 * Declares the event values for opening a channel; OpenChannel has the value zero.
 */
namespace Events
{
    public enum OpenChannelEvent : int
    {
        OpenChannel,
    }
}
