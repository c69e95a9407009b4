/*
 * Runs the album screen: it links the card stacks to the team panel, places and removes cards, and
 * drives two tutorials. Card and team signals are subscribed in OnEnable and removed in OnDisable.
 * A click stores the card in _cardToChange and opens matching team slots. A Use action or a team
 * change then goes through OnTeamCardChanged, which places the card and returns the displaced one
 * to the album. For the tutorials, PrepareScreen adjusts data, ActivateScreen opens the tutorial
 * window, OnGameEvent advances steps and the callbacks mark them played.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Graphic.Navigation;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.Tutorial;
using UnityEngine;

namespace Assets.Scripts.Screens.AlbumScreen
{
    public class AlbumScreenController : PuppetBaseScreenController
    {
        [Header("References")]
        public AlbumTeamController TeamController;

        public AlbumSelectedCardScroller NewCardHintArrow;

        public List<AlbumCardsStack> CardStacks;

        [Header("Tutorial")]
        public TutorialTask Tutorial1;
        public TutorialTask Tutorial2;

        /// <summary>
        /// The previously clicked card, deselected when a different card is clicked.
        /// </summary>
        private CardController _lastClickedCard;
        /// <summary>
        /// Card chosen in the album and waiting to be placed; OnCardClick sets it and
        /// OnTeamCardChanged reads it and clears it, so a click must come before a placement.
        /// </summary>
        private CardController _cardToChange;

        private CardID tutorialSecurityCardId;

        // ------------------------------------------------------------------------------------
        // BEHAVIOUR
        // ------------------------------------------------------------------------------------
        private void OnEnable()
        {
            // Clears the selection so the first click after enabling deselects nothing.
            _lastClickedCard = null;

            // Each listener added here is removed in OnDisable, so a disabled screen reacts to no
            // card, team or data signals.
            CardController.SignalOnCardClick.AddListener(OnCardClick);
            CardController.SignalOnCardAction.AddListener(OnCardAction);
            TeamController.SignalOnTeamChanged.AddListener(OnTeamCardChanged);
            CardData.SignalNotifyChange.AddListener(RefreshScreen);
        }

        private void OnDisable()
        {
            CardController.SignalOnCardClick.RemoveListener(OnCardClick);
            CardController.SignalOnCardAction.RemoveListener(OnCardAction);
            TeamController.SignalOnTeamChanged.RemoveListener(OnTeamCardChanged);
            CardData.SignalNotifyChange.RemoveListener(RefreshScreen);
        }

        private void Start()
        {
            FillNewCardHintArrow();
        }

        public override void PrepareScreen(params object[] list)
        {
            // A tutorial starts only when it is assigned, not yet played and TutorialMainWindow
            // says it is time. The else-if prepares at most one tutorial per call, while
            // ActivateScreen checks both.
            if (Tutorial1 != null && !GlobalData.HintsData.Tutorial3Played && TutorialMainWindow.IsTimeToStart(Tutorial1.SeasonID, Tutorial1.MatchID))
            {
                if (GlobalData.CampaignGlobalData.MidfielderEnumID != CardID.Undefined)
                {
                    CardID removedCard = GlobalData.CampaignGlobalData.MidfielderEnumID;
                    // Empties the midfielder slot and puts that card back in the album so the
                    // tutorial can fill the slot again.
                    TeamController.RemoveCard(removedCard);
                    RenewCardInAlbum(removedCard);
                }
            }
            else if (Tutorial2 != null && !GlobalData.HintsData.Tutorial4Played && TutorialMainWindow.IsTimeToStart(Tutorial2.SeasonID, Tutorial2.MatchID))
            {
                var data = CardData.GetCachedCardData(CardIDUtils.ToEnum(CardIDUtils.Default));
                if (data != null)
                {
                    int neededCardsToUpgrade = CardUpgradeConstants.GetNeededCardsForLevelUpgrade(data.Level + 1);
                    // Tops up the default card to exactly the amount its next level needs; e.g. 10
                    // needed with 4 owned adds 6.
                    if (data.NumOfCardsOwned < neededCardsToUpgrade)
                    {
                        CardUtils.AddCards(CardIDUtils.ToEnum(CardIDUtils.Default), CardUpgradeConstants.GetNeededCardsForLevelUpgrade(data.Level + 1) - data.NumOfCardsOwned);
                    }

                    var priceToUpgrade = CardUpgradeConstants.GetUpgradeCoinPrice(CardIDUtils.ToEnum(CardIDUtils.Default));
                    var currentCoins = Currency.Instance.GetCurrency(CurrencyID.Coins);
                    // Likewise grants only the missing coins, e.g. a price of 500 with 200 held
                    // adds 300, and saves the wallet right away.
                    if (currentCoins < priceToUpgrade)
                    {
                        Currency.Instance.AddCoins(CardUpgradeConstants.GetUpgradeCoinPrice(CardIDUtils.ToEnum(CardIDUtils.Default)) - currentCoins);
                        Currency.Instance.Save();
                    }
                }
            }
        }
        public override void ActivateScreen()
        {
            base.ActivateScreen();

            if (Tutorial1 != null && !GlobalData.HintsData.Tutorial3Played && TutorialMainWindow.IsTimeToStart(Tutorial1.SeasonID, Tutorial1.MatchID))
            {
                // Expects the DefaultSecond card to be in one of the stacks; GetCardFromStacks
                // returns null otherwise.
                var playerPrefab = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond)).gameObject;
                var midfielderSlot = TeamController.MidfielderSlot.gameObject;
                var playBtn = WindowExt.GetNavigationButton(NavigationBarController.NavigationButtons.Play);
                var context = new TutorialContext(Tutorial1, TutorialMainWindow.GetObjectTransforms(new List<GameObject> { playerPrefab, midfielderSlot, playBtn }));
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null, context, OnSelectPlayerCallback);
            }

            if (Tutorial2 != null && !GlobalData.HintsData.Tutorial4Played && TutorialMainWindow.IsTimeToStart(Tutorial2.SeasonID, Tutorial2.MatchID))
            {
                // The card is looked up in the team first and in the album stacks as a fallback;
                // OnGameEvent and OnUpgradePlayerCallback repeat this lookup.
                var playerTeam = TeamController.GetCardFromTeam(CardIDUtils.ToEnum(CardIDUtils.Default));
                if (playerTeam == null)
                {
                    playerTeam = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.Default));
                }
                var playerPrefab = playerTeam.gameObject;
                var upgradeBtn = playerTeam.View.UpgradeButton.gameObject;
                var context = new TutorialContext(Tutorial2, TutorialMainWindow.GetObjectTransforms(new List<GameObject> { playerPrefab, upgradeBtn }));
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null, context, OnUpgradePlayerCallback);
            }
        }

        /// <summary>
        /// Handles three event kinds: a card upgrade (param is a CardID), the add-player tutorial
        /// step and the upgrade tutorial step. stopPropagation is set to true for every event,
        /// handled or not.
        /// </summary>
        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            if (eventID == UpgradeCardController.PropagationEventName && param != null)
            {
                // The unboxing cast needs param to be a boxed CardID; any other type throws
                // InvalidCastException.
                var cardID = (CardID)param;
                var controller = GetCardFromStacks(cardID);

                UpdateCardState(controller);
                TeamController.UpdateSlot(cardID);
                TeamController.UpdateTeamStats();
                // An upgrade can change what unowned legendary cards display, so every stack
                // refreshes them.
                for (int i = 0; i < CardStacks.Count; i++)
                {
                    CardStacks[i].UpdateLegendaryCardStatus();
                }
            }
            else if (eventID == AddPlayerToSlotTutorial.AddPlayerSlotTutID && param != null)
            {
                int step = (int)param;
                if (step == 1)
                {
                    var controller = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond));
                    controller.SelectCard();
                }
                else if (step == 2)
                {
                    // Step 2 places the selected card in the midfielder slot; CardID.Undefined as
                    // the previous card makes RenewCardInAlbum skip the return.
                    OnTeamCardChanged(PlayerClassTag.Midfielder, CardID.Undefined);
                }
            }
            else if (eventID == UpgradePlayerTutorial.UpgradePlayerTutID && param != null)
            {
                int step = (int)param;
                if (step == (int)TutorialStatus.ActionPressed)
                {
                    var playerTeam = TeamController.GetCardFromTeam(CardIDUtils.ToEnum(CardIDUtils.Default));
                    if (playerTeam == null)
                    {
                        playerTeam = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.Default));
                    }
                    playerTeam.SelectCard();
                }
            }
            stopPropagation = true;
        }
        // ------------------------------------------------------------------------------------
        public void RefreshScreen()
        {
            // Runs on every CardData change notification: team slots, stack counters and the
            // new-card hint are rebuilt.
            TeamController.UpdateSlots();
            for (int i = 0; i < CardStacks.Count; i++)
            {
                CardStacks[i].UpdateCardsState();
            }

            FillNewCardHintArrow();
        }

        private void FillNewCardHintArrow()
        {
            // Collects every card flagged as new across all stacks, in stack order, and hands the
            // list to the hint scroller after making sure it is active.
            if (NewCardHintArrow != null)
            {
                if (!NewCardHintArrow.gameObject.activeSelf)
                {
                    NewCardHintArrow.gameObject.SetActive(true);
                }

                // Create list of cards.
                var listOfNewCards = new List<CardController>();
                for (int i = 0; i < CardStacks.Count; i++)
                {
                    for (int j = 0; j < CardStacks[i].AttachedCards.Count; j++)
                    {
                        CardController controller = CardStacks[i].AttachedCards[j];
                        var cachedCardData = CardData.GetCachedCardData(controller.LinkedCardID);
                        if (cachedCardData != null && cachedCardData.NewCard)
                        {
                            listOfNewCards.Add(controller);
                        }
                    }
                }

                NewCardHintArrow.SetNewCards(listOfNewCards);
            }
        }

        private void UpdateCardState(CardController card)
        {
            if (card != null)
            {
                card.UpdateView();
            }
        }

        // ------------------------------------------------------------------------------------
        private void OnCardClick(CardController cardController)
        {
            // A card still waiting from an earlier click first has its slot offer withdrawn before
            // the new click is evaluated.
            if (_cardToChange != null)
            {
                TeamController.DisableForChange();
            }

            var card = Card.GetCachedCard(cardController.LinkedCardID);
            // Only a card that is cached, not in the team and in its Active state makes the slots
            // open for a change.
            if (card != null && !cardController.InTeam && cardController.State == CardState.Active)
            {
                TeamController.EnableForChange(CardUpgradeConstants.GetLevelStats(card), card.Definition.ClassTag);
            }
            else if (cardController.InTeam)
            {
                TeamController.HideAdditions();
            }

            // Clicking the same card again keeps it selected; only a switch to another card
            // deselects the old one.
            if (_lastClickedCard != null && _lastClickedCard != cardController)
            {
                _lastClickedCard.DeSelectCard();
            }

            _lastClickedCard = cardController;
            _cardToChange = cardController;
        }

        private void OnCardAction(CardController cardController, CardController.CardAction cardAction)
        {
            // Use places the card into the slot of its class, passing the current occupant so it
            // goes back to the album. Every other action removes the card from the team, restores
            // it in the album and unlinks the controller.
            if (cardAction == CardController.CardAction.Use)
            {
                var card = Card.GetCachedCard(cardController.LinkedCardID);
                if (_cardToChange != null && card != null)
                {
                    var previousCardController = TeamController.GetCardFromTeam(card.Definition.ClassTag);
                    OnTeamCardChanged(card.Definition.ClassTag, previousCardController != null ? previousCardController.LinkedCardID : CardID.Undefined);
                }
            }
            else
            {
                TeamController.RemoveCard(cardController.LinkedCardID);
                RenewCardInAlbum(cardController.LinkedCardID);

                cardController.UnlinkPlayer();
            }
        }

        private void OnTeamCardChanged(PlayerClassTag chosenPosition, CardID previousCardInSlot)
        {
            // Order matters: the team is updated first, then the clicked card is reset from stored
            // data, and the displaced card is restored last.
            TeamController.ChangeTeamCard(chosenPosition, _cardToChange.LinkedCardID);

            // Reset with loaded data.
            _cardToChange.SetDefaultState();
            _cardToChange.LinkSelf();

            _cardToChange = null;

            RenewCardInAlbum(previousCardInSlot);
        }

        // ------------------------------------------------------------------------------------
        private void RenewCardInAlbum(CardID cardToRenew)
        {
            // Default is undefined -> skip find.
            if (cardToRenew != CardID.Undefined)
            {
                CardController card = GetCardFromStacks(cardToRenew);
                if (card != null)
                {
                    card.InTeam = false;
                    card.InAlbum = true;
                    card.SetDefaultState();
                    card.LinkSelf();
                }
            }
        }

        // ------------------------------------------------------------------------------------
        private CardController GetCardFromStacks(CardID cardToFind)
        {
            // Returns the first controller with that ID in stack order, or null when no stack
            // holds it.
            for (int i = 0; i < CardStacks.Count; i++)
            {
                for (int j = 0; j < CardStacks[i].AttachedCards.Count; j++)
                {
                    CardController controller = CardStacks[i].AttachedCards[j];

                    if (controller.LinkedCardID == cardToFind)
                    {
                        return controller;
                    }
                }
            }

            return null;
        }

        // --------------------------------------
        // Callbacks.
        // --------------------------------------
        private void OnSelectPlayerCallback(WindowDetail wd, object context)
        {
            // Marking the tutorial played and saving makes the start checks in PrepareScreen and
            // ActivateScreen fail from then on; the player is then sent to the campaign screen.
            GlobalData.HintsData.Tutorial3Played = true;
            GlobalData.HintsDS.Save();

            ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN);
        }

        private void OnUpgradePlayerCallback(WindowDetail wd, object context)
        {
            var playerTeam = TeamController.GetCardFromTeam(CardIDUtils.ToEnum(CardIDUtils.Default));
            if (playerTeam == null)
            {
                playerTeam = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.Default));
            }
            // Opens the upgrade window of the default card once the tutorial window is done.
            playerTeam.OpenUpgradeWindow();
        }
    }
}
