using UnityEngine;

namespace Assets.Scripts.AI
{
    /// <summary>
    /// Velocity is per second: at 10 and a 0.02 s step, the ball moves 0.2 units.
    /// </summary>
    public interface IBallStateProvider
    {
        /// <summary>
        /// Ball position in worls space
        /// </summary>
        Vector3 Position { get; }

        /// <summary>
        /// Ball velocity measured in "units / second"
        /// </summary>
        Vector3 Velocity { get; }
    }
}
