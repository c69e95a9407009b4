/*
 * Drives the album screen's four team slots (attacker, midfielder, defender, goalkeeper) as
 * AlbumTeamSlot instances on top of TeamController. EnableForChange puts one slot into pick mode
 * and previews how a candidate's stat differs from the current team value. ChangeTeamCard writes a
 * new card into a slot, refreshes TeamStats and plays a sound. RemoveCard empties whichever slot
 * holds a card. When the affected card is the campaign's selected card, the selection moves to the
 * new card or to the first remaining team card. Slot clicks come back through SignalOnTeamChanged,
 * which the slots dispatch.
 */
using System;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Graphic.Team;
using Assets.Scripts.Objects.LeveledCards;
using static Assets.Scripts.Objects.LeveledCards.CardUpgradeConstants;
using Assets.Scripts.Objects.LeveledCards.Presets;
using strange.extensions.signal.impl;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Screens.AlbumScreen
{
    public class AlbumTeamController : TeamController
    {
        /// <summary>
        /// Sentinel meaning no position case has set the difference. The check at the end of
        /// EnableForChange compares against it before showing additions.
        /// </summary>
        private const int AdditionInitialValue = -123456789;

        /// <summary>
        /// Carries the clicked slot's position and the card ID currently in that slot;
        /// AlbumTeamSlot.SlotCardChanged dispatches it.
        /// </summary>
        private readonly Signal<PlayerClassTag, CardID> _signalOnTeamChanged =
                new Signal<PlayerClassTag, CardID>();

        public Signal<PlayerClassTag, CardID> SignalOnTeamChanged { get { return _signalOnTeamChanged; } }

        /// <summary>
        /// Undefined is ignored.
        /// </summary>
        public void RemoveCard(CardID cardToRemove)
        {
            if (cardToRemove == CardID.Undefined)
                return;

            // Slots are checked in the order attacker, midfielder, defender. Any ID not matched by
            // those three clears the goalkeeper slot.
            if(cardToRemove == AttackerSlot.AttachedCard.LinkedCardID)
                ((AlbumTeamSlot)AttackerSlot).RemoveCardFromSlot();
            else if(cardToRemove == MidfielderSlot.AttachedCard.LinkedCardID)
                ((AlbumTeamSlot)MidfielderSlot).RemoveCardFromSlot();
            else if(cardToRemove == DefenderSlot.AttachedCard.LinkedCardID)
                ((AlbumTeamSlot)DefenderSlot).RemoveCardFromSlot();
            else
                ((AlbumTeamSlot)GoalKeeperSlot).RemoveCardFromSlot();

            // Runs after the slot is cleared, so ChangeSelectedCard no longer finds the removed
            // card in its slot.
            if(cardToRemove == CampaignGlobalData.CurrentLeveledCardID)
                ChangeSelectedCard();

            // Totals are recomputed from the remaining cards, and any preview additions are
            // cleared.
            if(TeamStats != null)
            {
                TeamStats.UpdateValues(GetAttackValue(), GetMidfieldValue(), GetDefendValue(), GetGoalKeepValue());
                TeamStats.HideAllAdditions();
            }
        }

        /// <summary>
        /// The difference is the candidate's stat minus the team's current value for that position;
        /// the midfielder compares Speed. For example, a candidate Attack of 85 against a team
        /// attack value of 70 gives +15. Null stats give 0, which hides the addition.
        /// </summary>
        public void EnableForChange(LevelStats playerLevelStats, PlayerClassTag playerClass)
        {
            var qualityDifference = AdditionInitialValue;
            switch(playerClass)
            {
                case PlayerClassTag.Attack:
                    qualityDifference = playerLevelStats != null ? playerLevelStats.Attack - GetAttackValue() : 0;
                    ((AlbumTeamSlot)AttackerSlot).EnableForChange(qualityDifference);
                    
                    // An empty slot also shows its hint text.
                    if (!AttackerSlot.Occupied)
                    {
                        ((AlbumTeamSlot)AttackerSlot).ShowHintText();
                    }
                    
                    break;
                case PlayerClassTag.Defense:
                    qualityDifference = playerLevelStats != null ? playerLevelStats.Defense - GetDefendValue() : 0;
                    ((AlbumTeamSlot)DefenderSlot).EnableForChange(qualityDifference);

                    if (!DefenderSlot.Occupied)
                    {
                        ((AlbumTeamSlot)DefenderSlot).ShowHintText();
                    }

                    break;
                case PlayerClassTag.Midfielder:
                    qualityDifference = playerLevelStats != null ? playerLevelStats.Speed - GetMidfieldValue() : 0;
                    ((AlbumTeamSlot)MidfielderSlot).EnableForChange(qualityDifference);

                    if (!MidfielderSlot.Occupied)
                    {
                        ((AlbumTeamSlot)MidfielderSlot).ShowHintText();
                    }

                    break;
                case PlayerClassTag.GoalKeeper:
                    qualityDifference = playerLevelStats != null ? playerLevelStats.Goal - GetGoalKeepValue() : 0;
                    ((AlbumTeamSlot)GoalKeeperSlot).EnableForChange(qualityDifference);

                    if (!GoalKeeperSlot.Occupied)
                    {
                        ((AlbumTeamSlot)GoalKeeperSlot).ShowHintText();
                    }

                    break;

                default:

                    throw new ArgumentOutOfRangeException("playerClass");
            }

            // Earlier additions are cleared first, then the difference is shown on the matching
            // stat and on the overall total.
            if (qualityDifference != AdditionInitialValue && TeamStats != null)
            {
                TeamStats.HideAllAdditions();
                TeamStats.UpdateAdditions(playerClass, qualityDifference);
            }
        }

        /// <summary>
        /// Ends pick mode on all four slots, whichever one was enabled.
        /// </summary>
        public void DisableForChange()
        {
            ((AlbumTeamSlot)AttackerSlot).DisableForChange();
            ((AlbumTeamSlot)MidfielderSlot).DisableForChange();
            ((AlbumTeamSlot)DefenderSlot).DisableForChange();
            ((AlbumTeamSlot)GoalKeeperSlot).DisableForChange();
        }

        public void HideAdditions()
        {
            if (TeamStats != null)
            {
                TeamStats.HideAllAdditions();
            }
        }

        public void ChangeTeamCard( PlayerClassTag position, CardID newID )
        {
            // Pick mode is switched off on every slot before the target slot receives its new
            // card.
            DisableForChange();
            var oldCardID = CardID.Undefined;
            switch (position)
            {
                case PlayerClassTag.Attack:
                    // The old ID is read before SetNewCard overwrites the slot, so it can be
                    // compared with the selected card afterwards.
                    oldCardID = AttackerSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot)AttackerSlot).SetNewCard(newID);
                    break;
                case PlayerClassTag.Defense:
                    oldCardID = DefenderSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot)DefenderSlot).SetNewCard(newID);
                    break;
                case PlayerClassTag.Midfielder:
                    oldCardID = MidfielderSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot)MidfielderSlot).SetNewCard(newID);
                    break;
                case PlayerClassTag.GoalKeeper:
                    oldCardID = GoalKeeperSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot)GoalKeeperSlot).SetNewCard(newID);
                    break;

                default:

                    throw new ArgumentOutOfRangeException("position");
            }

            // If the replaced card was the selected one, the selection moves to the card that took
            // its place.
            if (oldCardID == CampaignGlobalData.CurrentLeveledCardID)
            {
                CardUtils.SelectCard(newID);
            }

            if (TeamStats != null)
            {
                TeamStats.UpdateValues(GetAttackValue(), GetMidfieldValue(), GetDefendValue(), GetGoalKeepValue());
                TeamStats.HideAllAdditions();
            }
            
            SoundManager.PlaySFX(SoundModel.Instance.UpgradeBought);
        }

        /// <summary>
        /// Selects the first occupied slot with a defined card, in the order attacker, midfielder,
        /// defender, goalkeeper. It logs an error when every slot is empty.
        /// </summary>
        private void ChangeSelectedCard()
        {
            if (AttackerSlot.Occupied && AttackerSlot.AttachedCard.LinkedCardID != CardID.Undefined)
                CardUtils.SelectCard(AttackerSlot.AttachedCard.LinkedCardID);
            else if (MidfielderSlot.Occupied && MidfielderSlot.AttachedCard.LinkedCardID != CardID.Undefined)
                CardUtils.SelectCard(MidfielderSlot.AttachedCard.LinkedCardID);
            else if (DefenderSlot.Occupied && DefenderSlot.AttachedCard.LinkedCardID != CardID.Undefined)
                CardUtils.SelectCard(DefenderSlot.AttachedCard.LinkedCardID);
            else if (GoalKeeperSlot.Occupied && GoalKeeperSlot.AttachedCard.LinkedCardID != CardID.Undefined)
                CardUtils.SelectCard(GoalKeeperSlot.AttachedCard.LinkedCardID);
            else
                Debug.LogError("CANNOT FIND REPLACEMENT FOR SELECTED CARD!");
        }

    }
}
