/*
 * Runs the album screen, where the player browses card stacks and assigns cards to the four team
 * slots held by AlbumTeamController. A click on a card opens the matching slot for change and
 * remembers the card as pending; an Add action then moves that pending card into the slot, and the
 * card it displaces goes back to the album. Listeners are attached in OnEnable and detached in
 * OnDisable, and a card data change refreshes the slots, stacks and new-card arrow. Two tutorials
 * adjust player data in PrepareScreen and then open spotlight windows in ActivateScreen; their
 * steps come back through OnGameEvent.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Sound;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Screens;
using Assets.Scripts.Windows.Tutorial;
using Assets.ScriptsNew.Graphic.LeveledCards;
using Assets.ScriptsNew.Graphic.Navigation;
using Assets.ScriptsNew.Objects.LeveledCards;
using Assets.ScriptsNew.Objects.LeveledCards.Presets;
using Assets.ScriptsNew.Windows;
using UnityEngine;

namespace Assets.ScriptsNew.Screens.AlbumScreen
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
        /// Card most recently clicked; it is deselected when a different card is clicked next.
        /// </summary>
        private CardController _lastClickedCard;

        /// <summary>
        /// Card waiting to be placed into a team slot; OnTeamCardChanged reads it and then clears
        /// it to null.
        /// </summary>
        private CardController _cardToChange;

        private CardID tutorialSecurityCardId;

        private void OnEnable()
        {
            _lastClickedCard = null;

            // Each AddListener here has a matching RemoveListener in OnDisable, so the two methods
            // must change together or handlers would stack up across screen activations.
            CardController.SignalOnCardClick.AddListener(OnCardClick);
            CardController.SignalOnCardAction.AddListener(OnCardAction);
            TeamController.SignalOnTeamChanged.AddListener(OnTeamCardChanged);

            Data.CardData.SignalNotifyChange.AddListener(RefreshScreen);
        }

        private void OnDisable()
        {
            CardController.SignalOnCardClick.RemoveListener(OnCardClick);
            CardController.SignalOnCardAction.RemoveListener(OnCardAction);
            TeamController.SignalOnTeamChanged.RemoveListener(OnTeamCardChanged);

            Data.CardData.SignalNotifyChange.RemoveListener(RefreshScreen);
        }

        private void Start()
        {
            FillNewCardHintArrow();
        }

        /// <summary>
        /// Sets up tutorial data before the screen shows; the else-if means only the first tutorial
        /// whose conditions hold is prepared.
        /// </summary>
        public override void PrepareScreen(params object[] list)
        {
            if (Tutorial1 != null && GlobalData.HintsData.Tutorial3Played == false &&
                TutorialMainWindow.IsTimeToStart(Tutorial1.SeasonID, Tutorial1.MatchID))
            {
                // Takes the campaign midfielder out of the team and back into the album, so the
                // tutorial can have the player place a card in that empty slot.
                if (GlobalData.CampaignGlobalData.MidfielderEnumID != CardID.Undefined)
                {
                    var cardIDToRemove = GlobalData.CampaignGlobalData.MidfielderEnumID;
                    TeamController.RemoveCard(cardIDToRemove);
                    RenewCardInAlbum(cardIDToRemove);
                }
            }
            else if (Tutorial2 != null && GlobalData.HintsData.Tutorial4Played == false &&
                     TutorialMainWindow.IsTimeToStart(Tutorial2.SeasonID, Tutorial2.MatchID))
            {
                var cd = Data.CardData.GetCachedCardData(CardIDUtils.ToEnum(CardIDUtils.Default));
                if (cd != null)
                {
                    // Tops up copies to the count the next level needs, e.g. 3 owned against 5
                    // needed for level+1 adds 2, so the upgrade step is always possible.
                    if (cd.NumOfCardsOwned < CardUpgradeConstants.GetNeededCardsForLevelUpgrade(cd.Level + 1))
                    {
                        CardUtils.AddCards(CardIDUtils.ToEnum(CardIDUtils.Default),
                            CardUpgradeConstants.GetNeededCardsForLevelUpgrade(cd.Level + 1) - cd.NumOfCardsOwned, true);
                    }

                    // Same top-up for coins: 40 coins against a price of 100 adds 60, then saves
                    // the currency.
                    if (Currency.Instance.GetCurrency(CurrencyID.Coins) <
                        CardUpgradeConstants.GetUpgradeCoinPrice(CardIDUtils.ToEnum(CardIDUtils.Default)))
                    {
                        Currency.Instance.AddCoins(CardUpgradeConstants.GetUpgradeCoinPrice(CardIDUtils.ToEnum(CardIDUtils.Default)) - Currency.Instance.GetCurrency(CurrencyID.Coins));
                        Currency.Instance.Save();
                    }
                }
            }
        }

        /// <summary>
        /// The two tutorial checks here are separate ifs rather than else-if, so both windows can
        /// open if both conditions hold.
        /// </summary>
        public override void ActivateScreen()
        {
            base.ActivateScreen();
            List<GameObject> objectsToSpotlight;
            if (Tutorial1 != null && GlobalData.HintsData.Tutorial3Played == false &&
                TutorialMainWindow.IsTimeToStart(Tutorial1.SeasonID, Tutorial1.MatchID))
            {
                // The spotlight list is converted to transforms in this order for the tutorial
                // window.
                objectsToSpotlight = new List<GameObject>
                    {
                        GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond)).gameObject,
                        TeamController.MidfielderSlot.gameObject,
                        WindowExt.GetNavigationButton(NavigationBarController.NavigationButtons.Play)
                    };

                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial1, TutorialMainWindow.GetObjectTransforms(objectsToSpotlight)),
                    OnSelectPlayerCallback);
            }

            if (Tutorial2 != null && GlobalData.HintsData.Tutorial4Played == false &&
                TutorialMainWindow.IsTimeToStart(Tutorial2.SeasonID, Tutorial2.MatchID))
            {
                // The upgrade target is looked up in the team slots first and then in the album
                // stacks; the lookup result is dereferenced without a null check.
                var cc = TeamController.GetCardFromStack(CardIDUtils.ToEnum(CardIDUtils.Default));
                if (cc == null)
                {
                    cc = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.Default));
                }

                objectsToSpotlight = new List<GameObject>
                    {
                        cc.gameObject,
                        cc.View.UpgradeButton.gameObject
                    };

                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial2, TutorialMainWindow.GetObjectTransforms(objectsToSpotlight)),
                    OnUpgradePlayerCallback);
            }
        }

        /// <summary>
        /// Handles card upgrades and tutorial step events; stopPropagation is set to true for every
        /// event, whether it was handled or not.
        /// </summary>
        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            if (eventID == UpgradeCardController.PropagationEventName && param != null)
            {
                var cardID = (CardID) param;
                // After an upgrade, the album card view, its team slot, the team totals and every
                // stack's legendary status are refreshed.
                UpdateCardState(GetCardFromStacks(cardID));
                TeamController.UpdateSlot(cardID);
                TeamController.UpdateTeamStats();

                for (var i = 0; i < CardStacks.Count; i++)
                {
                    CardStacks[i].UpdateLegendaryCardStatus();
                }
            }
            else if (eventID == AddPlayerToSlotTutorial.AddPlayerSlotTutID && param != null)
            {
                var stepNum = (int) param;

                // Tutorial step 1 selects the second default card; step 2 puts the pending card
                // into the midfielder slot, and passing Undefined means no card goes back to the
                // album.
                if (stepNum == 1)
                    GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.DefaultSecond)).SelectCard();
                else if (stepNum == 2)
                    OnTeamCardChanged(PlayerClassTag.Midfielder, CardID.Undefined);
            }
            else if (eventID == UpgradePlayerTutorial.UpgradePlayerTutID && param != null)
            {
                var stepNum = (int) param;

                if (stepNum == 1)
                {
                    var cc = TeamController.GetCardFromStack(CardIDUtils.ToEnum(CardIDUtils.Default));
                    if (cc == null)
                    {
                        cc = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.Default));
                    }
                    cc.SelectCard();
                }
            }

            stopPropagation = true;
        }

        /// <summary>
        /// Called whenever card data reports a change; it redraws team slots, every stack and the
        /// new-card arrow.
        /// </summary>
        public void RefreshScreen()
        {
            TeamController.UpdateSlots();
            for (var i = 0; i < CardStacks.Count; i++)
            {
                CardStacks[i].UpdateCardsState();
            }
            FillNewCardHintArrow();
        }

        /// <summary>
        /// Turns on the arrow and gives it every stacked card whose cached data has the NewCard
        /// flag set; the list may be empty.
        /// </summary>
        private void FillNewCardHintArrow()
        {
            if (NewCardHintArrow != null)
            {
                if (!NewCardHintArrow.gameObject.activeSelf)
                {
                    NewCardHintArrow.gameObject.SetActive(true);
                }
                var cardsList = new List<CardController>();

                for (var i = 0; i < CardStacks.Count; i++)
                {
                    for (var j = 0; j < CardStacks[i].AttachedCards.Count; j++)
                    {
                        var cc = CardStacks[i].AttachedCards[j];
                        var cd = Data.CardData.GetCachedCardData(cc.LinkedCardID);

                        if (cd != null && cd.NewCard)
                        {
                            cardsList.Add(cc);
                        }
                    }
                }

                NewCardHintArrow.SetNewCards(cardsList);
            }
        }

        private void UpdateCardState(CardController card)
        {
            if (card != null)
            {
                card.UpdateView();
            }
        }

        private void OnCardClick(CardController cardController)
        {
            // A previous pending change is closed on every slot before the new click is handled.
            if (_cardToChange != null)
            {
                TeamController.DisableForChange();
            }

            var c = Card.GetCachedCard(cardController.LinkedCardID);
            // Only a card outside the team and in its default state opens its class slot, with its
            // level stats used to preview the stat difference.
            if (c != null && cardController.InTeam == false && cardController.State == CardController.CardState.Default)
            {
                TeamController.EnableForChange(CardUpgradeConstants.GetLevelStats(c), c.Definition.ClassTag);
            }
            else if (cardController.InTeam)
            {
                TeamController.HideAdditions();
            }

            if (_lastClickedCard != null && _lastClickedCard != cardController)
            {
                _lastClickedCard.DeSelectCard();
            }

            _lastClickedCard = cardController;
            // Every clicked card becomes the pending card, even one already in the team.
            _cardToChange = cardController;
        }

        /// <summary>
        /// Add places the pending card into the slot for the clicked card's class; any other action
        /// removes the clicked card from the team.
        /// </summary>
        private void OnCardAction(CardController cardController, CardController.CardAction cardAction)
        {
            if (cardAction == CardController.CardAction.Add)
            {
                var card = Card.GetCachedCard(cardController.LinkedCardID);

                if (_cardToChange != null && card != null)
                {
                    var cardID = TeamController.GetCardFromStack(card.Definition.ClassTag);
                    // The slot's current occupant ID, or Undefined for an empty slot, is passed on
                    // so that card can be returned to the album.
                    OnTeamCardChanged(card.Definition.ClassTag, cardID != null ? cardID.LinkedCardID : CardID.Undefined);
                }
            }
            else
            {
                TeamController.RemoveCard(cardController.LinkedCardID);
                RenewCardInAlbum(cardController.LinkedCardID);
                cardController.UnlinkPlayer();
            }
        }

        /// <summary>
        /// Needs _cardToChange to be non-null, because it is dereferenced before it is cleared.
        /// </summary>
        private void OnTeamCardChanged(PlayerClassTag chosenPosition, CardID previousCardInSlot)
        {
            TeamController.ChangeTeamCard(chosenPosition, _cardToChange.LinkedCardID);
            _cardToChange.SetDefaultState();
            _cardToChange.LinkSelf();
            _cardToChange = null;

            RenewCardInAlbum(previousCardInSlot);
        }

        private void RenewCardInAlbum(CardID cardToRenew)
        {
            // Undefined, and IDs not present in any stack, are ignored.
            if (cardToRenew != CardID.Undefined)
            {
                var cc = GetCardFromStacks(cardToRenew);

                if (cc != null)
                {
                    cc.InTeam = false;
                    cc.InAlbum = true;
                    cc.SetDefaultState();
                    cc.LinkSelf();
                }
            }
        }

        /// <summary>
        /// Linear search over every stack; returns the first card with the ID, or null.
        /// </summary>
        private CardController GetCardFromStacks(CardID cardToFind)
        {
            for (var i = 0; i < CardStacks.Count; i++)
            {
                for (var j = 0; j < CardStacks[i].AttachedCards.Count; j++)
                {
                    var cc = CardStacks[i].AttachedCards[j];
                    if (cc.LinkedCardID == cardToFind)
                    {
                        return cc;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Marks the select-player tutorial as played, saves, and leaves for the campaign screen.
        /// </summary>
        private void OnSelectPlayerCallback(WindowDetail wd, object context)
        {
            GlobalData.HintsData.Tutorial3Played = true;
            GlobalData.HintsDS.Save();

            ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN);
        }

        /// <summary>
        /// Opens the upgrade window for the default card, looking in the team slots first and then
        /// in the stacks.
        /// </summary>
        private void OnUpgradePlayerCallback(WindowDetail wd, object context)
        {
            var cc = TeamController.GetCardFromStack(CardIDUtils.ToEnum(CardIDUtils.Default));

            if (cc == null)
            {
                cc = GetCardFromStacks(CardIDUtils.ToEnum(CardIDUtils.Default));
            }

            cc.OpenUpgradeWindow();
        }
    }
}
