/*
 * Keeps a four-position card team (attacker, midfielder, defender, goalkeeper), finds attached
 * cards by card id, position or index, and sends one stat per position to a TeamStats display.
 * When enabled, it initializes every assigned slot first and only then computes stats, so the
 * values reflect each slot's new Occupied and AttachedCard. Each position reads a different level
 * stat from the cached card: Attack, Speed, Defense and Goal. TeamSlot is the abstract base whose
 * subclasses supply InitializeSlot. Its SetCard either shows and links a card and marks the slot
 * occupied, or hides the card and marks the slot empty.
 */
using System.Collections.Generic;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.AlbumScreen;
using UnityEngine;

namespace Assets.Scripts.Graphic.Team
{
    public class TeamController : MonoBehaviour
    {
        public TeamSlot AttackerSlot;
        public TeamSlot MidfielderSlot;
        public TeamSlot DefenderSlot;
        public TeamSlot GoalKeeperSlot;

        public TeamStats TeamStats;

        /// <summary>
        /// The four slots in the order attacker, midfielder, defender, goalkeeper.
        /// </summary>
        public TeamSlot[] TeamSlots
        {
            // A new array is built on every read, so changing it leaves the fields alone;
            // unassigned slot fields appear as null entries.
            get { return new TeamSlot[] { AttackerSlot, MidfielderSlot, DefenderSlot, GoalKeeperSlot }; }
        }

        /// <summary>
        /// The occupied slots, in the same order as TeamSlots.
        /// </summary>
        public TeamSlot[] OccupiedSlots
        {
            get
            {
                List<TeamSlot> occupiedSlots = new List<TeamSlot>();
                TeamSlot[] teamSlots = TeamSlots;
                for (int i = 0; i < teamSlots.Length; i++)
                {
                    // The null check is needed because TeamSlots can contain unassigned fields;
                    // only slots flagged Occupied are kept.
                    if (teamSlots[i] != null && teamSlots[i].Occupied)
                    {
                        occupiedSlots.Add(teamSlots[i]);
                    }
                }
                return occupiedSlots.ToArray();
            }
        }

        /// <summary>
        /// Slots are initialized before stats are computed because the stat getters read Occupied
        /// and AttachedCard, which InitializeSlot may change.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (AttackerSlot != null)
            {
                AttackerSlot.InitializeSlot();
            }

            if (MidfielderSlot != null)
            {
                MidfielderSlot.InitializeSlot();
            }

            if (DefenderSlot != null)
            {
                DefenderSlot.InitializeSlot();
            }

            if (GoalKeeperSlot != null)
            {
                GoalKeeperSlot.InitializeSlot();
            }

            if (TeamStats != null)
            {
                TeamStats.UpdateValues(GetAttackValue(), GetMidfieldValue(), GetDefendValue(), GetGoalKeepValue());
            }
        }

        /// <summary>
        /// Expects all four slot fields to be assigned. It checks slots in TeamSlots order and
        /// returns the first card whose LinkedCardID matches, or null if none does.
        /// </summary>
        public CardController GetCardFromTeam(CardID cardID)
        {
            CardController gameCard = null;

            // Short-circuiting means AttachedCard is only read when the slot is occupied, so an
            // emptied slot's stale link is never matched.
            if (AttackerSlot.Occupied && AttackerSlot.AttachedCard.LinkedCardID == cardID)
            {
                gameCard = AttackerSlot.AttachedCard;
            }
            else if (MidfielderSlot.Occupied && MidfielderSlot.AttachedCard.LinkedCardID == cardID)
            {
                gameCard = MidfielderSlot.AttachedCard;
            }
            else if (DefenderSlot.Occupied && DefenderSlot.AttachedCard.LinkedCardID == cardID)
            {
                gameCard = DefenderSlot.AttachedCard;
            }
            else if (GoalKeeperSlot.Occupied && GoalKeeperSlot.AttachedCard.LinkedCardID == cardID)
            {
                gameCard = GoalKeeperSlot.AttachedCard;
            }
            return gameCard;
        }

        /// <summary>
        /// Returns a card only if the slot for that position is occupied. For example, Defense with
        /// an empty DefenderSlot fails all four tests and gives null.
        /// </summary>
        public CardController GetCardFromTeam(PlayerClassTag playerClass)
        {
            CardController gameCard = null;

            if (AttackerSlot.Occupied && playerClass == PlayerClassTag.Attack)
            {
                gameCard = AttackerSlot.AttachedCard;
            }
            else if (MidfielderSlot.Occupied && playerClass == PlayerClassTag.Midfielder)
            {
                gameCard = MidfielderSlot.AttachedCard;
            }
            else if (DefenderSlot.Occupied && playerClass == PlayerClassTag.Defense)
            {
                gameCard = DefenderSlot.AttachedCard;
            }
            else if (GoalKeeperSlot.Occupied && playerClass == PlayerClassTag.GoalKeeper)
            {
                gameCard = GoalKeeperSlot.AttachedCard;
            }
            return gameCard;
        }

        /// <summary>
        /// Indices 0 to 3 follow TeamSlots order. An index outside that range, or one pointing at
        /// an empty slot, returns null.
        /// </summary>
        public CardController GetCardFromTeam(int index)
        {
            CardController gameCard = null;

            if (AttackerSlot.Occupied && index == 0)
            {
                gameCard = AttackerSlot.AttachedCard;
            }
            else if (MidfielderSlot.Occupied && index == 1)
            {
                gameCard = MidfielderSlot.AttachedCard;
            }
            else if (DefenderSlot.Occupied && index == 2)
            {
                gameCard = DefenderSlot.AttachedCard;
            }
            else if (GoalKeeperSlot.Occupied && index == 3)
            {
                gameCard = GoalKeeperSlot.AttachedCard;
            }
            return gameCard;
        }

        /// <summary>
        /// The occupied slot that holds the card, else null.
        /// </summary>
        public TeamSlot GetSlotByCardID(CardID cardID)
        {
            // Going through OccupiedSlots lets this lookup skip unassigned slot fields and slots
            // with a null AttachedCard, unlike GetCardFromTeam.
            TeamSlot[] occupiedSlots = OccupiedSlots;
            for (int i = 0; i < occupiedSlots.Length; i++)
            {
                if (occupiedSlots[i].AttachedCard != null && occupiedSlots[i].AttachedCard.LinkedCardID == cardID)
                {
                    return occupiedSlots[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the slots in attacker-to-goalkeeper order and returns the position of the first
        /// slot that holds the card.
        /// </summary>
        public PlayerClassTag GetTeamCardPosition(CardID cardID)
        {
            if (AttackerSlot.Occupied && AttackerSlot.AttachedCard.LinkedCardID == cardID)
            {
                return PlayerClassTag.Attack;
            }

            if (MidfielderSlot.Occupied && MidfielderSlot.AttachedCard.LinkedCardID == cardID)
            {
                return PlayerClassTag.Midfielder;
            }

            if (DefenderSlot.Occupied && DefenderSlot.AttachedCard.LinkedCardID == cardID)
            {
                return PlayerClassTag.Defense;
            }

            if (GoalKeeperSlot.Occupied && GoalKeeperSlot.AttachedCard.LinkedCardID == cardID)
            {
                return PlayerClassTag.GoalKeeper;
            }
            // When no slot holds the card, the result is Attack, the same value an attacker card
            // gives, so callers cannot tell the two cases apart from the result alone.
            return PlayerClassTag.Attack;
        }

        public virtual void UpdateTeamStats()
        {
            if (TeamStats != null)
            {
                TeamStats.UpdateValues(GetAttackValue(), GetMidfieldValue(), GetDefendValue(), GetGoalKeepValue());
            }
        }

        /// <summary>
        /// The sum is only computed when TeamStats is assigned; otherwise the result is 0 even if
        /// cards are placed. For example, Attack 5, Speed 3, Defense 4 and Goal 2 give 14.
        /// </summary>
        public int GetTeamQuality()
        {
            if (TeamStats != null)
            {
                return GetAttackValue() + GetMidfieldValue() + GetDefendValue() + GetGoalKeepValue();
            }
            return 0;
        }

        /// <summary>
        /// Unlike OnEnable, only occupied slots are re-initialized, so empty slots keep their
        /// current state.
        /// </summary>
        public void UpdateSlots()
        {
            if (AttackerSlot != null && AttackerSlot.Occupied)
            {
                AttackerSlot.InitializeSlot();
            }
            if (MidfielderSlot != null && MidfielderSlot.Occupied)
            {
                MidfielderSlot.InitializeSlot();
            }
            if (DefenderSlot != null && DefenderSlot.Occupied)
            {
                DefenderSlot.InitializeSlot();
            }
            if (GoalKeeperSlot != null && GoalKeeperSlot.Occupied)
            {
                GoalKeeperSlot.InitializeSlot();
            }
        }

        /// <summary>
        /// Only the first slot whose linked card matches is re-initialized, in
        /// attacker-to-goalkeeper order. Team stats are not refreshed here, so call UpdateTeamStats
        /// separately if the card's values changed.
        /// </summary>
        public void UpdateSlot(CardID updatedCard)
        {
            if (AttackerSlot.Occupied && AttackerSlot.AttachedCard.LinkedCardID == updatedCard)
            {
                AttackerSlot.InitializeSlot();
            }
            else if (MidfielderSlot.Occupied && MidfielderSlot.AttachedCard.LinkedCardID == updatedCard)
            {
                MidfielderSlot.InitializeSlot();
            }
            else if (DefenderSlot.Occupied && DefenderSlot.AttachedCard.LinkedCardID == updatedCard)
            {
                DefenderSlot.InitializeSlot();
            }
            else if (GoalKeeperSlot.Occupied && GoalKeeperSlot.AttachedCard.LinkedCardID == updatedCard)
            {
                GoalKeeperSlot.InitializeSlot();
            }
        }

        /// <summary>
        /// Returns 0 for an empty slot. For an occupied one it looks up the cached card by its
        /// linked id and takes its level stats; subclasses may override these getters to change
        /// what feeds TeamStats and GetTeamQuality.
        /// </summary>
        protected virtual int GetAttackValue()
        {
            if (AttackerSlot.Occupied && AttackerSlot.AttachedCard != null)
            {
                var card = Card.GetCachedCard(AttackerSlot.AttachedCard.LinkedCardID);
                return CardUpgradeConstants.GetLevelStats(card).Attack;
            }
            return 0;
        }

        protected virtual int GetMidfieldValue()
        {
            if (MidfielderSlot.Occupied && MidfielderSlot.AttachedCard != null)
            {
                var card = Card.GetCachedCard(MidfielderSlot.AttachedCard.LinkedCardID);
                // The midfield value comes from the card's Speed stat, not from a midfield-named
                // stat.
                return CardUpgradeConstants.GetLevelStats(card).Speed;
            }
            return 0;
        }

        protected virtual int GetDefendValue()
        {
            if (DefenderSlot.Occupied && DefenderSlot.AttachedCard != null)
            {
                var card = Card.GetCachedCard(DefenderSlot.AttachedCard.LinkedCardID);
                // The defender contributes its Defense stat; 0 when the slot is empty or has no
                // attached card.
                return CardUpgradeConstants.GetLevelStats(card).Defense;
            }
            return 0;
        }

        protected virtual int GetGoalKeepValue()
        {
            if (GoalKeeperSlot.Occupied && GoalKeeperSlot.AttachedCard != null)
            {
                var card = Card.GetCachedCard(GoalKeeperSlot.AttachedCard.LinkedCardID);
                // The goalkeeper contributes its Goal stat; 0 when the slot is empty or has no
                // attached card.
                return CardUpgradeConstants.GetLevelStats(card).Goal;
            }
            return 0;
        }
    }

    /// <summary>
    /// Base for one team position. Position is passed to the card's quality display, and Occupied
    /// tells TeamController whether AttachedCard's linked id counts.
    /// </summary>
    public abstract class TeamSlot : MonoBehaviour
    {
        /// <summary>
        /// Set by SetCard and read by TeamController before it looks at AttachedCard.
        /// </summary>
        public bool Occupied;
        public PlayerClassTag Position;
        public CardController AttachedCard;

        protected TeamSlot()
        {
        }

        /// <summary>
        /// Called by TeamController when it is enabled, for every assigned slot, and by UpdateSlots
        /// and UpdateSlot for occupied ones.
        /// </summary>
        public abstract void InitializeSlot();

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// AttachedCard must already be assigned. CardID.Undefined empties the slot by hiding the card
        /// and clearing Occupied, without unlinking it.
        /// </summary>
        protected void SetCard(CardID cardID)
        {
            // Undefined hides the card but keeps its old link, which is why callers test Occupied
            // before comparing LinkedCardID.
            if (cardID == CardID.Undefined)
            {
                AttachedCard.gameObject.SetActive(false);
                Occupied = false;
                return;
            }
            AttachedCard.gameObject.SetActive(true);
            // The album and upgrade flags are reset and team mode is set before the card is linked
            // to the new id.
            AttachedCard.InAlbum = false;
            AttachedCard.InTeam = true;
            AttachedCard.MaxLevel = false;
            AttachedCard.ReadyToUpgrade = false;
            AttachedCard.LinkCard(cardID);
            AttachedCard.DeSelectCard();
            // The quality info is overridden only after linking, using this slot's Position.
            AttachedCard.OverrideQualityInfo(Position);
            // Occupied is set only after the card is fully set up, and nothing clears it on this
            // path except the Undefined branch.
            Occupied = true;
        }
    }
}
