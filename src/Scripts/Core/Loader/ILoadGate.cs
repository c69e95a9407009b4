using strange.extensions.signal.impl;

namespace Assets.Scripts.Core.Loader
{
    /// <summary>
    /// Interface for load gate (blocking of loading assets)
    /// </summary>
    public interface ILoadGate
    {
        /// <summary>
        /// Returns true if we can continue with next loading assets
        /// </summary>
        bool ContinueLoading { get; }
        /// <summary>
        /// The signal to wait on while ContinueLoading is false.
        /// </summary>
        Signal ContinueLoadingSignal { get; }
    }
}
