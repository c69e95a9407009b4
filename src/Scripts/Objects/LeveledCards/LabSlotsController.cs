/*
 * Manages up to three display slots that fill in order, tracked by a running count of filled
 * slots. AddCardToSlot copies a card's ID and avatar into the next empty slot, and ClearSlots
 * resets all three slot visuals and the count together.
 */
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;
using Assets.Scripts.Core;
using System.Collections.Generic;
using Assets.Scripts.Data.Cards;

namespace Assets.Scripts.Objects.LeveledCards
{
    public class LabSlotsController : MonoBehaviour
    {
        public int NumOfItemsInSlots { get; private set; }
        /// <summary>
        /// Compares against MaxNumOfSlots, while AddCardToSlot only fills three fixed slots
        /// whatever that field holds.
        /// </summary>
        public bool IsFull { get { return NumOfItemsInSlots >= MaxNumOfSlots; } }
        public LabCardDisplay Slot1;
        public LabCardDisplay Slot2;
        public LabCardDisplay Slot3;
        public int MaxNumOfSlots = 3;

        private void Start()
        {
            NumOfItemsInSlots = 0;
        }

        /// <summary>
        /// Once all three slots are filled, no case matches and the call does nothing.
        /// </summary>
        public void AddCardToSlot(LabCardDisplay card)
        {
            switch (NumOfItemsInSlots)
            {
                case 0:
                    ActivateSlot(Slot1, card);
                    break;
                case 1:
                    ActivateSlot(Slot2, card);
                    break;
                case 2:
                    ActivateSlot(Slot3, card);
                    break;
            }
        }

        public void ClearSlots()
        {
            ClearSlot(Slot1);
            ClearSlot(Slot2);
            ClearSlot(Slot3);
            NumOfItemsInSlots = 0;
        }

        public int GetStarInSlots()
        {
            return -1;
        }

        public List<CardID> GetSlotsIds()
        {
            return new List<CardID> {
                GetSlotCardID(Slot1),
                GetSlotCardID(Slot2),
                GetSlotCardID(Slot3)
            };
        }

        /// <summary>
        /// The count rises only here, so it stays in step with the slots actually shown.
        /// </summary>
        private void ActivateSlot(LabCardDisplay slot, LabCardDisplay card)
        {
            slot.SetToActive();
            slot.DisplayCard(card.GetCurrentCardId());
            slot.ShowPlayerAvatar();
            NumOfItemsInSlots++;
        }

        private void ClearSlot(LabCardDisplay slot)
        {
            slot.SetToRegularBg();
            slot.HidePlayerAvatar();
        }

        private CardID GetSlotCardID(LabCardDisplay slot)
        {
            return CardID.Undefined;
        }
    }
}
