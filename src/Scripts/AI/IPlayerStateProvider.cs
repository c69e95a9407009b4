using UnityEngine;

namespace Assets.Scripts.AI
{
    /// <summary>
    /// Player state provider for AI
    /// </summary>
    public interface IPlayerStateProvider
    {
        /// <summary>
        /// True when player is not doing "kick sequence"
        /// </summary>
        bool ControlsEnabled { get; }

        /// <summary>
        /// when ball colliders intersect player kick collider
        /// </summary>
        bool InKickRange { get; }

        /// <summary>
        /// Player transform position in world space
        /// </summary>
        Vector3 Position { get; }
    }
}
