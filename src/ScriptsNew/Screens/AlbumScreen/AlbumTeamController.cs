/*
 * Extends the base team controller with album editing of the four slots (attacker, midfielder,
 * defender, goalkeeper), each cast to AlbumTeamSlot. EnableForChange opens a single slot and
 * previews the stat difference a candidate card would make. ChangeTeamCard and RemoveCard change
 * slot contents and refresh the team stats. When the campaign's currently selected card leaves the
 * team, the selection moves either to the replacement card or to the first occupied slot.
 */
using System;
using Assets.Scripts.Data;
using strange.extensions.signal.impl;
using Assets.ScriptsNew.Graphic.LeveledCards;
using Assets.ScriptsNew.Objects.LeveledCards;
using Assets.ScriptsNew.Objects.LeveledCards.Presets;
using UnityEngine;

namespace Assets.ScriptsNew.Screens.AlbumScreen
{
    public class AlbumTeamController : TeamController
    {
        /// <summary>
        /// Raised with the chosen position and the previous card ID; AlbumScreenController listens
        /// to it and places its pending card.
        /// </summary>
        private readonly Signal<PlayerClassTag, CardID> _signalOnTeamChanged = new Signal<PlayerClassTag, CardID>();

        public Signal<PlayerClassTag, CardID> SignalOnTeamChanged
        {
            get { return _signalOnTeamChanged; }
        }

        /// <summary>
        /// Undefined is ignored; an ID that is not in the attacker, midfielder or defender slot
        /// falls through to clearing the goalkeeper slot.
        /// </summary>
        public void RemoveCard(CardID cardToRemove)
        {
            if (cardToRemove == CardID.Undefined)
            {
                return;
            }

            if (cardToRemove == AttackerSlot.AttachedCard.LinkedCardID)
            {
                ((AlbumTeamSlot) AttackerSlot).RemoveCardFromSlot();
            }
            else if (cardToRemove == MidfielderSlot.AttachedCard.LinkedCardID)
            {
                ((AlbumTeamSlot) MidfielderSlot).RemoveCardFromSlot();
            }
            else if (cardToRemove == DefenderSlot.AttachedCard.LinkedCardID)
            {
                ((AlbumTeamSlot) DefenderSlot).RemoveCardFromSlot();
            }
            else
            {
                ((AlbumTeamSlot) GoalKeeperSlot).RemoveCardFromSlot();
            }

            // If the removed card was the campaign's selected card, the selection moves to another
            // slot's card.
            if (cardToRemove == GlobalData.CampaignGlobalData.CurrentLeveledCardID)
            {
                ChangeSelectedCard();
            }

            if (TeamStats != null)
            {
                TeamStats.UpdateValues(GetAttackValue(), GetMidfieldValue(), GetDefendValue(), GetGoalKeepValue());
                TeamStats.HideAllAdditions();
            }
        }

        /// <summary>
        /// Starting value of diffValue; every non-throwing branch of the switch below overwrites
        /// it.
        /// </summary>
        private const int AdditionInitialValue = -123456789;

        /// <summary>
        /// Opens the slot for the candidate's class and shows the difference from the team's
        /// current value, e.g. candidate Attack 12 against a team attack of 9 gives +3; null stats
        /// give 0.
        /// </summary>
        public void EnableForChange(CardUpgradeConstants.LevelStats playerLevelStats, PlayerClassTag playerClass)
        {
            var diffValue = AdditionInitialValue;

            switch (playerClass)
            {
                case PlayerClassTag.Attack:
                    diffValue = playerLevelStats != null ? playerLevelStats.Attack - GetAttackValue() : 0;
                    ((AlbumTeamSlot) AttackerSlot).EnableForChange(diffValue);
                    // An empty slot also shows hint text.
                    if (AttackerSlot.Occupied == false)
                    {
                        ((AlbumTeamSlot) AttackerSlot).ShowHintText();
                    }
                    break;
                case PlayerClassTag.Defense:
                    diffValue = playerLevelStats != null ? playerLevelStats.Defense - GetDefendValue() : 0;
                    ((AlbumTeamSlot) DefenderSlot).EnableForChange(diffValue);
                    if (DefenderSlot.Occupied == false)
                    {
                        ((AlbumTeamSlot) DefenderSlot).ShowHintText();
                    }
                    break;
                case PlayerClassTag.Midfielder:
                    diffValue = playerLevelStats != null ? playerLevelStats.Speed - GetMidfieldValue() : 0;
                    ((AlbumTeamSlot) MidfielderSlot).EnableForChange(diffValue);
                    if (MidfielderSlot.Occupied == false)
                    {
                        ((AlbumTeamSlot) MidfielderSlot).ShowHintText();
                    }
                    break;
                case PlayerClassTag.GoalKeeper:
                    diffValue = playerLevelStats != null ? playerLevelStats.Goal - GetGoalKeepValue() : 0;
                    ((AlbumTeamSlot) GoalKeeperSlot).EnableForChange(diffValue);
                    if (GoalKeeperSlot.Occupied == false)
                    {
                        ((AlbumTeamSlot) GoalKeeperSlot).ShowHintText();
                    }
                    break;
                default:
                    // Classes other than the four positions throw.
                    throw new ArgumentOutOfRangeException("playerClass");
            }

            if (diffValue != AdditionInitialValue && TeamStats != null)
            {
                TeamStats.HideAllAdditions();
                TeamStats.UpdateAdditions(playerClass, diffValue);
            }
        }

        public void DisableForChange()
        {
            ((AlbumTeamSlot) AttackerSlot).DisableForChange();
            ((AlbumTeamSlot) MidfielderSlot).DisableForChange();
            ((AlbumTeamSlot) DefenderSlot).DisableForChange();
            ((AlbumTeamSlot) GoalKeeperSlot).DisableForChange();
        }

        public void HideAdditions()
        {
            if (TeamStats != null)
            {
                TeamStats.HideAllAdditions();
            }
        }

        /// <summary>
        /// Closes all slots, puts newID into the slot for the given position and remembers the ID
        /// it replaced.
        /// </summary>
        public void ChangeTeamCard(PlayerClassTag position, CardID newID)
        {
            DisableForChange();

            var lastCardID = CardID.Undefined;
            switch (position)
            {
                case PlayerClassTag.Attack:
                    lastCardID = AttackerSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot) AttackerSlot).SetNewCard(newID);
                    break;
                case PlayerClassTag.Defense:
                    lastCardID = DefenderSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot) DefenderSlot).SetNewCard(newID);
                    break;
                case PlayerClassTag.Midfielder:
                    lastCardID = MidfielderSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot) MidfielderSlot).SetNewCard(newID);
                    break;
                case PlayerClassTag.GoalKeeper:
                    lastCardID = GoalKeeperSlot.AttachedCard.LinkedCardID;
                    ((AlbumTeamSlot) GoalKeeperSlot).SetNewCard(newID);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("position");
            }

            // If the replaced card was the campaign's selected card, the selection moves to the
            // new card.
            if (lastCardID == GlobalData.CampaignGlobalData.CurrentLeveledCardID)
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
        /// Picks the first occupied slot with a defined card, checking attacker, midfielder,
        /// defender and goalkeeper in that order, and logs an error if all four are empty.
        /// </summary>
        private void ChangeSelectedCard()
        {
            if (AttackerSlot.Occupied && AttackerSlot.AttachedCard.LinkedCardID != CardID.Undefined)
            {
                CardUtils.SelectCard(AttackerSlot.AttachedCard.LinkedCardID);
            }
            else if (MidfielderSlot.Occupied && MidfielderSlot.AttachedCard.LinkedCardID != CardID.Undefined)
            {
                CardUtils.SelectCard(MidfielderSlot.AttachedCard.LinkedCardID);
            }
            else if (DefenderSlot.Occupied && DefenderSlot.AttachedCard.LinkedCardID != CardID.Undefined)
            {
                CardUtils.SelectCard(DefenderSlot.AttachedCard.LinkedCardID);
            }
            else if (GoalKeeperSlot.Occupied && GoalKeeperSlot.AttachedCard.LinkedCardID != CardID.Undefined)
            {
                CardUtils.SelectCard(GoalKeeperSlot.AttachedCard.LinkedCardID);
            }
            else
            {
                Debug.LogError("CANNOT FIND REPLACEMENT FOR SELECTED CARD!");
            }
        }

    }
}
