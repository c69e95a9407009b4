using System;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Objects.Chests
{
    /// <summary>
    /// One chest slot. A ChestID of Undefined (0) means the slot is empty.
    /// </summary>
    [Serializable]
    public class Truhla
    {
        public ChestID ChestID;
        public ChestSecondaryID ChestSecondaryID;

        /// <summary>
        /// Set when a chest drops into the slot; the slot shows its arrival animation once and
        /// clears it.
        /// </summary>
        public bool NewFlag;

        /// <summary>
        /// Dispatched whenever the slot gets a chest or is emptied.
        /// </summary>
        [NonSerialized]
        public Signal<Truhla> OnChangedSignal = new Signal<Truhla>();

        /// <summary>
        /// Puts a chest in the slot; Undefined IDs empty it.
        /// </summary>
        public void Set(ChestID chestID, ChestSecondaryID secondaryID)
        {
            ChestID = chestID;
            ChestSecondaryID = secondaryID;

            OnChangedSignal.Dispatch(this);
        }
    }
}
