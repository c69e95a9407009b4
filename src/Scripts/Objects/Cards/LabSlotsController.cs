/*
 * Fills three lab display slots in order with the cards passed in and counts how many are filled.
 * AddCardToSlot shows a card's ID in the next free slot. ClearSlots restores the background and
 * hides the avatar of all three slots, then resets the count. Slot 1 is read as the star count of
 * the whole set.
 */
using System.Collections.Generic;
using Assets.Scripts.Graphic.Cards;
using UnityEngine;

namespace Assets.Scripts.Objects.Cards
{
    public class LabSlotsController : MonoBehaviour
    {
        public LabCardDisplay Slot1;
        public LabCardDisplay Slot2;
        public LabCardDisplay Slot3;

        public int MaxNumOfSlots = 3;

        public int NumOfItemsInSlots { get; private set; }

        /// <summary>
        /// MaxNumOfSlots is a public field, so it can disagree with the three slots AddCardToSlot
        /// actually fills.
        /// </summary>
        public bool IsFull { get { return NumOfItemsInSlots >= MaxNumOfSlots; } }

        private void Start()
        {
            NumOfItemsInSlots = 0;
        }

        /// <summary>
        /// Picks the slot by the current count. At three or more no case matches, so extra cards
        /// are ignored and the count stops rising.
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

        /// <summary>
        /// Reads only Slot1, so the result assumes every filled slot shares its star count; -1
        /// means no slot is filled.
        /// </summary>
        public int GetStarInSlots()
        {
            if (NumOfItemsInSlots > 0)
            {
                return Slot1.GetCurrentCardStars();
            }

            return -1;
        }

        /// <summary>
        /// Always returns three entries in slot order, with null where a slot reports no card.
        /// </summary>
        public List<CardID> GetSlotsIds()
        {
            List<CardID> ids = new List<CardID>();
            ids.Add(GetSlotCardID(Slot1));
            ids.Add(GetSlotCardID(Slot2));
            ids.Add(GetSlotCardID(Slot3));
            return ids;
        }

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
            if (slot.GetCurrentCardId() != null)
                return slot.GetCurrentCardId();
            return null;
        }
    }
}
