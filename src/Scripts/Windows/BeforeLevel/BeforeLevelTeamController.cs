/*
 * Drives the four-position team panel shown before a level, in one of two modes chosen by
 * EnemyTeam. For the player's team it runs the base setup, resets QualityAddition, shows a
 * downward hint arrow on the first card that can be upgraded, and shows an add-to-team button for
 * each empty position that has a card available. For an enemy team the slots are filled through
 * InitializeEnemySlots, and the four Get*Value overrides read stats from the level table for each
 * slot's EnemyID and EnemyLevel. Enabling wires the add buttons to the album screen, and disabling
 * unwires them and destroys the arrow. RearrangeSlots moves the slots between SlotContainers so a
 * chosen occupied slot comes first.
 */
namespace Assets.Scripts.Windows.BeforeLevel
{
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Dough;
    using static Core.Game;
    using Core.View.Screen;
    using Core.View.Window;
    using Data;
    using static Data.GlobalData;
    using Graphic.Team;
    using Objects;
    using Objects.LeveledCards;
    using Objects.LeveledCards.Presets;
    using UnityEngine;
    using UnityEngine.UI;

    public class BeforeLevelTeamController : TeamController
    {
        /// <summary>
        /// One container per position. RearrangeSlots needs every entry to be non-null and the
        /// count to match TeamSlots.
        /// </summary>
        public Transform[] SlotContainers = new Transform[4];
        public TutorialArrowController TutorialArrowPrefab;
        /// <summary>
        /// UpdateAddToTeamButtons only acts when there are exactly four buttons, and button i pairs
        /// with TeamSlots[i].
        /// </summary>
        public List<Button> AddToTeamButtons = new List<Button>();
        public bool EnemyTeam;
        /// <summary>
        /// Passed to AdjustOverallValue on each UpdateTeamStats. It is reset to 0 only when a
        /// player team is enabled.
        /// </summary>
        public int QualityAddition { get; set; }
        
        /// <summary>
        /// At most one arrow instance is alive. InitializeHintArrow replaces it, and OnDisable or
        /// ShowSecondHintArrow destroys it.
        /// </summary>
        private GameObject _hintArrow;

        protected override void OnEnable()
        {
            // Enemy teams skip the base enable logic and keep their current QualityAddition.
            if (!EnemyTeam)
            {
                base.OnEnable();
                QualityAddition = 0;
            }

            if (AddToTeamButtons != null && AddToTeamButtons.Count > 0)
            {
                for (int i = 0; i < AddToTeamButtons.Count; i++)
                {
                    // A listener is added on every enable, so OnDisable must remove it or clicks
                    // would open the album more than once.
                    AddToTeamButtons[i].onClick.AddListener(OpenAlbumScreen);
                }
            }
            UpdateAddToTeamButtons();
            if (!EnemyTeam)
            {
                ShowFirstHintArrow();
            }
        }

        private void OnDisable()
        {
            if (_hintArrow != null)
            {
                Destroy(_hintArrow);
            }
            if (AddToTeamButtons != null && AddToTeamButtons.Count > 0)
            {
                for (int i = 0; i < AddToTeamButtons.Count; i++)
                {
                    AddToTeamButtons[i].onClick.RemoveListener(OpenAlbumScreen);
                }
            }
        }

        /// <summary>
        /// Stores an ID and level on each slot in attacker, midfielder, defender, goalkeeper order,
        /// then initializes it. The casts require every slot to be a BeforeLevelTeamSlot.
        /// </summary>
        public void InitializeEnemySlots(CardID player1, int level1, CardID player2, int level2, CardID player3,
            int level3, CardID player4, int level4)
        {
            if (AttackerSlot != null)
            {
                ((BeforeLevelTeamSlot)AttackerSlot).EnemyID = player1;
                ((BeforeLevelTeamSlot)AttackerSlot).EnemyLevel = level1;
                AttackerSlot.InitializeSlot();
            }

            if (MidfielderSlot != null)
            {
                ((BeforeLevelTeamSlot)MidfielderSlot).EnemyID = player2;
                ((BeforeLevelTeamSlot)MidfielderSlot).EnemyLevel = level2;
                MidfielderSlot.InitializeSlot();
            }

            if (DefenderSlot != null)
            {
                ((BeforeLevelTeamSlot)DefenderSlot).EnemyID = player3;
                ((BeforeLevelTeamSlot)DefenderSlot).EnemyLevel = level3;
                DefenderSlot.InitializeSlot();
            }

            if (GoalKeeperSlot != null)
            {
                ((BeforeLevelTeamSlot)GoalKeeperSlot).EnemyID = player4;
                ((BeforeLevelTeamSlot)GoalKeeperSlot).EnemyLevel = level4;
                GoalKeeperSlot.InitializeSlot();
            }

            if (TeamStats != null)
            {
                // The Get*Value overrides return level-table stats only when EnemyTeam is set, so
                // this overload shows real enemy stats only on an enemy controller.
                TeamStats.UpdateValues(GetAttackValue(), GetMidfieldValue(), GetDefendValue(), GetGoalKeepValue());
            }
        }
        /// <summary>
        /// Same slot setup with every level forced to 0, but the displayed stats come from
        /// splitting totalQuality across the four positions rather than from the cards.
        /// </summary>
        public void InitializeEnemySlots(CardID player1, CardID player2, CardID player3, CardID player4, int totalQuality)
        {
            if (AttackerSlot != null)
            {
                ((BeforeLevelTeamSlot)AttackerSlot).EnemyID = player1;
                ((BeforeLevelTeamSlot)AttackerSlot).EnemyLevel = 0;
                AttackerSlot.InitializeSlot();
            }

            if (MidfielderSlot != null)
            {
                ((BeforeLevelTeamSlot)MidfielderSlot).EnemyID = player2;
                ((BeforeLevelTeamSlot)MidfielderSlot).EnemyLevel = 0;
                MidfielderSlot.InitializeSlot();
            }

            if (DefenderSlot != null)
            {
                ((BeforeLevelTeamSlot)DefenderSlot).EnemyID = player3;
                ((BeforeLevelTeamSlot)DefenderSlot).EnemyLevel = 0;
                DefenderSlot.InitializeSlot();
            }

            if (GoalKeeperSlot != null)
            {
                ((BeforeLevelTeamSlot)GoalKeeperSlot).EnemyID = player4;
                ((BeforeLevelTeamSlot)GoalKeeperSlot).EnemyLevel = 0;
                GoalKeeperSlot.InitializeSlot();
            }

            // The remainder goes one point at a time to slot4, then slot3, then slot2. For
            // example, 10 gives quality 2 and mod 2, so UpdateValues receives (2, 2, 3, 3). Each
            // value is at least 1, and when quality is 0 no remainder is added, so 3 gives (1, 1,
            // 1, 1).
            int quality = totalQuality / 4;
            int mod = totalQuality % 4;
            int slot4 = Mathf.Max(1, quality);
            if (mod > 0 && quality > 0)
            {
                slot4 = slot4 + 1;
            }
            int slot3 = Mathf.Max(1, quality);
            if (mod > 1 && quality > 0)
            {
                slot3 = slot3 + 1;

            }
            int slot2 = Mathf.Max(1, quality);
            if (mod > 2 && quality > 0)
            {
                slot2 = slot2 + 1;
            }
            int slot1 = Mathf.Max(1, quality);
            if (mod > 3 && quality > 0)
            {
                slot1 = slot1 + 1;
            }

            if (TeamStats != null)
            {
                // Following the argument order at the stats update above, slot1 is the attack
                // value and slot4 the goalkeeper value.
                TeamStats.UpdateValues(slot1, slot2, slot3, slot4);
            }
        }

        public override void UpdateTeamStats()
        {
            // The base update runs first, and the overall value is then shifted by
            // QualityAddition.
            base.UpdateTeamStats();

            if (TeamStats != null)
            {
                TeamStats.AdjustOverallValue(QualityAddition);
            }
        }

        /// <summary>
        /// Only enemy controllers respond. The chosen slot is moved to the first container without
        /// animation.
        /// </summary>
        public void SelectEnemyCard(int index)
        {
            if (!EnemyTeam)
            {
                return;
            }

            if (index < 0 || index >= TeamSlots.Length)
            {
                UnityEngine.Debug.LogErrorFormat("BeforeLevelTeamController.SelectEnemyCard(int index): Index {0} is out of range 0-{1}.", index, TeamSlots.Length - 1);
            }

            var selectedCardSlot = TeamSlots[index] as BeforeLevelTeamSlot;

            RearrangeSlots(selectedCardSlot, false);
        }

        /// <summary>
        /// Points an upward arrow at the card's upgrade button when the card is upgradable, and
        /// otherwise just removes the current arrow.
        /// </summary>
        public void ShowSecondHintArrow(Assets.Scripts.Graphic.LeveledCards.CardController cardController)
        {
            if (IsCardUpgradable(cardController))
            {
                InitializeHintArrow(cardController.View.UpgradeButton.gameObject, TutorialArrowController.ArrowDirection.ToUp, 0f);
            }
            else
            {
                if (_hintArrow != null)
                {
                    Destroy(_hintArrow);
                }
            }
        }

        /// <summary>
        /// Rotates the occupied slots so newlyActivePlayerSlot lands in container 0, with the rest
        /// following in TeamSlots order and wrapping around. Empty slots then fill the remaining
        /// containers. For example, with A, B and C occupied, D empty and B selected, the
        /// containers get B, C, A, D.
        /// </summary>
        public void RearrangeSlots(BeforeLevelTeamSlot newlyActivePlayerSlot, bool animate = true)
        {
            if (SlotContainers == null || SlotContainers.Any(s => s == null))
            {
                UnityEngine.Debug.LogError("BeforeLevelTeamController: SlotContainers unassigned!");
                return;
            }

            // Cast throws if any TeamSlots entry is not a BeforeLevelTeamSlot.
            var availableSlots = new List<BeforeLevelTeamSlot>(TeamSlots.Cast<BeforeLevelTeamSlot>());
            if (availableSlots.Count != SlotContainers.Length)
            {
                UnityEngine.Debug.LogError ("BeforeLevelTeamController: count of SlotContainers != count of TeamSlots");
                return;
            }

            var occupiedSlots = availableSlots.Where(s => s.Occupied).ToList();

            var selectedSlotIndex = occupiedSlots.IndexOf(newlyActivePlayerSlot);
            for (int i = 0; i < occupiedSlots.Count; i++)
            {
                var newSlotIndex = (selectedSlotIndex + i) % occupiedSlots.Count;
                occupiedSlots[newSlotIndex].ParentTo(SlotContainers[i], animate);
                // After this loop, availableSlots holds only the empty slots.
                availableSlots.Remove(occupiedSlots[newSlotIndex]);
            }

            for (int i = 0; i < availableSlots.Count; i++)
            {
                // Empty slots go after all occupied ones, keeping their relative order.
                availableSlots[i].ParentTo(SlotContainers[occupiedSlots.Count + i], animate);
            }
        }

        /// <summary>
        /// Cyclic successor among occupied slots, so the last one wraps to the first. A slot that
        /// is not occupied gives index -1, so the first occupied slot is returned. With no occupied
        /// slots the modulo by zero throws.
        /// </summary>
        public BeforeLevelTeamSlot GetNextOccupiedSlotAfter(BeforeLevelTeamSlot slot)
        {
            var occupiedSlots = TeamSlots.Where(s => s.Occupied).Cast<BeforeLevelTeamSlot>().ToList();
            var index = occupiedSlots.IndexOf(slot);
            return occupiedSlots[(index + 1) % occupiedSlots.Count];
        }

        private void ShowFirstHintArrow()
        {
            // Checks positions in attacker, midfielder, defender, goalkeeper order and marks only
            // the first upgradable card. Nothing is shown if none qualifies.
            if (IsCardUpgradable(AttackerSlot.AttachedCard))
            {
                InitializeHintArrow(AttackerSlot.AttachedCard.gameObject, TutorialArrowController.ArrowDirection.ToDown, 70f);
            }
            else if (IsCardUpgradable(MidfielderSlot.AttachedCard))
            {
                InitializeHintArrow(MidfielderSlot.AttachedCard.gameObject, TutorialArrowController.ArrowDirection.ToDown, 70f);
            }
            else if (IsCardUpgradable(DefenderSlot.AttachedCard))
            {
                InitializeHintArrow(DefenderSlot.AttachedCard.gameObject, TutorialArrowController.ArrowDirection.ToDown, 70f);
            }
            else if (IsCardUpgradable(GoalKeeperSlot.AttachedCard))
            {
                InitializeHintArrow(GoalKeeperSlot.AttachedCard.gameObject, TutorialArrowController.ArrowDirection.ToDown, 70f);
            }
        }

        /// <summary>
        /// The old arrow is destroyed even when no new one can be created because the prefab or the
        /// card is null. A new arrow is a child of the card, at 0.8 scale, with the given offset
        /// and direction.
        /// </summary>
        private void InitializeHintArrow(GameObject parentCard, TutorialArrowController.ArrowDirection direction, float offset)
        {
            if (_hintArrow != null)
            {
                Destroy(_hintArrow);
            }
            if (TutorialArrowPrefab != null && parentCard != null)
            {
                _hintArrow = Instantiate(TutorialArrowPrefab.gameObject, parentCard.transform);
                var arrowController = _hintArrow.GetComponent<TutorialArrowController>();
                if (arrowController != null)
                {
                    arrowController.Initialize(parentCard, new Vector3(0.8f, 0.8f, 0.8f), offset, direction);
                }
            }
        }

        /// <summary>
        /// Upgradable means the card is flagged ReadyToUpgrade and the player's coins are at least
        /// that card's upgrade coin price.
        /// </summary>
        private bool IsCardUpgradable(Assets.Scripts.Graphic.LeveledCards.CardController cardController)
        {
            if (cardController.ReadyToUpgrade)
            {
                if (Currency.Instance.GetCurrency(CurrencyID.Coins) >= CardUpgradeConstants.GetUpgradeCoinPrice(cardController.LinkedCardID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Plays the click sound, closes the pre-level window, then switches to the album screen.
        /// </summary>
        private void OpenAlbumScreen()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            WindowMgr.CloseWindow(WindowID.PreLevelWindow);

            ScreenMgr.ChangeScreen(ScreenIDs.ALBUM_SCREEN);
        }

        private void UpdateAddToTeamButtons()
        {
            if (AddToTeamButtons == null || AddToTeamButtons.Count != 4)
                return;

            bool[] slotStatuses = new bool[AddToTeamButtons.Count]; 
            // Fills availability per class tag into indexes 0 to 3, which must follow the same
            // position order as TeamSlots and AddToTeamButtons.
            CardUtils.HaveCardAvailablePerClassTag(out slotStatuses[0], out slotStatuses[1], out slotStatuses[2],
                out slotStatuses[3]);

            for (int i = 0; i < AddToTeamButtons.Count; i++)
            {
                // A button is visible only when its slot is empty and a card of that class is
                // available.
                AddToTeamButtons[i].gameObject.SetActive(!TeamSlots[i].Occupied && slotStatuses[i]);
            }
        }

        /// <summary>
        /// For enemies, each position reads a single stat from its slot's EnemyID and EnemyLevel:
        /// attack uses Attack, defend uses Defense, midfield uses Speed, and goalkeeper uses Goal.
        /// </summary>
        protected override int GetAttackValue()
        {
            if (!EnemyTeam)
            {
                return base.GetAttackValue();
            }

            return CardUpgradeConstants.GetLevelStats(((BeforeLevelTeamSlot)AttackerSlot).EnemyID, ((BeforeLevelTeamSlot)AttackerSlot).EnemyLevel).Attack;
        }

        protected override int GetDefendValue()
        {
            if (!EnemyTeam)
            {
                return base.GetDefendValue();
            }

            return CardUpgradeConstants.GetLevelStats(((BeforeLevelTeamSlot)DefenderSlot).EnemyID, ((BeforeLevelTeamSlot)DefenderSlot).EnemyLevel).Defense;
        }

        protected override int GetMidfieldValue()
        {
            if (!EnemyTeam)
            {
                return base.GetMidfieldValue();
            }

            return CardUpgradeConstants.GetLevelStats(((BeforeLevelTeamSlot)MidfielderSlot).EnemyID, ((BeforeLevelTeamSlot)MidfielderSlot).EnemyLevel).Speed;
        }

        protected override int GetGoalKeepValue()
        {
            if (!EnemyTeam)
            {
                return base.GetGoalKeepValue();
            }

            return CardUpgradeConstants.GetLevelStats(((BeforeLevelTeamSlot)GoalKeeperSlot).EnemyID, ((BeforeLevelTeamSlot)GoalKeeperSlot).EnemyLevel).Goal;
        }
    }
}
