/*
 * Runs the window shown before a league match. PrepareToOpenWindow takes a LeagueLevelSetings as
 * context, resets the purchase state and calls SetupWindow, which rolls the opponent's quality
 * once and fills both team panels. The player can then pick a card, buy quality boosts with coins,
 * or buy opponent sabotage with diamonds or a rewarded video. Each purchase runs RecalcQuality,
 * then UpdateQualityDisplay, then UpdateQualityBtns, in that order, because the last two read the
 * fields RecalcQuality writes. In Settings, Card1Setup is the opponent and Card2Setup is the
 * player. OnPlayClicked copies quality, Branka ratios and shields into both setups and passes
 * Settings to the league to start the match.
 */
using DorlaVia.Adverts;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.Players;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Cards;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.Branka;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Windows.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows.BeforeLevel {
    public class BeforeLevelChampionshipController : PuppetBaseWindowController {


        #region Data and references

        [Header("Window Objects")]
        public Button PlayButton;
        public Button CloseButton;

        [Header("Level Setup")]
        public LeagueLevelSetings Settings;

        public BeforeLevelTeamController OpponentTeam;
        public BeforeLevelTeamController PlayerTeam;

        public Image OpponentIcon;
        public Image PlayerIcon;
        public Text OpponentTeamNameText;
        public Text PlayerTeamNameText;

        /// <summary>
        /// Looks up the slot each time from the global CurrentLeveledCardID. It is null when that
        /// card has no slot or the slot is not a BeforeLevelTeamSlot.
        /// </summary>
        public BeforeLevelTeamSlot SelectedSlot { get { return PlayerTeam.GetSlotByCardID(GlobalData.CampaignGlobalData.CurrentLeveledCardID) as BeforeLevelTeamSlot; } }

        public Button SwitchPlayerButton;

        public BrankaUIController LeftBrankaUIController;
        public BrankaUIController RightBrankaUIController;

        public BoostButtonController BoostButton;
        public BoostButtonController SabotageButton;
        public Button VideoSabotageButton;

        [Header("Boosts")]
        public int BoostCap = 5;
        public int SabotageCap = 5;
        /// <summary>
        /// Each boost adds BoostAddition to the player's quality, and each sabotage subtracts
        /// SabotageSubstraction from the opponent's quality, both in RecalcQuality.
        /// </summary>
        public int BoostAddition = 10;
        public int SabotageSubstraction = 10;
        /// <summary>
        /// Boost and sabotage buttons stay hidden until StatsData.MatchesPlayed reaches this value.
        /// </summary>
        public int ShowFromMatch = 11;

        public int BoostBought;
        public int SabotageBought;

        [Header("Quality")]
        public int OpponentTeamQuality;
        public int PlayerTeamQuality;

        [Header("Shields")]
        public int ShieldPlus1At = 20;

        public int BoostBaseCoinPrice = 500;
        public int BoostBaseDiamondPrice = 1;

        /// <summary>
        /// Used twice: as the largest quality lead for which boost or sabotage may still be bought,
        /// and as the clipping argument for the Branka height conversion.
        /// </summary>
        public int QualityClippingLimit = 50;
        /// <summary>
        /// The opponent's quality is capped at the player's team quality plus this value before any
        /// sabotage is applied.
        /// </summary>
        public int Player1MaxDiffereneceLimit = 100;

        public Text PlayerTeamQualityText;
        public Text OppoonentTeamQualityText;
        public GameObject ExplosionParticle;

        [Space(10f)]
        public Vector2 BrankaHeights = new Vector2(1f, 1f);

        /// <summary>
        /// Rolled once in SetupWindow as a random difference plus the player's team quality;
        /// RecalcQuality starts from it on every recalculation.
        /// </summary>
        int _artificialQuality;

        SoccerMatch _campaignMatch;

        bool _videoAdWatched = false;

        int _currentLevel;

        /// <summary>
        /// Holds the SabotageSubstraction value from the first opening, so a video reward that
        /// changes the step does not carry over.
        /// </summary>
        int? _baseSabotageSubstraction;

        #endregion

        #region LifeCycle

        protected internal override void InitializeWindow() {}

        protected internal override void OnWindowOpened() {
            base.OnWindowOpened();

            if (SwitchPlayerButton != null) {
                // The switch button only makes sense with two or more occupied slots to cycle
                // through.
                SwitchPlayerButton.gameObject.SetActive(PlayerTeam.OccupiedSlots.Length > 1);
            }
        }

        protected internal override void PrepareToOpenWindow(object context) {
            Settings = (LeagueLevelSetings) context;

            BoostBought = 0;
            SabotageBought = 0;
            // The null check makes the first opening store the serialized value; later openings
            // only restore it.
            if (_baseSabotageSubstraction == null) {
                _baseSabotageSubstraction = SabotageSubstraction;
            }
            SabotageSubstraction = _baseSabotageSubstraction.Value;
            _videoAdWatched = false;
            _selectedCard = null;

            // Runs last, after all purchase state is reset, because SetupWindow calls
            // RecalcQuality, which reads BoostBought, SabotageBought and SabotageSubstraction.
            SetupWindow();
        }

        void OnEnable() {
            // OnDisable removes each handler added here, so the two lists must be kept in step
            // when a listener is added or removed.
            CardController.SignalOnCardClick.AddListener(OnCardClick);

            if (PlayButton != null) {
                PlayButton.onClick.AddListener(OnPlayClicked);
            }

            if (CloseButton != null) {
                CloseButton.onClick.AddListener(OnCloseClicked);
            }

            if (SwitchPlayerButton != null) {
                SwitchPlayerButton.onClick.AddListener(OnSwitchPlayerClick);
            }

            if (BoostButton != null) {
                BoostButton.OnButtonClickedSignal.AddListener(OnBoostClicked);
            }

            if (SabotageButton != null) {
                SabotageButton.OnButtonClickedSignal.AddListener(OnSabotageClicked);
            }

            VideoSabotageButton.onClick.AddListener(OnVideoClicked);

            AAdsManager.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
        }

        void OnDisable() {
            CardController.SignalOnCardClick.RemoveListener(OnCardClick);

            if (PlayButton != null) {
                PlayButton.onClick.RemoveListener(OnPlayClicked);
            }

            if (CloseButton != null) {
                CloseButton.onClick.RemoveListener(OnCloseClicked);
            }

            if (SwitchPlayerButton != null) {
                SwitchPlayerButton.onClick.RemoveListener(OnSwitchPlayerClick);
            }

            if (BoostButton != null) {
                BoostButton.OnButtonClickedSignal.RemoveListener(OnBoostClicked);
            }

            if (SabotageButton != null) {
                SabotageButton.OnButtonClickedSignal.RemoveListener(OnSabotageClicked);
            }

            VideoSabotageButton.onClick.RemoveListener(OnVideoClicked);

            if (MobileManager.Instance != null) {
                AAdsManager.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
            }
        }

        #endregion

        #region Card and button handling

        CardController _selectedCard;
        CardController _selectedCardForGame;

        /// <summary>
        /// Deselects the previous card only when a different card is clicked, so clicking the same
        /// card twice keeps it selected. Card2Setup is then rebuilt from the global card ID, not
        /// from the clicked card.
        /// </summary>
        void OnCardClick(CardController cardController) {
            if (_selectedCard != null && _selectedCard != cardController) {
                _selectedCard.DeSelectCard();
            }

            PlayerTeam.ShowSecondHintArrow(cardController);
            _selectedCard = cardController;

            UpdatePlayerCardSettings();
        }

        void OnSwitchPlayerClick() {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // Cycles through the occupied slots, starting after the slot of the current leveled
            // card.
            var slot = PlayerTeam.GetNextOccupiedSlotAfter(SelectedSlot);

            // Only one card is marked for the game at a time; the old mark is cleared before the
            // new card is marked.
            if (_selectedCardForGame != null) {
                _selectedCardForGame.DeselectCardForGame();
            }

            slot.AttachedCard.SelectCardForGame();
            _selectedCardForGame = slot.AttachedCard;

            PlayerTeam.RearrangeSlots(slot, true);

            UpdatePlayerCardSettings();
        }

        #endregion

        #region Window setup

        void SetupWindow() {
            // The roll must happen before RecalcQuality, which reads it. The same value also goes
            // to InitializeEnemySlots below.
            _artificialQuality = Settings.OpponentQualityDifference.RandomValue +
                                 PlayerTeam.GetTeamQuality();

            RecalcQuality();
            UpdateQualityDisplay();
            UpdateQualityBtns();

            // Team1 is the opponent's side and Team2 the player's; the same mapping is used for
            // Card1Setup and Card2Setup.
            var def = TeamPresets.GetTeamDefinition(Settings.MatchSetup.Team1);

            OpponentIcon.sprite         = def.TeamSprite;
            OpponentTeamNameText.text = def.NameTerm.GetTranslation();

            def = TeamPresets.GetTeamDefinition(Settings.MatchSetup.Team2);

            PlayerIcon.sprite         = def.TeamSprite;

            PlayerTeamNameText.text = def.NameTerm.GetTranslation();

            var card     = PlayerTeam.GetCardFromTeam(GlobalData.CampaignGlobalData.CurrentLeveledCardID);
            var slot     = SelectedSlot;

            // A missing card leaves the selection fields null; a missing slot is only logged, and
            // no rearrangement happens.
            if (card != null) {
                card.SelectCardForGame();
                _selectedCard        = card;
                _selectedCardForGame = card;

                UpdatePlayerCardSettings();
            }

            if (slot != null) {
                PlayerTeam.RearrangeSlots(slot, false);
            }
            else {
                Debug.LogError("Something is wrong! No selected card in data!");
            }

            // The autofill variant returns four players even for a partly filled team; the first
            // of them becomes the opponent's match card.
            var opponentPlayers = Singleton<LeagueCup>.Instance.GetTeamPlayersWithAutofill(Settings.MatchSetup.Team1);
            OpponentTeam.InitializeEnemySlots(
               CardIDUtils.ToEnum(opponentPlayers.Player1),
               CardIDUtils.ToEnum(opponentPlayers.Player2),
               CardIDUtils.ToEnum(opponentPlayers.Player3),
               CardIDUtils.ToEnum(opponentPlayers.Player4),
                _artificialQuality
            );

            OpponentTeam.SelectEnemyCard(0);

            Settings.Card1Setup.CardID = CardIDUtils.ToEnum(opponentPlayers.Player1);
            // The opponent card always plays at level 1; its strength comes from Quality, which
            // OnPlayClicked sets.
            Settings.Card1Setup.Level = 1;
            Settings.Card1Setup.PlayedPosition = OpponentTeam.GetTeamCardPosition(CardIDUtils.ToEnum(opponentPlayers.Player1));
        }

        void UpdateQualityDisplay() {
            LeftBrankaUIController.HeightRatio = BrankaHeights.x;
            RightBrankaUIController.HeightRatio = BrankaHeights.y;

            // Each side gets the flag when its ratio is not larger than the other's, so equal
            // ratios set the flag on both sides.
            LeftBrankaUIController.SetArrowColor(BrankaHeights.x <= BrankaHeights.y);
            RightBrankaUIController.SetArrowColor(BrankaHeights.y <= BrankaHeights.x);
        }

        // This setup happens on buttons so we don't have to recalc every time
        void RecalcQuality() {
            var opponent = _artificialQuality;
            var player = PlayerTeam.GetTeamQuality();

            // Example: artificial quality 130 and player quality 80 give an opponent of min(130,
            // 180) = 130. With two boosts the player has 100; with one sabotage the opponent has
            // 120.
            OpponentTeamQuality = Mathf.Min(opponent, player + Player1MaxDiffereneceLimit);

            PlayerTeamQuality = player + BoostBought * BoostAddition;
            OpponentTeamQuality -= SabotageBought * SabotageSubstraction;

            // Sabotage never pushes the opponent's quality below zero.
            OpponentTeamQuality = Mathf.Max(OpponentTeamQuality, 0);

            // The additions are measured from the raw values, so the opponent's addition also
            // includes any cut from the difference cap. In the example above they are -10 and +20.
            OpponentTeam.QualityAddition = OpponentTeamQuality - opponent;
            PlayerTeam.QualityAddition = PlayerTeamQuality - player;

            PlayerTeam.UpdateTeamStats();

            BrankaHeights = CardQualityUtils.QualityToBrankaHeights(
                OpponentTeamQuality,
                PlayerTeamQuality,
                QualityClippingLimit
            );
        }

        void UpdateQualityBtns() {
            // Before the threshold all three buttons are hidden and the rest is skipped, so prices
            // are not updated.
            if (GlobalData.StatsData.MatchesPlayed < ShowFromMatch) {
                if (BoostButton != null) {
                    BoostButton.gameObject.SetActive(false);
                }

                if (SabotageButton != null) {
                    SabotageButton.gameObject.SetActive(false);
                }

                if (VideoSabotageButton != null) {
                    VideoSabotageButton.gameObject.SetActive(false);
                }

                return;
            }

            // On an even match count, when a rewarded video is ready, the video sabotage button
            // takes the place of the diamond sabotage button.
            if (GlobalData.StatsData.MatchesPlayed % 2 == 0 && AAdsManager.Instance.IsRewardedVideoReady) {
                SabotageButton.gameObject.SetActive(false);
                VideoSabotageButton.gameObject.SetActive(true);
            }
            else {
                VideoSabotageButton.gameObject.SetActive(false);
                SabotageButton.gameObject.SetActive(true);
            }

            // Boost stays available while the player leads by less than QualityClippingLimit and
            // the cap is not reached. Sabotage also needs the opponent above zero.
            var showBoost = PlayerTeamQuality - OpponentTeamQuality < QualityClippingLimit
                            && BoostBought < BoostCap;

            var showSabotage = OpponentTeamQuality > 0
                                && OpponentTeamQuality - PlayerTeamQuality > -QualityClippingLimit
                                && SabotageBought < SabotageCap;

            if (_videoAdWatched) {
                showSabotage = false;
            }

            BoostButton.gameObject.SetActive(showBoost);

            // Only the sabotage button that is active in the hierarchy gets the new visibility, so
            // the hidden one stays hidden.
            if (SabotageButton.gameObject.activeInHierarchy) {
                SabotageButton.gameObject.SetActive(showSabotage);
            }

            if (VideoSabotageButton.gameObject.activeInHierarchy) {
                VideoSabotageButton.gameObject.SetActive(showSabotage);
            }

            // The price is based on the current count: with BoostBought 2 the next boost costs 3
            // times BoostBaseCoinPrice, which is 1500 with the defaults.
            BoostButton.SetPrice(CurrencyID.Coins, GetCoinPriceForBoost(BoostBought));
            if (SabotageButton.gameObject.activeInHierarchy) {
                SabotageButton.SetPrice(CurrencyID.Diamonds, GetDiamondPriceForBoost(SabotageBought));
            }
        }

        void UpdatePlayerCardSettings() {
            // Always reads the global CurrentLeveledCardID, so it reflects whatever card that ID
            // names when called. The level is left unchanged when no cached data exists.
            Settings.Card2Setup.CardID = GlobalData.CampaignGlobalData.CurrentLeveledCardID;

            Settings.Card2Setup.PlayedPosition =
                PlayerTeam.GetTeamCardPosition(GlobalData.CampaignGlobalData.CurrentLeveledCardID);

            var data = CardData.GetCachedCardData(GlobalData.CampaignGlobalData.CurrentLeveledCardID);

            if (data != null) {
                Settings.Card2Setup.Level = data.Level;
            }
        }

        int GetDiamondPriceForBoost(int level) {
            // Linear pricing: the nth purchase, counting from zero, costs n + 1 times the base, so
            // with the default base of 1 the diamond prices run 1, 2, 3 and so on.
            return (level + 1) * BoostBaseDiamondPrice;
        }

        int GetCoinPriceForBoost(int level) {
            return (level + 1) * BoostBaseCoinPrice;
        }

        #endregion

        #region Window Events

        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null) {
            if (eventID == UpgradeCardController.PropagationEventName && param != null) { // coming from main menu
                // Unboxing requires param to be a boxed CardID; any other type throws
                // InvalidCastException.
                var cardID = (CardID) param;

                if (cardID != CardID.Undefined) {
                    PlayerTeam.UpdateSlot(cardID);
                    PlayerTeam.UpdateTeamStats();

                    // Moves the game selection to the upgraded card and puts its slot first, the
                    // same way OnSwitchPlayerClick does.
                    if (_selectedCardForGame != null) {
                        _selectedCardForGame.DeselectCardForGame();
                    }

                    _selectedCardForGame = PlayerTeam.GetCardFromTeam(cardID);
                    _selectedCardForGame.SelectCardForGame();

                    PlayerTeam.RearrangeSlots(PlayerTeam.GetSlotByCardID(cardID) as BeforeLevelTeamSlot, false);

                    UpdatePlayerCardSettings();

                    // The upgrade can change team quality, so the opponent cap and the player
                    // quality are recalculated.
                    RecalcQuality();
                }
            }
            else if (eventID == SelectPlayerTutorial.SelectPlayerTutID && param != null && (int) param == 1) { // switch player tutorial
                // Tutorial step 1 acts as if the player had pressed the switch button.
                OnSwitchPlayerClick();
            }

            // Set for every event, handled or not, so no event passes beyond this window.
            stopPropagation = true;
        }

        public void OnPlayClicked() {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // Card1Setup is the opponent and gets x; Card2Setup is the player and gets y.
            Settings.Card1Setup.BrankaHeightRatio = BrankaHeights.x;
            Settings.Card2Setup.BrankaHeightRatio = BrankaHeights.y;

            Settings.Card1Setup.Quality = OpponentTeamQuality;
            Settings.Card2Setup.Quality = PlayerTeamQuality;

            // Each side's shields are derived from its own quality and capped by that side's
            // maximum.
            Settings.Card1Setup.ShieldPresetValue = Mathf.Min(CardUpgradeConstants.GetShieldsForDefense(OpponentTeamQuality), CardUpgradeConstants.OpponentMaxShields);
            Settings.Card1Setup.MaxShields = CardUpgradeConstants.OpponentMaxShields;
            Settings.Card2Setup.ShieldPresetValue = Mathf.Min(CardUpgradeConstants.GetShieldsForDefense(PlayerTeamQuality), CardUpgradeConstants.PlayerMaxShields);
            Settings.Card2Setup.MaxShields = CardUpgradeConstants.PlayerMaxShields;

            var kvalita = OpponentTeamQuality - PlayerTeamQuality;
            // Integer division: an opponent lead of 70 with ShieldPlus1At 20 adds 3 shields, still
            // capped at OpponentMaxShields.
            if(kvalita > ShieldPlus1At)
            {
                Settings.Card1Setup.ShieldPresetValue = Mathf.Min(Settings.Card1Setup.ShieldPresetValue + kvalita / ShieldPlus1At, CardUpgradeConstants.OpponentMaxShields);
            }
            CloseWindow(true, () =>
            {

                // The match starts from the callback given to CloseWindow, after Settings is fully
                // filled.
                Singleton<LeagueCup>.Instance.StartMatch(Settings);
            });
        }

        public void OnCloseClicked() {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // When the window was opened from another screen, closing it also returns to the
            // championship screen.
            if (ScreenMgr.CurrentScreenID != ScreenIDs.CHAMPIONSHIP_SCREEN) {
                CloseWindow(null, () => ScreenMgr.ChangeScreen(ScreenIDs.CHAMPIONSHIP_SCREEN));
            }
            else {
                CloseWindow();
            }
        }

        void OnBoostClicked() {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // Only the lead limit is checked here; the cap is enforced by hiding the button.
            if (PlayerTeamQuality - OpponentTeamQuality < QualityClippingLimit) {
                // The price is taken before BoostBought is incremented, so the first boost costs
                // one base price.
                var price = GetCoinPriceForBoost(BoostBought);

                if (Currency.Instance.Coins >= price) {
                    Currency.Instance.Coins -= price;
                    BoostBought++;

                    Singleton<GAWrapper>.Instance.LogBoostClicked(_currentLevel, CurrencyUtils.IDToSaveID(CurrencyID.Coins), price);

                    // The player's side, on the right, blinks green and the opponent's side, on
                    // the left, blinks red.
                    RightBrankaUIController.BlinkGreen();
                    LeftBrankaUIController.BlinkRed();

                    RecalcQuality();
                    UpdateQualityDisplay();
                    UpdateQualityBtns();
                    CreateExplosionParticle(PlayerTeamQualityText);

                    if (BoostBought >= BoostCap) {
                        BoostButton.gameObject.SetActive(false);
                    }
                }
                else {
                    {
                        // If coins are short, nothing is bought; the shop opens on the coins tab
                        // with this window as its origin.
                        Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Coins.ToString(), GetOpenedWindowDetail().WindowId.ToString());
                        WindowExt.ShowShop(GetOpenedWindowDetail(), NewShopWindowController.Tab.Coins);
                    }
                }
            }
        }

        void OnSabotageClicked() {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // Checks the same conditions that UpdateQualityBtns uses to show the button, except
            // the cap, which is handled by hiding the button.
            if (OpponentTeamQuality > 0 && OpponentTeamQuality - PlayerTeamQuality > -QualityClippingLimit) {
                var price = GetDiamondPriceForBoost(SabotageBought);

                if (Currency.Instance.Diamonds >= price) {
                    Currency.Instance.Diamonds -= price;
                    SabotageBought++;

                    Singleton<GAWrapper>.Instance.LogSabotageClicked(_currentLevel, CurrencyUtils.IDToSaveID(CurrencyID.Diamonds), price);

                    RightBrankaUIController.BlinkGreen();
                    LeftBrankaUIController.BlinkRed();

                    RecalcQuality();
                    UpdateQualityDisplay();
                    UpdateQualityBtns();
                    CreateExplosionParticle(OppoonentTeamQualityText);

                    if (SabotageBought >= SabotageCap) {
                        SabotageButton.gameObject.SetActive(false);
                    }
                }
                else {
                    {
                        // If diamonds are short, the shop opens on the diamonds tab instead.
                        Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Diamonds.ToString(), GetOpenedWindowDetail().WindowId.ToString());
                        WindowExt.ShowShop(GetOpenedWindowDetail(), NewShopWindowController.Tab.Diamonds);
                    }
                }
            }
        }

        void CreateExplosionParticle(Text qualityText) {
            if (qualityText == null) { return; }
            // Created at the origin and then moved under the quality text. Because SetParent keeps
            // the world position, the local and anchored positions are reset to place the particle
            // on the text.
            var explosionParticle = Instantiate(ExplosionParticle, Vector3.zero, Quaternion.identity);
            explosionParticle.transform.SetParent(qualityText.transform);
            var particleRT = explosionParticle.GetComponent<RectTransform>();
            particleRT.localPosition = new Vector3(0, 0, 0);
            particleRT.anchoredPosition = new Vector3(0, 0, 0);
            particleRT.localScale = new Vector3(50, 50, 50);
        }

        private const string SabotageVideoID = "sabotage";

        void OnVideoClicked() {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // The click is logged before checking readiness, so it is recorded even when no video
            // is shown.
            Singleton<GAWrapper>.Instance.LogSabotageClicked(_currentLevel, "Video", 1);
            if (AAdsManager.Instance.IsRewardedVideoReady) {
                AAdsManager.Instance.ShowRewardedVideoIfReady(SabotageVideoID);
            }
        }

        void OnVideoCompleted(string locationID, bool completed) {
            // Ignores results for other ad locations and videos that were not finished.
            if (locationID == SabotageVideoID && completed) {
                // This flag hides sabotage in every later UpdateQualityBtns call for this opening.
                _videoAdWatched = true;
                Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.Sabotage, "level" + _currentLevel);
                // The reward replaces any diamond sabotage count with a single step of 25. With
                // the settings shown, opponent 150 becomes 125 instead of 140 after one diamond
                // sabotage. PrepareToOpenWindow restores SabotageSubstraction for the next
                // opening.
                SabotageBought = 1;
                SabotageSubstraction = 25;
                RecalcQuality();
                UpdateQualityDisplay();
                UpdateQualityBtns();
                VideoSabotageButton.gameObject.SetActive(false);
            }
        }

        #endregion

    }
}
