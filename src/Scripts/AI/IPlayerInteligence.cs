namespace Assets.Scripts.AI
{
    /// <summary>
    /// Over all player information abstraction and interface for AI
    /// </summary>
    public interface IPlayerInteligence
    {
        #region Properties

        /// <summary>
        /// Player Field side : left or right
        /// </summary>
        FieldSide FieldSide { get; set; }

        /// <summary>
        /// Controls for this ai inteligence
        /// </summary>
        IPlayerControls PlayerControls { get; }

        /// <summary>
        /// Read only state of player
        /// </summary>
        IPlayerStateProvider PlayerState { get; }

        /// <summary>
        /// Read only provider of opponent data
        /// </summary>
        IPlayerStateProvider OpponentState { get; }

        #endregion Properties

    }
}
