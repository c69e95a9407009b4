/*
 * Shows and performs the upgrade of a single card. Opening the window with an
 * UpgradeCardInfoWrapper context sets CardID, and UpdateScreen then reads the cached card, works
 * out ownership, the card count needed and the max-level state, and refreshes the detail view, the
 * upgrade button and lock image, and the hint arrow. An upgrade comes from a button click or a
 * tutorial action event. It spends coins, raises the level, consumes cards, saves the data stores,
 * refreshes and animates, then propagates an event. If coins are short it opens the coin shop
 * instead. The private flags are shared state written by UpdateWindow and read by every later
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Windows.Extensions;


namespace Assets.Scripts.Windows
{
    public class UpgradeCardController : PuppetBaseWindowController
    {
        /// <summary>
        /// Context object for opening this window. IsLegendary suppresses the lock image on unowned
        /// cards, and the whole wrapper is handed on to CardDetail.DisplayCard.
        /// </summary>
        public class UpgradeCardInfoWrapper
        {
            public CardID LinkedCardID;
            public int NumOfUpgrades;
            public bool IsLegendary;

            public UpgradeCardInfoWrapper(CardID linkedCard, bool legendary, int numOfUpgrades = 0)
            {
                LinkedCardID = linkedCard;
                IsLegendary = legendary;
                NumOfUpgrades = numOfUpgrades;
            }
        }

        /// <summary>
        /// Raised after a successful upgrade, with the upgraded card's id as the parameter.
        /// </summary>
        public static string PropagationEventName = "CardUpgraded";

        [Space(10)]
        public CardDetailController CardDetail;

        public CardID CardID;
        public CurrencyDisplay UpdatePrice;

        public Button Upgradebutton;
        public Button CloseButton;
        public Image LockImage;
        public Image DisablingImage;
        public TutorialArrowController Arrow;
        public TutorialTask Tutorial1;

        /// <summary>
        /// Results of the last UpdateWindow. UpdateButton, UpdateHintArrow, OnUpgradeButtonClick
        /// and the re-enable coroutine all read them, so they stay stale until UpdateScreen runs
        /// again.
        /// </summary>
        private bool _owned;

        private Card _currentCard;
        private bool _enoughCards;
        /// <summary>
        /// Set only in UpdateButton's upgradable branch. Otherwise it keeps its previous value,
        /// which starts at 0.
        /// </summary>
        private long _coinPrice;
        private bool _maxLevel;
        private int _cardsForNextUpgrade;
        private UpgradeCardInfoWrapper _cardInfo;

        /// <summary>
        /// The listener is added on enable and removed on disable, so repeated enable cycles never
        /// stack duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            if (Upgradebutton != null)
            {
                Upgradebutton.onClick.AddListener(OnUpgradeButtonClick);
            }
        }

        private void OnDisable()
        {
            if (Upgradebutton != null)
            {
                Upgradebutton.onClick.RemoveListener(OnUpgradeButtonClick);
            }
        }

        protected internal override void InitializeWindow()
        {
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // A null context returns before anything is assigned. The previous CardID and
            // _cardInfo remain and the screen is not refreshed.
            if (context == null)
            {
                return;
            }
            // The hard cast throws if the context is any other type.
            _cardInfo = (UpgradeCardInfoWrapper)context;
            CardID = _cardInfo.LinkedCardID;

            UpdateScreen();
        }

        protected internal override void OnWindowOpened()
        {
            base.OnWindowOpened();

            // The tutorial opens only once its played flag is unset and its season and match say
            // it is time. Its targets are the upgrade and close buttons.
            if (Tutorial1 != null && !GlobalData.HintsData.Tutorial4Played
                              && TutorialMainWindow.IsTimeToStart(Tutorial1.SeasonID, Tutorial1.MatchID))
            {
                var tutorialTargets = new List<GameObject>()
                {
                    Upgradebutton.gameObject,
                    CloseButton.gameObject
                };
                var tutorialCtx = new TutorialContext(Tutorial1, TutorialMainWindow.GetObjectTransforms(tutorialTargets));
                WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, GetOpenedWindowDetail(),
                    tutorialCtx, OnTutorial1Callback);
            }
        }

        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            // An ActionPressed status from the upgrade tutorial runs the same path as a real
            // click. Only that case stops propagation.
            if (eventID == UpgradePlayerTutorial.UpgradePlayerTutID)
            {
                if (param != null && (int)param == (int)TutorialStatus.ActionPressed)
                {
                    OnUpgradeButtonClick();
                    stopPropagation = true;
                    return;
                }
            }
            stopPropagation = false;
        }

        private void UpdateScreen()
        {
            // UpdateWindow must run first, because the button and arrow read the flags it
            // computes.
            UpdateWindow();
            UpdateButton();
            UpdateHintArrow();
        }

        private void UpdateWindow()
        {
            // Nothing is computed outside play mode, so the flags keep their defaults.
            if (!Application.isPlaying)
            {
                return;
            }

            if (CardDetail)
            {
                // If CardDetail is unassigned or the card is not cached, the flags keep their
                // previous values.
                _currentCard = Card.GetCachedCard(CardID);

                if (_currentCard != null)
                {
                    var currentStats = CardUpgradeConstants.GetLevelStats(_currentCard);
                    CardUpgradeConstants.LevelStats newStats = null;
                    _owned = _currentCard.Data.Owned;
                    // The requirement is for the next level: a level 3 card checks the count
                    // needed for level 4.
                    _cardsForNextUpgrade = CardUpgradeConstants.GetNeededCardsForLevelUpgrade(_currentCard.Data.Level + 1);
                    _enoughCards = _currentCard.Data.NumOfCardsOwned >= _cardsForNextUpgrade;

                    CardDetail.MaxLevel = _maxLevel = !CardUpgradeConstants.IsUpgradable(CardID);

                    // The next-level preview stats are fetched only when an upgrade is possible.
                    // Otherwise null is passed.
                    if (_owned && _enoughCards && !_maxLevel)
                    {
                        newStats = CardUpgradeConstants.GetLevelStats(_currentCard, _currentCard.Data.Level + 1);
                    }

                    CardDetail.DisplayCard(CardID, currentStats, newStats, _currentCard.Data.Level, _cardInfo);
                }
            }
        }

        private void UpdateButton()
        {
            if (!_owned)
            {
                if (Upgradebutton != null)
                {
                    Upgradebutton.gameObject.SetActive(false);
                }
                // This dereferences _cardInfo, so it relies on PrepareToOpenWindow having set it
                // before UpdateScreen.
                if (!_cardInfo.IsLegendary && LockImage != null)
                {
                    LockImage.gameObject.SetActive(true);
                }
            }
            else if (_maxLevel)
            {
                if (Upgradebutton != null)
                {
                    Upgradebutton.gameObject.SetActive(false);
                }
                if (LockImage != null)
                {
                    LockImage.gameObject.SetActive(false);
                }
            }
            else
            {
                if (LockImage != null)
                {
                    LockImage.gameObject.SetActive(false);
                }
                if (Upgradebutton != null)
                {
                    Upgradebutton.gameObject.SetActive(true);
                    // The price is computed and displayed even when cards are insufficient.
                    // UpdateHintArrow and the click handler later compare coins against it.
                    _coinPrice = CardUpgradeConstants.GetUpgradeCoinPrice(_currentCard, _currentCard.Data.Level + 1);
                    if (UpdatePrice != null)
                    {
                        UpdatePrice.SetCurrency(_coinPrice);
                    }
                    // With too few cards, the button that was just activated is hidden and made
                    // non-interactable, and the disabling overlay is shown.
                    if (!_enoughCards)
                    {
                        Upgradebutton.gameObject.SetActive(false);
                        Upgradebutton.interactable = false;
                        if (DisablingImage != null)
                        {
                            DisablingImage.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        Upgradebutton.gameObject.SetActive(true);
                        Upgradebutton.interactable = true;
                        if (DisablingImage != null)
                        {
                            DisablingImage.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        private void UpdateHintArrow()
        {
            if (Arrow != null)
            {
                // The arrow needs every upgrade condition plus enough coins for the current price.
                if (_owned && _enoughCards && !_maxLevel && Currency.Instance.Coins >= _coinPrice)
                {
                    Arrow.gameObject.SetActive(true);
                }
                else
                {
                    Arrow.gameObject.SetActive(false);
                }
            }
        }

        private void OnUpgradeButtonClick()
        {
            // The check uses the price from the last UpdateButton, not a freshly computed one.
            if (Currency.Instance.Coins >= _coinPrice)
            {
                if (_currentCard != null)
                {
                    Currency.Instance.Coins -= _coinPrice;
                    Currency.Instance.Save();
                    // Level + 1 is read before the increment, so the log records the level being
                    // reached.
                    GAWrapper.Instance.LogPlayerCardUpgrade(CardID.ToString(), _currentCard.Data.Level + 1);
                    GlobalData.StatsData.CardUpgraded++;
                    GlobalData.StatsDS.Save();
                    _currentCard.Data.Level++;
                    // The required cards are consumed, for example 10 owned minus 4 needed leaves
                    // 6.
                    _currentCard.Data.NumOfCardsOwned -= _cardsForNextUpgrade;
                    GlobalData.LeveledCardsDS.Save();

                    // The refresh happens before the animation so the new level and next
                    // requirement are shown. It also recomputes _enoughCards, which the coroutine
                    // reads.
                    UpdateScreen();
                    float time = CardDetail.PlayUpgradeEndAnimation();

                    // The button stays locked for the animation length returned above. The
                    // coroutine re-enables it only if the refreshed state still has enough cards.
                    Upgradebutton.interactable = false;
                    StartCoroutine(ActivateButtonAfterTime(time));
                    SoundManager.PlaySFX(SoundModel.Instance.PlayerUpgradeComplete);
                    PropagateGameEvent(PropagationEventName, true, _currentCard.CardID);
                }
            }
            else
            {
                // With too few coins, the shop opens on its Coins tab from the parent window, and
                // the parent window id is logged.
                WindowDetail wd = WindowManager.GetParentWindowDetail(gameObject);
                GAWrapper.Instance.LogShopScreenShow(NewShopWindowController.Tab.Coins.ToString(), wd.WindowId.ToString());
                WindowExt.ShowShop(wd, NewShopWindowController.Tab.Coins);
            }
        }

        private IEnumerator ActivateButtonAfterTime(float time)
        {
            // Realtime waiting ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(time); //always realtime
            if (_enoughCards)
            {
                Upgradebutton.interactable = true;
            }
        }

        private void OnTutorial1Callback(WindowDetail wd, object context)
        {
            // The played flag is saved so the tutorial does not reopen. The card window then
            // closes itself.
            GlobalData.HintsData.Tutorial4Played = true;
            GlobalData.HintsDS.Save();
            CloseWindow();
        }
    }
}
