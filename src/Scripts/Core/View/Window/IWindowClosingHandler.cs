using System;

namespace Assets.Scripts.Core.View.Window
{
    /// <summary>
    /// WindowController will try to call this method if it is implemented within a concrete window's controller
    /// </summary>
    public interface IWindowClosingHandler
    {
        /// <summary>
        /// The implementer must invoke closingFinishedCallback once its closing work is done.
        /// </summary>
        void OnWindowClosed(Action closingFinishedCallback);
    }
}
