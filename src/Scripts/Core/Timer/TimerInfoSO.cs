using System;

namespace Assets.Scripts.Core.Timer
{
    /// <summary>
    /// One saved timer: it runs from StartTicks until ExpirationTicks (UTC wall-clock ticks) and
    /// then stays expired, kept with its id until it is removed.
    /// </summary>
    [Serializable]
    public class TimerInfoSO
    {
        public string ID;
        public string Param;

        /// <summary>
        /// The whole length of the timer in seconds, from its start to its expiration.
        /// </summary>
        public float Duration;

        public long StartTicks;
        public long ExpirationTicks;

        public bool IsExpired;

        /// <summary>
        /// Set by whoever has acted on the expiration, so it is not acted on again.
        /// </summary>
        public bool IsConsumed;
    }
}
