using System;

namespace Assets.Scripts.Core.Saving
{
    /// <summary>
    /// Interface for SaveLoad object implementations.
    /// </summary>
    public interface ISaveObject : ISavableObject
    {
        /// <summary>
        /// This is an Action property, not an event, so assigning it replaces any earlier handler.
        /// </summary>
        Action OnSaveEvent { get; set; }

        /// <summary>
        /// Writes the default values.
        /// </summary>
        void WriteDefaults();
    }
}
