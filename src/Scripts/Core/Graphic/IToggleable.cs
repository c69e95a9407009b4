namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// One bool drives both directions; there is no separate Show or Hide.
    /// </summary>
    public interface IToggleable
    {
        /// <summary>
        /// Display object with true, hide with false.
        /// </summary>
        void SetState(bool state);
    }
}
