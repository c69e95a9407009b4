using Assets.Scripts.Core;

namespace Assets.Scripts.AI
{
    /// <summary>
    /// Interface providing control state for AI player that we use in LevelContext / State Machines / Controllers and stuff
    /// </summary>
    public interface IPlayerControls
    {
        /// <summary>
        /// Pressed left key on keyboard
        /// </summary>
        bool MoveLeft { get; set; }

        /// <summary>
        /// Pressed right key on keyboard
        /// </summary>
        bool MoveRight { get; set; }

        /// <summary>
        /// Pressed jump key on keyboard
        /// </summary>
        bool Jump { get; set; }

        /// <summary>
        /// Pressed kick key on keyboard
        /// </summary>
        bool Kick { get; set; }

        /// <summary>
        /// Pressed ability key on keyboard
        /// </summary>
        bool Ability { get; set; }

        /// <summary>
        /// Set alll flags at once
        /// </summary>
        /// <param name="moveLeft"></param>
        /// <param name="moveRight"></param>
        /// <param name="jump"></param>
        /// <param name="kick"></param>
        /// <param name="ability"></param>
        void SetAll(bool moveLeft, bool moveRight, bool jump, bool kick, bool ability);

        /// <summary>
        /// Reset all states
        /// </summary>
        void Reset();
    }
}
