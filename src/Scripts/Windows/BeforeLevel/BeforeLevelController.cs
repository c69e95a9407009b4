/*
 * Runs the screen shown before a campaign match and hands the finished match settings to the
 * campaign manager. PrepareToOpenWindow takes a CampaignLevelSettings as context, resets the
 * per-visit purchase state and calls SetupWindow, which fills the team views, title and star goals
 * and fixes the opponent card. Qualities are always refreshed in the same order: RecalcQuality
 * derives both team qualities and BrankaHeights, UpdateQualityDisplay draws the heights, and
 * UpdateQualityBtns decides which boost and sabotage buttons show and at what price. Coin boosts,
 * diamond sabotages and a rewarded video all change BoostBought, SabotageBought or
 * SabotageSubstraction and then rerun that chain. Play writes opponent values into Card1Setup and
 * player values into Card2Setup, then starts the match once the window has closed.
 */
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.View;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.Branka;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Windows.Tutorial;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.UI;
using CampaignLevelSettings = Assets.Scripts.SoccerMatchManager.CampaignLevelSettings;

namespace Assets.Scripts.Windows.BeforeLevel
{
    /// <summary>
    /// Window controller whose shared state (Settings, the purchase counters and the quality
    /// fields) is rebuilt on each open and changed in place by the button handlers.
    /// </summary>
    public class BeforeLevelController : PuppetBaseWindowController
    {
        [Header("Window Objects")]
        public Button PlayButton;
        public Button CloseButton;
        public Text WindowTitleText;

        [Header("Level Setup")]
        public CampaignLevelSettings Settings;
        public BeforeLevelTeamController OpponentTeam;
        public BeforeLevelTeamController PlayerTeam;
        public Button SwitchPlayerButton;
        public BrankaUIController LeftBrankaUIController;
        public BrankaUIController RightBrankaUIController;
        public BoostButtonController BoostButton;
        public BoostButtonController SabotageButton;
        public Button VideoSabotageButton;
        public Text PlayerTeamQualityText;
        public Text OppoonentTeamQualityText;
        public GameObject ExplosionParticle;

        [Header("Boosts")]
        public int BoostCap = 5;
        public int SabotageCap = 5;
        public int BoostAddition = 10;
        /// <summary>
        /// Amount each bought sabotage takes off opponent quality. OnVideoCompleted overwrites it,
        /// and PrepareToOpenWindow restores it from _baseSabotageSubstraction.
        /// </summary>
        public int SabotageSubstraction = 10;
        /// <summary>
        /// While StatsData.MatchesPlayed is below this value, UpdateQualityBtns hides the boost,
        /// sabotage and video buttons.
        /// </summary>
        public int ShowFromMatch = 11;
        /// <summary>
        /// The prices grow linearly with purchases already made, so the coin boosts cost 500, 1000,
        /// 1500 and so on.
        /// </summary>
        public int BoostBaseCoinPrice = 500;
        public int BoostBaseDiamondPrice = 1;

        /// <summary>
        /// Largest quality lead a side may have before boosting (player lead) or sabotaging
        /// (opponent deficit) stops. It is also passed to QualityToBrankaHeights.
        /// </summary>
        public int QualityClippingLimit = 50;
        /// <summary>
        /// Opponent quality is capped at the player's base quality plus this value before boosts
        /// and sabotages apply.
        /// </summary>
        public int Player1MaxDiffereneceLimit = 100;

        [Header("Objectives")]
        public ToggleDisplayArray StarsController;
        public StarRequirementDisplay FirstStarRequirementDisplay;
        public StarRequirementDisplay SecondStarRequirementDisplay;
        public StarRequirementDisplay ThirdStarRequirementDisplay;
        /// <summary>
        /// Reset to zero on each open. Besides counting purchases, each counter is the price level
        /// for the next purchase.
        /// </summary>
        public int BoostBought;
        public int SabotageBought;
        [Header("Quality")]
        public int OpponentTeamQuality;
        public int PlayerTeamQuality;
        [Header("Shields")]
        public int ShieldPlus1At = 20;
        [Space(10)]
        public Vector2 BrankaHeights = new Vector2(1, 1);
        [Header("Tutorials")]
        public TutorialTask Tutorial1;
        public TutorialTask Tutorial2;
        public TutorialTask Tutorial3;
        public TutorialTask Tutorial5;
        public TutorialTask Tutorial6;

        private SoccerMatch _campaignMatch;
        /// <summary>
        /// Set once a sabotage video pays out. After that UpdateQualityBtns hides both sabotage
        /// buttons until the next open.
        /// </summary>
        private bool _videoAdWatched;
        private int _currentLevel;
        /// <summary>
        /// Holds the inspector value of SabotageSubstraction from the first open, so a later open
        /// undoes the value set by the video reward.
        /// </summary>
        private int? _baseSabotageSubstraction;

        /// <summary>
        /// The card last clicked, kept so it can be deselected when another card is clicked.
        /// </summary>
        private CardController _selectedCard;
        /// <summary>
        /// The card marked to play the match. It can differ from _selectedCard, because clicking a
        /// card does not move this mark.
        /// </summary>
        private CardController _selectedCardForGame;

        private const string SabotageVideoID = "sabotage";

        /// <summary>
        /// Slot holding the card id stored in CampaignGlobalData. It is null if no slot holds that
        /// card or the slot is not a BeforeLevelTeamSlot.
        /// </summary>
        public BeforeLevelTeamSlot SelectedSlot
        {
            get { return PlayerTeam.GetSlotByCardID(GlobalData.CampaignGlobalData.CurrentLeveledCardID) as BeforeLevelTeamSlot; }
        }

        protected internal override void InitializeWindow()
        {

        }


        /// <summary>
        /// The switch button only makes sense with more than one occupied slot, so it is hidden
        /// otherwise.
        /// </summary>
        protected internal override void OnWindowOpened()
        {
            base.OnWindowOpened();
            if (SwitchPlayerButton != null)
            {
                SwitchPlayerButton.gameObject.SetActive(PlayerTeam.OccupiedSlots.Length > 1);
            }
        }

        /// <summary>
        /// Each time the window is opened and has focus, at most one tutorial starts. Candidates
        /// are checked in the order 1, 2, 3, 5, 6, and the first that is assigned, not yet played
        /// and due for this season and match wins.
        /// </summary>
        protected internal override void OnWindowStateChange()
        {

            base.OnWindowStateChange();
            if (HasFocus && State == WindowDetail.WindowState.Opened)
            {
                if (Tutorial1 != null && !GlobalData.HintsData.Tutorial1Played
                    && TutorialMainWindow.IsTimeToStart(Tutorial1.SeasonID, Tutorial1.MatchID))
                {
                    // Objects passed to the tutorial window for their transforms. Here only the
                    // play button is listed.
                    List<GameObject> LastElementGO = new List<GameObject> { PlayButton.gameObject };
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, GetOpenedWindowDetail(),
                        new TutorialContext(Tutorial1, TutorialMainWindow.GetObjectTransforms(LastElementGO)), OnTutorial1Callback);
                }
                else if (Tutorial2 != null && !GlobalData.HintsData.Tutorial2Played
                    && TutorialMainWindow.IsTimeToStart(Tutorial2.SeasonID, Tutorial2.MatchID))
                {
                    List<GameObject> LastElementGO = new List<GameObject> { PlayButton.gameObject };
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, GetOpenedWindowDetail(),
                        new TutorialContext(Tutorial2, TutorialMainWindow.GetObjectTransforms(LastElementGO)), OnTutorial2Callback);
                }
                else if (Tutorial3 != null && !GlobalData.HintsData.Tutorial3_1Played
                    && TutorialMainWindow.IsTimeToStart(Tutorial3.SeasonID, Tutorial3.MatchID))
                {
                    // This tutorial also points at the switch button, so it lists it before the
                    // play button.
                    List<GameObject> LastElementGO = new List<GameObject> { SwitchPlayerButton.gameObject, PlayButton.gameObject };
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, GetOpenedWindowDetail(),
                        new TutorialContext(Tutorial3, TutorialMainWindow.GetObjectTransforms(LastElementGO)), OnTutorial3Callback);
                }
                else if (Tutorial5 != null && !GlobalData.HintsData.Tutorial5Played
                    && TutorialMainWindow.IsTimeToStart(Tutorial5.SeasonID, Tutorial5.MatchID))
                {
                    List<GameObject> LastElementGO = new List<GameObject> { PlayButton.gameObject };
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, GetOpenedWindowDetail(),
                        new TutorialContext(Tutorial5, TutorialMainWindow.GetObjectTransforms(LastElementGO)), OnTutorial5Callback);
                }
                else if (Tutorial6 != null && !GlobalData.HintsData.Tutorial6Played
                    && TutorialMainWindow.IsTimeToStart(Tutorial6.SeasonID, Tutorial6.MatchID))
                {
                    List<GameObject> LastElementGO = new List<GameObject> { PlayButton.gameObject };
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, GetOpenedWindowDetail(),
                        new TutorialContext(Tutorial6, TutorialMainWindow.GetObjectTransforms(LastElementGO)), OnTutorial6Callback);
                }
            }
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // A context of any other type makes this cast throw, so callers must pass
            // CampaignLevelSettings.
            Settings = (CampaignLevelSettings)context;
            // Purchases are per visit, so reopening the window starts again with no boosts or
            // sabotages.
            BoostBought = 0;
            SabotageBought = 0;
            // Captured only on the first open. Later opens copy it back, undoing the 25 set by a
            // sabotage video.
            if (_baseSabotageSubstraction == null)
            {
                _baseSabotageSubstraction = SabotageSubstraction;
            }
            SabotageSubstraction = _baseSabotageSubstraction.Value;
            _videoAdWatched = false;
            _selectedCard = null;

            // Runs last because it reads the reset counters and the restored SabotageSubstraction
            // when computing qualities.
            SetupWindow();
        }

        /// <summary>
        /// Subscribes to the card click signal, the buttons and the rewarded video result.
        /// OnDisable removes the same listeners, so each enable adds exactly one set.
        /// </summary>
        private void OnEnable()
        {
            // The card click signal is reached through the CardController type, so it fires for
            // clicks on any card while this window is enabled.
            CardController.SignalOnCardClick.AddListener(OnCardClick);

            if (PlayButton != null)
            {
                PlayButton.onClick.AddListener(OnPlayClicked);
            }

            if (CloseButton != null)
            {
                CloseButton.onClick.AddListener(OnCloseClicked);
            }

            if (SwitchPlayerButton != null)
            {
                SwitchPlayerButton.onClick.AddListener(OnSwitchPlayerClick);
            }
            if (BoostButton != null)
            {
                BoostButton.OnButtonClickedSignal.AddListener(OnBoostClicked);
            }
            if (SabotageButton != null)
            {
                SabotageButton.OnButtonClickedSignal.AddListener(OnSabotageClicked);
            }
            VideoSabotageButton.onClick.AddListener(OnVideoClicked);
            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
        }

        private void OnDisable()
        {
            CardController.SignalOnCardClick.RemoveListener(OnCardClick);
            if (PlayButton != null)
            {
                PlayButton.onClick.RemoveListener(OnPlayClicked);
            }

            if (CloseButton != null)
            {
                CloseButton.onClick.RemoveListener(OnCloseClicked);
            }
            if (SwitchPlayerButton != null)
            {
                SwitchPlayerButton.onClick.RemoveListener(OnSwitchPlayerClick);
            }
            if (BoostButton != null)
            {
                BoostButton.OnButtonClickedSignal.RemoveListener(OnBoostClicked);
            }
            if (SabotageButton != null)
            {
                SabotageButton.OnButtonClickedSignal.RemoveListener(OnSabotageClicked);
            }
            VideoSabotageButton.onClick.RemoveListener(OnVideoClicked);
            if (Singleton<MobileManager>.Instance != null)
            {
                Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
            }
        }

        /// <summary>
        /// Deselects the previous card only when a different card is clicked, so clicking the same
        /// card again leaves it selected. Card2Setup is refreshed from the stored card id, not from
        /// the clicked card.
        /// </summary>
        private void OnCardClick(CardController cardController)
        {
            if (_selectedCard != null && _selectedCard != cardController)
            {
                _selectedCard.DeSelectCard();
            }
            PlayerTeam.ShowSecondHintArrow(cardController);
            _selectedCard = cardController;
            UpdatePlayerCardSettings();
        }

        /// <summary>
        /// Moves the play mark to the next occupied slot after the current one and reorders the
        /// slots around it. The tutorial event with parameter 1 also calls this handler.
        /// </summary>
        private void OnSwitchPlayerClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            var next = PlayerTeam.GetNextOccupiedSlotAfter(SelectedSlot);
            // Only one card may carry the play mark, so the previous one is cleared before the
            // next is marked.
            if (_selectedCardForGame != null)
            {
                _selectedCardForGame.DeselectCardForGame();
            }
            next.AttachedCard.SelectCardForGame();
            _selectedCardForGame = next.AttachedCard;
            PlayerTeam.RearrangeSlots(next, true);
            UpdatePlayerCardSettings();
        }



        /// <summary>
        /// For non-tutorial settings, fills the title, stars, requirements and opponent slots and
        /// writes the chosen opponent into Card1Setup. Every path then recomputes quality and marks
        /// the stored player card.
        /// </summary>
        private void SetupWindow()
        {
            if (Settings != null && !Settings.IsTutorial)
            {
                CampaignLevelSettings settings = Settings;
                if (WindowTitleText != null)
                {
                    // The match is looked up here to show its level number. _campaignMatch and
                    // _currentLevel are also used later for analytics logs.
                    SoccerSeason season = SoccerCampaignsManager.Instance.GetSoccerSeason(settings.SeasonID);
                    _campaignMatch = season.GetSoccerSeasonMatch(settings.MatchID);

                    if (_campaignMatch != null)
                    {
                        _currentLevel = _campaignMatch.LevelNumber;
                        WindowTitleText.text = "Level " + _currentLevel;
                    }
                }
                if (StarsController != null)
                {
                    // Displays the number of stars this level has already unlocked.
                    StarsController.SetContinuousToggledState(settings.UnlockedStars);
                }
                if (FirstStarRequirementDisplay != null)
                {
                    // The first star's requirement is always a win and carries no value text.
                    FirstStarRequirementDisplay.Setup(StarRequirement.Requirement.Win, null, false);
                }
                // The second and third star displays read the two requirements from the match
                // preset. They are left untouched when there is no preset.
                if (settings.MatchStarsPreset != null)
                {
                    StarRequirement requirement1 = settings.MatchStarsPreset.Requrement1;
                    if (SecondStarRequirementDisplay != null)
                    {
                        SecondStarRequirementDisplay.Setup(requirement1.RequirementType, requirement1.RequirementValue.ToString(), false);
                    }
                    StarRequirement requirement2 = settings.MatchStarsPreset.Requrement2;
                    if (ThirdStarRequirementDisplay != null)
                    {
                        ThirdStarRequirementDisplay.Setup(requirement2.RequirementType, requirement2.RequirementValue.ToString(), false);
                    }
                }
                SoccerSeason season1 = SoccerCampaignsManager.Instance.GetSoccerSeason(settings.SeasonID);
                SoccerMatch match = (SoccerMatch)season1.GetSeasonMatch(settings.MatchID);
                OpponentTeam.InitializeEnemySlots
                    (settings.Opponent1, settings.Level1, settings.Opponent2, settings.Level2, settings.Opponent3, settings.Level3, settings.Opponent4, settings.Level4);

                // OpponentIndex is reduced by one when selecting the enemy card slot, while
                // GetOpponent and GetSelectedPlayerLevel below receive it unchanged.
                OpponentTeam.SelectEnemyCard(match.OpponentIndex - 1);

                Settings.Card1Setup.CardID = season1.GetOpponent(match.OpponentIndex);
                Settings.Card1Setup.Level = settings.GetSelectedPlayerLevel(match.OpponentIndex);
                Settings.Card1Setup.PlayedPosition = OpponentTeam.GetTeamCardPosition(season1.GetOpponent(match.OpponentIndex));
            }

            // This order matters: the display and button updates read BrankaHeights and the
            // quality fields that RecalcQuality has just written.
            RecalcQuality();

            UpdateQualityDisplay();
            UpdateQualityBtns();

            // The stored card gets the play mark and also becomes the clicked card, so the two
            // selections start out equal.
            CardController currentSelected = PlayerTeam.GetCardFromTeam(GlobalData.CampaignGlobalData.CurrentLeveledCardID);
            var slot = SelectedSlot;
            if (currentSelected != null)
            {
                currentSelected.SelectCardForGame();
                _selectedCard = currentSelected;
                _selectedCardForGame = currentSelected;
                UpdatePlayerCardSettings();
            }

            // Slots are reordered around the stored card without the true flag that
            // OnSwitchPlayerClick passes. A missing slot is only logged.
            if (slot != null)
            {
                PlayerTeam.RearrangeSlots(slot, false);
            }
            else Debug.LogError("Something is wrong! No selected card in data!");
        }

        /// <summary>
        /// An arrow color flag is true on the side whose height is not greater than the other
        /// side's. With equal heights both flags are true.
        /// </summary>
        private void UpdateQualityDisplay()
        {
            LeftBrankaUIController.HeightRatio = BrankaHeights.x;
            RightBrankaUIController.HeightRatio = BrankaHeights.y;

            LeftBrankaUIController.SetArrowColor(BrankaHeights.x <= BrankaHeights.y);
            RightBrankaUIController.SetArrowColor(BrankaHeights.y <= BrankaHeights.x);
        }

        /// <summary>
        /// Example: opponent base 180, player base 60, difference limit 100 caps the opponent at
        /// 160. Two boosts of 10 bring the player to 80, and one sabotage of 10 brings the opponent
        /// to 150. The QualityAddition values are then -30 for the opponent and +20 for the player.
        /// </summary>
        private void RecalcQuality()
        {
            int oppTeamQuality = OpponentTeam.GetTeamQuality();
            int plTeamQuality = PlayerTeam.GetTeamQuality();
            OpponentTeamQuality = Mathf.Min(oppTeamQuality, plTeamQuality + Player1MaxDiffereneceLimit);
            PlayerTeamQuality = plTeamQuality;
            PlayerTeamQuality += BoostBought * BoostAddition;
            OpponentTeamQuality -= SabotageBought * SabotageSubstraction;
            // Sabotage can push quality below zero, so it is floored at 0. This also lets
            // UpdateQualityBtns stop sabotage once the opponent reaches zero.
            OpponentTeamQuality = Mathf.Max(OpponentTeamQuality, 0);

            // Each team receives the difference from its own base quality, so its stats show the
            // net effect of the cap, boosts and sabotages.
            OpponentTeam.QualityAddition = OpponentTeamQuality - oppTeamQuality;
            PlayerTeam.QualityAddition = PlayerTeamQuality - plTeamQuality;
            OpponentTeam.UpdateTeamStats();
            PlayerTeam.UpdateTeamStats();

            BrankaHeights = CardQualityUtils.QualityToBrankaHeights(OpponentTeamQuality, PlayerTeamQuality,
                QualityClippingLimit);
        }

        /// <summary>
        /// Shows either the paid sabotage button or the video button, then hides any button whose
        /// purchase is no longer allowed and sets the next prices.
        /// </summary>
        private void UpdateQualityBtns()
        {
            if (GlobalData.StatsData.MatchesPlayed < ShowFromMatch)
            {
                if (BoostButton != null)
                {
                    BoostButton.gameObject.SetActive(false);
                }
                if (SabotageButton != null)
                {
                    SabotageButton.gameObject.SetActive(false);
                }
                if (VideoSabotageButton != null)
                {
                    VideoSabotageButton.gameObject.SetActive(false);
                }
                return;
            }

            // Let the video show like half of the times.
            if (GlobalData.StatsData.MatchesPlayed % 2 == 0 && Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
            {
                SabotageButton.gameObject.SetActive(false);
                VideoSabotageButton.gameObject.SetActive(true);
            }
            else
            {
                VideoSabotageButton.gameObject.SetActive(false);
                SabotageButton.gameObject.SetActive(true);
            }

            // Example with limit 50: player 120 against opponent 75 is a lead of 45, so a boost is
            // allowed. One more boost of 10 makes the lead 55 and blocks it. Sabotage is blocked
            // the same way, and also once the opponent reaches zero.
            bool canBoost = PlayerTeamQuality - OpponentTeamQuality < QualityClippingLimit
                && BoostBought < BoostCap;
            bool canSabotage = OpponentTeamQuality > 0
                && OpponentTeamQuality - PlayerTeamQuality > -QualityClippingLimit
                && SabotageBought < SabotageCap;

            if (_videoAdWatched)
            {
                canSabotage = false;
            }

            BoostButton.gameObject.SetActive(canBoost);
            // These checks read the choice made just above, so only the button picked for this
            // visit can be shown again.
            if (SabotageButton.gameObject.activeInHierarchy)
                SabotageButton.gameObject.SetActive(canSabotage);
            if (VideoSabotageButton.gameObject.activeInHierarchy)
            {
                VideoSabotageButton.gameObject.SetActive(canSabotage);
            }

            // Prices are always for the next purchase, which is why the current bought count is
            // passed.
            BoostButton.SetPrice(CurrencyID.Coins, GetCoinPriceForBoost(BoostBought));
            if (SabotageButton.gameObject.activeInHierarchy)
            {
                SabotageButton.SetPrice(CurrencyID.Diamonds, GetDiamondPriceForBoost(SabotageBought));
            }
        }

        /// <summary>
        /// Fills Card2Setup from the card id stored in CampaignGlobalData. When no cached card data
        /// exists, the level keeps its previous value.
        /// </summary>
        private void UpdatePlayerCardSettings()
        {
            Settings.Card2Setup.CardID = GlobalData.CampaignGlobalData.CurrentLeveledCardID;
            Settings.Card2Setup.PlayedPosition = PlayerTeam.GetTeamCardPosition(GlobalData.CampaignGlobalData.CurrentLeveledCardID);
            CardData data = CardData.GetCachedCardData(GlobalData.CampaignGlobalData.CurrentLeveledCardID);
            if (data != null)
            {
                Settings.Card2Setup.Level = data.Level;
            }
        }

        /// <summary>
        /// The argument is the number already bought. With a base of 1, the sabotages cost 1, 2, 3
        /// and so on diamonds.
        /// </summary>
        private int GetDiamondPriceForBoost(int level)
        {
            return (level + 1) * BoostBaseDiamondPrice;
        }

        private int GetCoinPriceForBoost(int level)
        {
            return (level + 1) * BoostBaseCoinPrice;
        }

        /// <summary>
        /// A card upgrade event with a defined CardID refreshes that slot, moves the play mark to
        /// the upgraded card and recomputes quality. A tutorial event with parameter 1 acts like
        /// the switch button. Propagation is stopped for every event, handled or not.
        /// </summary>
        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            if (eventID == UpgradeCardController.PropagationEventName && param != null)
            {
                CardID levelingId = (CardID)param;
                if (levelingId != CardID.Undefined)
                {
                    PlayerTeam.UpdateSlot(levelingId);
                    PlayerTeam.UpdateTeamStats();
                    if (_selectedCardForGame != null)
                    {
                        _selectedCardForGame.DeselectCardForGame();
                    }
                    _selectedCardForGame = PlayerTeam.GetCardFromTeam(levelingId);
                    _selectedCardForGame.SelectCardForGame();
                    PlayerTeam.RearrangeSlots(PlayerTeam.GetSlotByCardID(levelingId) as BeforeLevelTeamSlot, false);
                    UpdatePlayerCardSettings();
                    RecalcQuality();
                }
            }
            else if (eventID == SelectPlayerTutorial.SelectPlayerTutID && param != null && (int)param == 1)
            {
                OnSwitchPlayerClick();
            }

            stopPropagation = true;
        }

        public void OnPlayClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // The match receives the values computed for this window: heights, qualities and
            // shield presets for both sides.
            Settings.Card1Setup.BrankaHeightRatio = BrankaHeights.x;
            Settings.Card2Setup.BrankaHeightRatio = BrankaHeights.y;

            Settings.Card1Setup.Quality = OpponentTeamQuality;
            Settings.Card2Setup.Quality = PlayerTeamQuality;

            // Shield presets come from each side's final quality, capped by the maximum for that
            // side.
            Settings.Card1Setup.ShieldPresetValue = Mathf.Min(CardUpgradeConstants.GetShieldsForDefense(OpponentTeamQuality), CardUpgradeConstants.OpponentMaxShields);
            Settings.Card1Setup.MaxShields = CardUpgradeConstants.OpponentMaxShields;

            Settings.Card2Setup.ShieldPresetValue = Mathf.Min(CardUpgradeConstants.GetShieldsForDefense(PlayerTeamQuality), CardUpgradeConstants.PlayerMaxShields);
            Settings.Card2Setup.MaxShields = CardUpgradeConstants.PlayerMaxShields;
            int opponentLead = OpponentTeamQuality - PlayerTeamQuality;
            // Integer division gives one extra opponent shield per full step. Example with step
            // 20: a lead of 45 adds 2 shields, still capped by the opponent maximum. A lead of
            // exactly 20 adds none because the test is strict.
            if (opponentLead > ShieldPlus1At)
            {
                Settings.Card1Setup.ShieldPresetValue = Mathf.Min(Settings.Card1Setup.ShieldPresetValue + opponentLead / ShieldPlus1At, CardUpgradeConstants.OpponentMaxShields);
            }

            // The match is started only from the close callback, after the window has finished
            // closing.
            CloseWindow(true, () => { SoccerCampaignsManager.Instance.StartMatch(Settings); });
        }

        public void OnCloseClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // When the window was opened from another screen, closing it returns to the campaign
            // screen.
            if (ScreenMgr.CurrentScreenID != ScreenIDs.CAMPAIGN_SCREEN)
            {
                CloseWindow(null, () => { ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN); });
            }
            else
            {
                CloseWindow();
            }

        }

        /// <summary>
        /// Buying re-checks the lead limit. The cap is enforced by hiding the button, both in
        /// UpdateQualityBtns and after the purchase. Without enough coins the shop opens on the
        /// Coins tab.
        /// </summary>
        private void OnBoostClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            if (PlayerTeamQuality - OpponentTeamQuality < QualityClippingLimit)
            {
                int coinPrice = GetCoinPriceForBoost(BoostBought);

                if (Currency.Instance.Coins >= coinPrice)
                {
                    Currency.Instance.Coins -= coinPrice;
                    BoostBought++;

                    GAWrapper.Instance.LogBoostClicked(_campaignMatch.LevelNumber, CurrencyUtils.IDToSaveID(CurrencyID.Coins), coinPrice);

                    // The right side belongs to the player, so a boost flashes the player side
                    // green and the opponent side red.
                    RightBrankaUIController.BlinkGreen();
                    LeftBrankaUIController.BlinkRed();

                    RecalcQuality();

                    UpdateQualityDisplay();
                    UpdateQualityBtns();
                    CreateExplosionParticle(PlayerTeamQualityText);

                    if (BoostBought >= BoostCap)
                    {
                        BoostButton.gameObject.SetActive(false);
                    }

                }
                else
                {
                    GAWrapper.Instance.LogShopScreenShow(NewShopWindowController.Tab.Coins.ToString(),
                        GetOpenedWindowDetail().WindowId.ToString());
                    WindowExt.ShowShop(GetOpenedWindowDetail(), NewShopWindowController.Tab.Coins);
                }
            }
        }

        /// <summary>
        /// Mirrors OnBoostClicked but spends diamonds, raises SabotageBought and opens the shop on
        /// the Diamonds tab when funds are short.
        /// </summary>
        private void OnSabotageClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            if (OpponentTeamQuality > 0 && OpponentTeamQuality - PlayerTeamQuality > -QualityClippingLimit)
            {
                int diamondPrice = GetDiamondPriceForBoost(SabotageBought);

                if (Currency.Instance.Diamonds >= diamondPrice)
                {
                    Currency.Instance.Diamonds -= diamondPrice;
                    SabotageBought++;
                    GAWrapper.Instance.LogSabotageClicked(_campaignMatch.LevelNumber, CurrencyUtils.IDToSaveID(CurrencyID.Diamonds), diamondPrice);

                    RightBrankaUIController.BlinkGreen();
                    LeftBrankaUIController.BlinkRed();

                    RecalcQuality();

                    UpdateQualityDisplay();
                    UpdateQualityBtns();
                    CreateExplosionParticle(OppoonentTeamQualityText);

                    // This cap check runs after UpdateQualityBtns, so the button stays hidden once
                    // the last allowed sabotage is bought.
                    if (SabotageBought >= SabotageCap)
                    {
                        SabotageButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    GAWrapper.Instance.LogShopScreenShow(NewShopWindowController.Tab.Diamonds.ToString(),
                        GetOpenedWindowDetail().WindowId.ToString());
                    WindowExt.ShowShop(GetOpenedWindowDetail(), NewShopWindowController.Tab.Diamonds);
                }
            }
        }

        /// <summary>
        /// Spawns the explosion effect as a child of the given quality text, centred on it and
        /// scaled up by 50. Nothing is spawned when the text is not assigned.
        /// </summary>
        private void CreateExplosionParticle(Text qualityText)
        {
            if (qualityText == null)
            {
                return;
            }
            GameObject go = Instantiate(ExplosionParticle,
                Vector3.zero, Quaternion.identity);
            go.transform.SetParent(qualityText.transform);
            RectTransform goRectTr = go.GetComponent<RectTransform>();
            goRectTr.localPosition = new Vector3(0, 0, 0);
            goRectTr.anchoredPosition = new Vector3(0, 0, 0);
            goRectTr.localScale = new Vector3(50, 50, 50);
        }

        /// <summary>
        /// The click is logged even when no video is ready. The reward itself arrives later through
        /// OnVideoCompleted.
        /// </summary>
        private void OnVideoClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            GAWrapper.Instance.LogSabotageClicked(_campaignMatch.LevelNumber, "Video", 1);

            if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
            {
                Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(SabotageVideoID);
            }
        }

        /// <summary>
        /// Ignores results for other ad locations and results that were not completed.
        /// </summary>
        private void OnVideoCompleted(string locationID, bool completed)
        {
            if (locationID == SabotageVideoID && completed)
            {
                // This flag makes UpdateQualityBtns hide the sabotage buttons, and the video
                // button is also hidden directly below.
                _videoAdWatched = true;
                GAWrapper.Instance.LogVideoAdWatched(GAWrapper.ActionContext.Sabotage, "level" + _currentLevel.ToString());

                // The video reward replaces any bought sabotage instead of adding to it: it
                // becomes one step of 25. Example: three bought steps at 10 took 30 off, and after
                // the video only 25 is taken off. SabotageSubstraction stays 25 until the window
                // is next opened.
                SabotageBought = 1;
                SabotageSubstraction = 25;
                RecalcQuality();
                UpdateQualityDisplay();
                UpdateQualityBtns();
                VideoSabotageButton.gameObject.SetActive(false);
            }
        }

        //Callbacks:
        private void OnTutorial1Callback(WindowDetail wd, object context)
        {
            // Each tutorial callback sets its own played flag and saves it, so the tutorial is not
            // shown again. It then starts the match as the play button would.
            GlobalData.HintsData.Tutorial1Played = true;
            GlobalData.HintsDS.Save();
            OnPlayClicked();
        }

        private void OnTutorial2Callback(WindowDetail wd, object context)
        {
            GlobalData.HintsData.Tutorial2Played = true;
            GlobalData.HintsDS.Save();
            OnPlayClicked();
        }

        private void OnTutorial3Callback(WindowDetail wd, object context)
        {
            GlobalData.HintsData.Tutorial3_1Played = true;
            GlobalData.HintsDS.Save();
            OnPlayClicked();
        }

        private void OnTutorial5Callback(WindowDetail wd, object context)
        {
            GlobalData.HintsData.Tutorial5Played = true;
            GlobalData.HintsDS.Save();
            OnPlayClicked();
        }

        private void OnTutorial6Callback(WindowDetail wd, object context)
        {
            GlobalData.HintsData.Tutorial6Played = true;
            GlobalData.HintsDS.Save();
            OnPlayClicked();
        }
    }
}
