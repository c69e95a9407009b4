using System;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Core.Saving
{
    /// <summary>
    /// Base of the objects a JSDataStorage keeps. Their serialized fields are what is written to
    /// the save file; OnSaveEvent is a property, so it is never part of the saved data.
    /// </summary>
    public abstract class ASaveObject : ISaveObject
    {
        /// <summary>
        /// Set by the storage that holds this object; Save invokes it.
        /// </summary>
        public Action OnSaveEvent { get; set; }

        /// <summary>
        /// Writes the values of a new game; the storage calls it when there is no save file yet.
        /// </summary>
        public abstract void WriteDefaults();

        /// <summary>
        /// Runs once the object is ready, after loading or after WriteDefaults, to rebuild what is
        /// not serialized. Overrides call base.OnInitialized().
        /// </summary>
        protected internal virtual void OnInitialized()
        {
        }

        /// <summary>
        /// Asks the storage that holds this object to write it. False when no storage holds it
        /// (OnSaveEvent not set) or when the file could not be written; the failure is logged.
        /// </summary>
        public bool Save()
        {
            Action onSaveEvent = OnSaveEvent;

            if (onSaveEvent == null)
            {
                return false;
            }

            try
            {
                onSaveEvent();
            }
            catch (IOException e)
            {
                Debug.LogErrorFormat("[ASaveObject] {0} not saved: {1}", GetType().Name, e.Message);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                Debug.LogErrorFormat("[ASaveObject] {0} not saved: {1}", GetType().Name, e.Message);
                return false;
            }

            return true;
        }
    }
}
