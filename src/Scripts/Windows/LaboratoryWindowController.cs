/*
 * Runs the laboratory screen, where the player fills slots with cards of one star level, pays a
 * price and receives a randomly drawn card one star higher. Card clicks fill SlotsController, and
 * CheckState shows Create with the price once the slots are full. OnCreateClick spends the
 * currency, and StartCardSelection launches the DoCardSelection coroutine, which flips through
 * shuffled candidates and then hands off to AfterCardSelection. OnClaimClick grants the card, or a
 * currency reward if it is already owned, removes the slotted cards from the collection, saves and
 * resets the screen. A completed rewarded video repeats the draw without a new charge, up to
 * MaxAdsToWatch times per result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Cards;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.Cards;
using Assets.Scripts.Objects.Player.data;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
    public class LaboratoryWindowController : Extensions.PuppetBaseWindowController
    {
        /// <summary>
        /// Event name sent through PropagateGameEvent at the end of every claim.
        /// </summary>
        public static string CardUpdateEventName = "cardsUpdated";
        /// <summary>
        /// Chooses what OnClaimClick grants: the drawn card itself, or _replacementReward when the
        /// drawn card is already owned.
        /// </summary>
        private enum ClaimButtonAction
        {
            Card,
            DuplicateReward
        }

        #region Public Properties
        [Space(5)]
        public CurrencyAmount Stars2CardPrice;
        public CurrencyAmount Stars3CardPrice;
        public CurrencyAmount Stars4CardPrice;
        public CurrencyAmount Stars5CardPrice;
        /// <summary>
        /// Rewards are indexed by the drawn card's own star level and are paid instead of the card
        /// when it is already owned.
        /// </summary>
        public CurrencyAmount Stars2CardReward;
        public CurrencyAmount Stars3CardReward;
        public CurrencyAmount Stars4CardReward;
        public CurrencyAmount Stars5CardReward;

        [Space(5)]
        public CardController NewCard;
        public LabCardSelectorController CardSelector;
        public LabSlotsController SlotsController;

        [Space(10)]
        public int MaxAdsToWatch = 3;

        /// <summary>
        /// Seconds between card flips at the start and at the end of the draw, and the draw's
        /// target length; the flip interval is interpolated between the first two as counted time
        /// approaches SelectionTotalTime.
        /// </summary>
        public float SelectionStartTime = .07f;
        public float SelectionEndTime = .45f;
        public float SelectionTotalTime = 5f;

        public Button BackButton;
        public Button CancelButton;
        public Button VideoButton;
        public Button CreateButton;
        public Button ClaimButton;
        public Text ClaimBtnRegularText;
        public Text ClaimBtnDiamondsText;

        public GameObject LightningAnim;
        public GameObject SparksAnim;

        public Text NotEnoughCardsText;
        #endregion

        #region Private Properties
        /// <summary>
        /// Set in AfterCardSelection and read in OnClaimClick.
        /// </summary>
        private ClaimButtonAction _claimButtonAction;

        /// <summary>
        /// Computed in CheckState when the slots fill, and charged in OnCreateClick.
        /// </summary>
        private CurrencyAmount _newCardPrice;
        /// <summary>
        /// Set in AfterCardSelection, only for duplicate results.
        /// </summary>
        private CurrencyAmount _replacementReward;

        private const string RepeatSelectionVideoID = "repeatSelectionVideo";
        /// <summary>
        /// Counts completed repeat videos for the current result; it is reset by a claim or by
        /// ResetWindow.
        /// </summary>
        private int _timesVideoWatched = 0;
        #endregion

        protected internal override void PrepareToOpenWindow(object context)
        {
            // Scrolling stays off while the window is being prepared and is turned back on in
            // OnWindowOpened.
            CardSelector.GetComponent<ScrollRect>().enabled = false;
            
            // Listeners are added after UpdateCards so they attach to the current card list.
            CardSelector.UpdateCards();
            AddCardClickListeners();

            // Fewer than three available cards shows the warning text, but the window still opens
            // and its cards still get click listeners.
            if (CardSelector.Cards.Count < 3)
            {
                NotEnoughCardsText.gameObject.SetActive(true);
            }
            else
            {
                NotEnoughCardsText.gameObject.SetActive(false);
            }
        }

        protected internal override void OnWindowOpened()
        {
            base.OnWindowOpened();

            CardSelector.GetComponent<ScrollRect>().enabled = true;
        }

        /// <summary>
        /// Listeners are added on enable and removed in OnDisable, so a disabled window neither
        /// takes clicks nor reacts to video completions. The optional buttons are null-checked,
        /// while VideoButton must be assigned.
        /// </summary>
        private void OnEnable()
        {
            if (CancelButton != null)
            {
                CancelButton.onClick.AddListener(OnCancelClick);
            }

            if (CreateButton != null)
            {
                CreateButton.onClick.AddListener(OnCreateClick);
            }

            if (ClaimButton != null)
            {
                ClaimButton.onClick.AddListener(OnClaimClick);
            }

            if (BackButton != null)
            {
                BackButton.onClick.AddListener(OnBackClick);
            }
            
            VideoButton.onClick.AddListener(OnVideoClicked);
            Singleton<MobileManager>.Instance.OnRewardedVideoCompletedSignal.AddListener(OnVideoCompleted);
        }

        private void OnDisable()
        {
            if (CancelButton != null)
            {
                CancelButton.onClick.RemoveListener(OnCancelClick);
            }

            if (CreateButton != null)
            {
                CreateButton.onClick.RemoveListener(OnCreateClick);
            }

            if (ClaimButton != null)
            {
                ClaimButton.onClick.RemoveListener(OnClaimClick);
            }

            if (BackButton != null)
            {
                BackButton.onClick.RemoveListener(OnBackClick);
            }
            
            VideoButton.onClick.RemoveListener(OnVideoClicked);
            // Removal is skipped when no MobileManager instance exists.
            if ((Singleton<MobileManager>.Instance != null))
            {
                Singleton<MobileManager>.Instance.OnRewardedVideoCompletedSignal.RemoveListener(OnVideoCompleted);
            }
        }
        
        /// <summary>
        /// Returns the window to its empty state before closing: it clears the repeat count, hides
        /// Cancel and Create, detaches card listeners and empties the slots. PrepareToOpenWindow
        /// attaches the listeners again on the next open.
        /// </summary>
        private void ResetWindow()
        {
            NewCard.View.RibbonNewGO.SetActive(false);
            _timesVideoWatched = 0;

            if (CancelButton != null)
            {
                CancelButton.gameObject.SetActive(false);
            }

            if (CreateButton != null)
            {
                CreateButton.gameObject.SetActive(false);
            }

            RemoveCardClickListeners();
            CardSelector.SetCardsToDefault();
            SlotsController.ClearSlots();
        }

        /// <summary>
        /// Routes every card in the selector to OnCardClick; the listeners must be removed with
        /// RemoveCardClickListeners before the selector's card list is refreshed.
        /// </summary>
        private void AddCardClickListeners()
        {
            for (int i = 0; i < CardSelector.Cards.Count; i++)
            {
                LabCardDisplay card = CardSelector.Cards[i];
                card.SignalOnCardClick.AddListener(OnCardClick);
            }
        }

        private void RemoveCardClickListeners()
        {
            for (int i = 0; i < CardSelector.Cards.Count; i++)
            {
                LabCardDisplay card = CardSelector.Cards[i];
                card.SignalOnCardClick.RemoveListener(OnCardClick);
            }
        }

        private void OnCardClick(CardDisplay cardDisplay)
        {
            // Clicks are ignored once every slot is filled.
            if (!SlotsController.IsFull)
            {
                SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
                
                // Every card that gets this listener comes from CardSelector.Cards, which holds
                // LabCardDisplay items, so the cast holds for them.
                LabCardDisplay card = (LabCardDisplay)cardDisplay;
                
                card.SetToActive();
                
                // The clicked card's star level goes to the selector so it can update the other
                // cards' states before the card is slotted.
                CardSelector.UpdateCardStatesByStar(card.GetCurrentCardStars());
                SlotsController.AddCardToSlot(card);
                CheckState();
            }
        }

        /// <summary>
        /// Shows Cancel while any slot is filled, and once the slots are full it prices the result
        /// and shows Create with that price. Example: slots full of 2-star cards give
        /// GetStarInSlots() == 2, so Stars3CardPrice is charged and StartCardSelection later draws
        /// from 3-star cards.
        /// </summary>
        private void CheckState()
        {
            if(SlotsController.NumOfItemsInSlots > 0)
            {
                CancelButton.gameObject.SetActive(true);
                if(SlotsController.IsFull)
                {
                    CreateButton.gameObject.SetActive(true);
                    _newCardPrice = GetPriceForCard(SlotsController.GetStarInSlots());

                    CreateButton.GetComponentInChildren<CurrencyDisplay>().SetCurrency(_newCardPrice);
                    // With the slots full, the selector deactivates every card except the active
                    // ones.
                    CardSelector.DeactivateAllButActive();
                }
            }
            else
            {
                CancelButton.gameObject.SetActive(false);
                CreateButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Empties the slots and restores the card states but keeps the listeners, so the player
        /// can start the selection over.
        /// </summary>
        private void OnCancelClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            CardSelector.SetCardsToDefault();
            SlotsController.ClearSlots();
            CheckState();
        }

        private void OnBackClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            ResetWindow();
            CloseWindow();
        }

        /// <summary>
        /// A price above the balance sends the player to the shop's Coins tab and changes nothing
        /// else. Otherwise the price is spent and saved before the draw starts.
        /// </summary>
        private void OnCreateClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            if (_newCardPrice.Value > Currency.Instance.GetCurrency(_newCardPrice.ID))
            {
                SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
                Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Coins.ToString(), GetOpenedWindowDetail().WindowId.ToString());
                GetOpenedWindowDetail().ShowShop(NewShopWindowController.Tab.Coins);
            }
            else
            {
                Singleton<GAWrapper>.Instance.LogLabCardCreationClicked(CurrencyUtils.IDToSaveID(_newCardPrice.ID), (int)_newCardPrice.Value);
                SoundManager.PlaySFX(SoundModel.Instance.EffectLabLightning);
                Currency.Instance.SpendCurrency(_newCardPrice);
                Currency.Instance.Save();
                StartCardSelection();
            }
        }


        /// <summary>
        /// Grants either the drawn card or the duplicate reward, then marks every slotted card as
        /// not owned, which uses up the inputs. Card data and stats are then saved and the screen
        /// goes back to card selection.
        /// </summary>
        private void OnClaimClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.UpgradeBought);
            
            if (_claimButtonAction == ClaimButtonAction.Card)
            {
                CardID cardID = NewCard.LinkedCardID;
                CardData cardData = CardData.GetCachedCardData(cardID);
                cardData.Owned = true;
                cardData.NewCard = true;
            }
            else
            {
                Currency.Instance.AddCurrency(_replacementReward);
                Currency.Instance.Save();
            }

            List<CardID> slotsCards = SlotsController.GetSlotsIds();
            for (int i = 0; i < slotsCards.Count; i++)
            {
                CardID cardId = slotsCards[i];
                CardData cardData = CardData.GetCachedCardData(cardId);
                // Slot IDs without cached card data are skipped.
                if (cardData != null)
                {
                    cardData.Owned = false;
                }
            }

            // Card data is saved once, after both the grant and the removals.
            GlobalData.CardsDS.Save();

            GlobalData.StatsData.LabExperiments++;
            GlobalData.StatsDS.Save();
            AchievementsMgr.DoOnDemandAchievements1Check();

            // Resetting the count here gives the next result its own set of repeat videos.
            _timesVideoWatched = 0;
            if (VideoButton.gameObject.activeInHierarchy)
            {
                VideoButton.gameObject.SetActive(false);
            }

            // Back was locked in StartCardSelection and is unlocked only here, once the result is
            // claimed.
            BackButton.interactable = true;

            SlotsController.ClearSlots();
            SlotsController.gameObject.SetActive(true);
            ClaimButton.gameObject.SetActive(false);
            // Listeners are removed from the current Cards before UpdateCards refreshes the
            // selector and are added again afterward, so each card in the refreshed list is
            // attached once.
            RemoveCardClickListeners();

            CardSelector.UpdateCards();
            CardSelector.SetCardsToDefault();
            AddCardClickListeners();

            NewCard.View.RibbonNewGO.SetActive(false);
            NewCard.gameObject.SetActive(false);
            
            PropagateGameEvent(CardUpdateEventName, true);
        }

        /// <summary>
        /// Starts a draw, both after a payment and after a completed repeat video. Back stays
        /// locked until a claim unlocks it.
        /// </summary>
        private void StartCardSelection()
        {
            BackButton.interactable = false;
            CreateButton.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(false);

            // An active video button means a result is already on screen, so this is a repeat: the
            // previous result's UI is hidden and the slots, which still hold the input cards, are
            // shown again.
            if (VideoButton.gameObject.activeSelf)
            {
                NewCard.View.RibbonNewGO.SetActive(false);
                VideoButton.gameObject.SetActive(false);
                ClaimButton.gameObject.SetActive(false);
                SlotsController.gameObject.SetActive(true);
            }
            
            // Candidates are the card definitions one star above the slotted cards; a repeat
            // leaves the slots filled, so it draws from the same level.
            int stars = SlotsController.GetStarInSlots() + 1;
            List<CardID> cardIDs = new List<CardID>();

            CardDefinition[] cardDefinitions = Singleton<CardPresets>.Instance.CardDefinitions;
            // A null definition array leaves the list empty; DoCardSelection needs at least one
            // ID, because its first flip reads index 0.
            if (cardDefinitions != null)
                for (int i = 0; i < cardDefinitions.Length; i++)
                {
                    CardID cardId = cardDefinitions[i].CardID;
                    if (cardId.Stars == stars)
                    {
                        cardIDs.Add(cardId);
                    }
                }

            // The order is shuffled because the result is whichever card the flipping stops on.
            MathHelper.ShuffleList(cardIDs);
            StartCoroutine(DoCardSelection(cardIDs));
        }

        /// <summary>
        /// Flips NewCard through the candidates with a slowing interval until the counted time
        /// reaches SelectionTotalTime. The last card linked is the result that AfterCardSelection
        /// reads.
        /// </summary>
        private IEnumerator DoCardSelection(List<CardID> cardsList)
        {
            NewCard.gameObject.SetActive(true);
            if (LightningAnim != null)
            {
                LightningAnim.SetActive(true);
            }
            int currentIndex = 0;
            float currentTotalTime = 0;
            float currentChangeTime = SelectionStartTime;
            while (currentTotalTime < SelectionTotalTime)
            {
                yield return new WaitForSeconds(currentChangeTime);


                SoundManager.PlaySFX(SoundModel.Instance.EffectLabDraw);
                NewCard.LinkCard(cardsList[currentIndex]);
                // Counted time adds both the wait and one frame's delta. Example with the defaults
                // 0.07, 0.45 and 5: once 2.5 seconds are counted, the next interval is 0.07 + 0.38
                // × 0.5 = 0.26 seconds.
                currentTotalTime += (Time.deltaTime + currentChangeTime);

                // Mathf.Lerp clamps its fraction at 1, so the interval never exceeds
                // SelectionEndTime.
                currentChangeTime = Mathf.Lerp(SelectionStartTime, SelectionEndTime, currentTotalTime / SelectionTotalTime);

                currentIndex++;

                // The index wraps to the start, so a short candidate list is reused in a cycle.
                if (currentIndex == cardsList.Count)
                {
                    currentIndex = 0;
                }
            }
            AfterCardSelection();
        }

        /// <summary>
        /// Shows the result: it stops the lightning, plays the sparks, hides the slots and sets up
        /// the claim button for a new or a duplicate card. The claim and video buttons are set only
        /// when cached data exists for the drawn card.
        /// </summary>
        private void AfterCardSelection()
        {
            SoundManager.PlaySFX(SoundModel.Instance.PlayerUpgradeComplete);
            
            if (LightningAnim != null)
            {
                LightningAnim.SetActive(false);
            }

            if (SparksAnim != null)
            {
                SparksAnim.SetActive(true);

                StartCoroutine(DeactivateSparks());
            }

            SlotsController.gameObject.SetActive(false);

            CardID cardID = NewCard.LinkedCardID;
            CardData cardData = CardData.GetCachedCardData(cardID);

            if (cardData != null)
            {
                if (!cardData.Owned)
                {
                    _claimButtonAction = ClaimButtonAction.Card;
                    ClaimButton.gameObject.SetActive(true);
                    ClaimBtnRegularText.gameObject.SetActive(true);
                    ClaimBtnDiamondsText.gameObject.SetActive(false);
                }
                else
                {
                    _claimButtonAction = ClaimButtonAction.DuplicateReward;

                    NewCard.View.RibbonNewGO.SetActive(true);
                    ClaimButton.gameObject.SetActive(true);
                    ClaimBtnDiamondsText.gameObject.SetActive(true);
                    ClaimBtnRegularText.gameObject.SetActive(false);

                    // The reward is looked up by the drawn card's star level, so a 4-star
                    // duplicate pays Stars4CardReward.
                    _replacementReward =  GetRewardForCard(NewCard.LinkedCardID.Stars);

                    ClaimBtnDiamondsText.GetComponentInChildren<CurrencyDisplay>().SetCurrency(_replacementReward);
                }

                // Example with MaxAdsToWatch at 3: counts 0, 1 and 2 show the button, so at most
                // three repeats follow one paid draw.
                if (_timesVideoWatched < MaxAdsToWatch)
                {
                    VideoButton.gameObject.SetActive(true);
                }
                else
                {
                    VideoButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Waits for the length of the current state on layer 0 of the first Animator under
        /// SparksAnim, then hides the sparks.
        /// </summary>
        private IEnumerator DeactivateSparks()
        {
            yield return new WaitForSeconds(SparksAnim.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).length);

            SparksAnim.SetActive(false);
        }

        private void OnVideoClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // Nothing happens when no rewarded video is ready.
            if (Singleton<MobileManager>.Instance.IsRewardedVideoReady)
            {
                Singleton<MobileManager>.Instance.ShowRewardedVideoIfReady(RepeatSelectionVideoID);
            }
        }

        /// <summary>
        /// Completions from other placements and unfinished videos are ignored. A valid completion
        /// counts toward MaxAdsToWatch and redraws without charging _newCardPrice again.
        /// </summary>
        private void OnVideoCompleted(string locationID, bool completed)
        {
            if (locationID == RepeatSelectionVideoID && completed)
            {
                _timesVideoWatched++;
                Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.Lab_NextTry, _timesVideoWatched.ToString());
                StartCardSelection();
            }
        }

        /// <summary>
        /// Takes the star level of the slotted cards, not of the result: 1 maps to the 2-star
        /// price, up to 4 for the 5-star price. Any other level throws ArgumentOutOfRangeException.
        /// </summary>
        private CurrencyAmount GetPriceForCard(int stars)
        {
            switch(stars)
            {
                case 1:
                    return Stars2CardPrice;
                case 2:
                    return Stars3CardPrice;
                case 3:
                    return Stars4CardPrice;
                case 4:
                    return Stars5CardPrice;
                default:
                    throw new ArgumentOutOfRangeException("stars");
            }
        }

        /// <summary>
        /// Takes the drawn card's own star level, from 2 to 5; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private CurrencyAmount GetRewardForCard(int stars)
        {
            switch (stars)
            {
                case 2:
                    return Stars2CardReward;
                case 3:
                    return Stars3CardReward;
                case 4:
                    return Stars4CardReward;
                case 5:
                    return Stars5CardReward;
                default:
                    throw new ArgumentOutOfRangeException("stars");
            }
        }
    }
}
