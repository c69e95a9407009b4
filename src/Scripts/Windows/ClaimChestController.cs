/*
 * Shows the rewards from a chest in a popup and grants them once the reveal animation ends.
 * PrepareToOpenWindow accepts three kinds of context. A ChestFullID makes the chest generate its
 * rewards. An int index into stored chest slots generates rewards, then clears and saves that
 * slot. A ClaimChestParams carries reward lists that are already made. Any other context returns
 * early. When there are rewards, the close button stays hidden until the display signals that its
 * animation is done; then the stored lists go to currency and cards and the button comes back.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Graphic;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Windows.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
    public class ClaimChestController : PuppetBaseWindowController
    {
        [Header("Reward display")]
        public Text TapToOpenText;

        //generovanie odmien pri otvoreni bedny
        public OpenChestVideoReward VideoRewardButton;
        public ChestRewardsDisplay ChestRewardsDisplay;

        //button na zatvorenie popup5
        [Header("Buttons")]
        public Button CloseButton;

        /// <summary>
        /// Reward lists that ApplyRewards grants; they are assigned only when a chest yields at
        /// least one reward.
        /// </summary>
        [SerializeField, DisableInInspector]
        private List<CurrencyAmount> _currencyRewards;
        private List<CardAmount> _cardRewards;

        /// <summary>
        /// Set to true when any TutorialMainWindow object is found while the window is being
        /// prepared.
        /// </summary>
        private bool ActiveTutorial = false;

        #region Overrides of BaseWindowController
        protected internal override void InitializeWindow()
        {
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            TutorialMainWindow[] tutorialWindows = FindObjectsOfType(typeof(TutorialMainWindow)) as TutorialMainWindow[];

            if (tutorialWindows.Length != 0)
            {
                ActiveTutorial = true;
            }

            // The chest can't be tapped while the window is still preparing; OnWindowOpened turns
            // this back on.
            ChestRewardsDisplay.ChestInteractable = false;

            // Stays the default when an int slot is empty, and its ChestID is then passed to
            // VideoRewardButton.
            ChestFullID chest_id = ChestFullID.Default();
            Chest chest = null;
            List<CurrencyAmount> currencyRewards = new List<CurrencyAmount>();
            List<CardAmount> cardRewards = new List<CardAmount>();

            // Shows the close button and clears old rewards first, so a chest with no rewards, or
            // one that can't be found, still leaves a window the player can close.
            ResetSetup();

            if (context is ChestFullID)
            {
                chest_id = (ChestFullID) context;
                chest = SoccerCurrency.SoccerInstance.GetChest(chest_id.ChestID, chest_id.SecondaryID);

                if (chest != null)
                {
                    if (TapToOpenText != null)
                    {
                        TapToOpenText.enabled = true;
                    }

                    // GenerateRewards fills both lists through ref.
                    chest.ConditionalReward.GenerateRewards(ref currencyRewards, ref cardRewards);

                    //--sets the different gui accordingly present rewards
                    if (currencyRewards.Count + cardRewards.Count > 0)
                    {
                        // With the button hidden, the only way out is OnCardAnimationDone, which
                        // grants the rewards. For example, 0 currency and 2 cards give a count of
                        // 2, so the button is hidden; 0 and 0 leave it visible and grant nothing.
                        CloseButton.gameObject.SetActive(false);

                        ChestRewardsDisplay.SetRewards(currencyRewards, cardRewards);
                        ChestRewardsDisplay.SetChestSprites(chest.ChestOpenedIcon, chest.ChestClosedIcon);

                        _currencyRewards = currencyRewards;
                        _cardRewards = cardRewards;
                    }

                    // Logged even when no rewards were generated.
                    GAWrapper.Instance.LogChestOpened(chest_id.ChestID.ToString(), chest_id.SecondaryID.ToString());
                }
            }
            else if (context is int)
            {
                int truhlaIndex = (int) context;
                Truhla truhla = GlobalData.TruhlyData.GetTruhla(truhlaIndex);

                // A ChestID of 0 marks an empty slot; the window then only shows the reset state.
                if(truhla.ChestID != 0)
                {
                    chest_id = new ChestFullID(truhla.ChestID, truhla.ChestSecondaryID);
                    chest = SoccerCurrency.SoccerInstance.GetChest(chest_id.ChestID, chest_id.SecondaryID);

                    if(chest != null)
                    {
                        if (TapToOpenText != null)
                        {
                            TapToOpenText.enabled = true;
                        }

                        chest.ConditionalReward.GenerateRewards(ref currencyRewards, ref cardRewards);

                        //clear the chest
                        GlobalData.TruhlyData.ClearTruhlu(truhlaIndex);
                        // The slot is cleared and saved before the rewards are granted, and
                        // granting happens only later in OnCardAnimationDone.
                        GlobalData.TruhlyDS.Save();

                        if(currencyRewards.Count + cardRewards.Count > 0)
                        {
                            CloseButton.gameObject.SetActive(false);

                            ChestRewardsDisplay.SetRewards(currencyRewards, cardRewards);
                            ChestRewardsDisplay.SetChestSprites(chest.ChestOpenedIcon, chest.ChestClosedIcon);

                            _currencyRewards = currencyRewards;
                            _cardRewards = cardRewards;
                        }

                        GAWrapper.Instance.LogChestOpened(chest_id.ChestID.ToString(), chest_id.SecondaryID.ToString());
                    }
                }
            }
            else if (context is ClaimChestParams)
            {
                // The rewards come ready-made, so nothing is generated. The stored lists are the
                // caller's list references, and both must be non-null because their Count is read.
                ClaimChestParams param = (ClaimChestParams) context;
                chest_id = new ChestFullID(param.ChestID, param.SecondaryID);
                chest = SoccerCurrency.SoccerInstance.GetChest(param.ChestID, param.SecondaryID);
                if (chest != null)
                {
                    if (TapToOpenText != null)
                    {
                        TapToOpenText.enabled = true;
                    }

                    if (param.CurrencyRewards.Count + param.CardRewards.Count > 0)
                    {
                        CloseButton.gameObject.SetActive(false);

                        ChestRewardsDisplay.SetRewards(param.CurrencyRewards, param.CardRewards);
                        ChestRewardsDisplay.SetChestSprites(chest.ChestOpenedIcon, chest.ChestClosedIcon);

                        _currencyRewards = param.CurrencyRewards;
                        _cardRewards = param.CardRewards;
                    }

                    GAWrapper.Instance.LogChestOpened(param.ChestID.ToString(), param.SecondaryID.ToString());
                }
            }
            else
            {
                // An unrecognized context leaves VideoRewardButton's ChestID unchanged.
                return;
            }
            
            // Reached for all three recognized contexts, even when the chest lookup returned null.
            VideoRewardButton.ChestID = chest_id.ChestID;
        }

        /// <summary>
        /// Interaction is switched back on only after the window has opened.
        /// </summary>
        protected internal override void OnWindowOpened()
        {
            base.OnWindowOpened();
            ChestRewardsDisplay.ChestInteractable = true;
        }

        #endregion

        #region Unity lifecycle
        /// <summary>
        /// Listeners are added here and removed in OnDisable, so a re-enabled window holds one
        /// subscription per event.
        /// </summary>
        void OnEnable()
        {
            CloseButton.onClick.AddListener(OnCloseClicked);
            ChestRewardsDisplay.OnAnimationDoneSignal.AddListener(OnCardAnimationDone);
        }

        void OnDisable()
        {
            CloseButton.onClick.RemoveListener(OnCloseClicked);
            ChestRewardsDisplay.OnAnimationDoneSignal.RemoveListener(OnCardAnimationDone);
        }
        #endregion

        #region Internal

        private void ResetSetup()
        {
            CloseButton.gameObject.SetActive(true);
            ChestRewardsDisplay.ClearRewards();
        }

        /// <summary>
        /// Grants whatever the two fields hold at that moment.
        /// </summary>
        private void ApplyRewards()
        {
            Currency.Instance.AddCurrencies(_currencyRewards);

            CardUtils.UnlockAndAddCards(_cardRewards);
        }

        private void LogUnlockedCard(CardData card)
        {
        }

        private void LogReplacementReward(CurrencyAmount replacement)
        {
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// The only place rewards are granted; the close button returns only after this.
        /// </summary>
        private void OnCardAnimationDone()
        {
            ApplyRewards();

            CloseButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Closing does not grant rewards on its own.
        /// </summary>
        private void OnCloseClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            CloseWindow();
        }
        #endregion
    }

    /// <summary>
    /// Lets a caller pass a chest id together with reward lists that were generated elsewhere,
    /// instead of having this window generate them.
    /// </summary>
    public class ClaimChestParams
    {
        public ChestID ChestID;
        public ChestSecondaryID SecondaryID;

        public List<CurrencyAmount> CurrencyRewards;
        public List<CardAmount> CardRewards;

        public ClaimChestParams(ChestID chestID, ChestSecondaryID secondaryID, List<CurrencyAmount> currencyRewards, List<CardAmount> cardRewards)
        {
            ChestID = chestID;
            SecondaryID = secondaryID;

            CurrencyRewards = currencyRewards;
            CardRewards = cardRewards;
        }
    }
}
