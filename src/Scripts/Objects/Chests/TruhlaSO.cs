using System.Collections.Generic;
using Assets.Scripts.Core.Saving;

namespace Assets.Scripts.Objects.Chests
{
    /// <summary>
    /// The four saved chest slots, numbered 1 to 4.
    /// </summary>
    public class TruhlaSO : ASaveObject
    {
        public const int NumOfSlots = 4;

        public List<Truhla> Truhly = new List<Truhla>();

        #region Overrides of ASaveObject

        public override void WriteDefaults()
        {
            Truhly = new List<Truhla>();

            for (int i = 0; i < NumOfSlots; i++)
            {
                Truhly.Add(new Truhla());
            }
        }

        #endregion

        /// <summary>
        /// The slot with a one-based index (1 to 4).
        /// </summary>
        public Truhla GetTruhla(int slotIndex)
        {
            return Truhly[slotIndex - 1];
        }

        /// <summary>
        /// The first empty slot; null when every slot holds a chest.
        /// </summary>
        public Truhla GetFreeSlot()
        {
            for (int i = 0; i < Truhly.Count; i++)
            {
                if (Truhly[i].ChestID == ChestID.Undefined)
                {
                    return Truhly[i];
                }
            }

            return null;
        }

        /// <summary>
        /// One-based index of the first slot holding a chest; 0 when all are empty.
        /// </summary>
        public int GetIndexOfFirstOccupiedSlot()
        {
            for (int i = 0; i < Truhly.Count; i++)
            {
                if (Truhly[i].ChestID != ChestID.Undefined)
                {
                    return i + 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Empties the slot with a one-based index.
        /// </summary>
        public void ClearTruhlu(int slotIndex)
        {
            Truhla truhla = GetTruhla(slotIndex);
            truhla.NewFlag = false;
            truhla.Set(ChestID.Undefined, ChestSecondaryID.Undefined);
        }
    }
}
