/*
 * Runs one soccer match between a left player, driven by the brain from the level's first card
 * setup, and a right player steered by touch controls or by an autoplay brain. ApplySettings has
 * to run first, because it loads cards, brains, scale, shields, power-ups and timing from a
 * LevelSettings. StartGame or StartTutorial then drives the state machine in ChangeState. In that
 * machine, goal triggers and collision events are subscribed only while play is live, and popups
 * call back into delay coroutines that lead on to Reset, Playing or the after-match window.
 * FixedUpdate runs the match clock: when time runs out it either ends the match by score or starts
 * overtime, where the next goal decides it. Save and hit bonuses for the right player are judged
 * from the ball velocity cached in FixedUpdate.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.Scripts.AI.Soccer;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.Protection;
using Assets.Scripts.Core.Utils;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Objects.PowerUp;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.UI;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.SoccerMatchManager
{
    public class MatchManager : MonoBehaviour
    {
        /// <summary>
        /// Each value selects one branch of ChangeState. Reset passes straight on to Playing, while
        /// the three end states and TutorialWon lead to windows rather than back into play.
        /// </summary>
        public enum MatchState
        {
            FreeMove = 1,
            StartingGame = 2,
            Playing = 3,
            LeftPlayerScored = 4,
            RightPlayerScored = 5,
            Reset = 6,
            LeftPlayerWon = 7,
            RightPlayerWon = 8,
            GameEndedWithDraw = 9,
            StartingTutorial = 10,
            PlayingTutorial = 11,
            TutorialWon = 12,
        }

        /// <summary>
        /// Outcome sent to analytics from the right player's side: a left win is logged as Defeat
        /// and a right win as Victory.
        /// </summary>
        public enum Result
        {
            Victory = 0,
            Draw = 1,
            Defeat = 2,
        }

        #region Unity public fields
        /// <summary>
        /// Goal triggers: PlayerLeftScored credits the left player and PlayerRightScored the right
        /// one. Their OnTriggered events are attached only between EnableSensors and
        /// DisableSensors.
        /// </summary>
        public ScoreTrigger PlayerLeftScored;
        public ScoreTrigger PlayerRightScored;
        /// <summary>
        /// The left controller is the opponent: ApplySettings scales it by OpponentScale and gives
        /// it Card1Setup's brain. The right one runs ManualBrain or AutoPlayBrain, and only its
        /// saves and hits earn bonuses.
        /// </summary>
        public PlayerController PlayerLeftController;
        public PlayerController PlayerRightController;
        public SoccerPlayerInteligence PlayerLeftInteligence;
        public SoccerPlayerInteligence PlayerRightInteligence;
        public Text PlayerLeftNameText;
        public Text PlayerRightNameText;
        /// <summary>
        /// Shown and started on its default timer when a match or tutorial starts.
        /// </summary>
        public SelfDeactivation PlayerArrow;
        public BallController BallController;
        public ScoreDisplay ScoreDisplay;
        public Text TimeDisplay;


        public PowerUpManager PowerUpManager;
        public LevelPopupController LevelPopupController;

        public LevelSettings Settings;
        /// <summary>
        /// Set by ApplySettings only for non-tutorial campaign levels. The StartingGame branch
        /// reads it whenever Settings is a CampaignLevelSettings.
        /// </summary>
        private SoccerMatch _campaignMatch;

        public FireworksInstantiator Fireworks;
        #endregion

        /// <summary>
        /// Upward force given to the ball each time Playing or PlayingTutorial begins.
        /// </summary>
        public float BallUpForce = 300f;
        /// <summary>
        /// Kick-off offset used after a goal. After a left goal it is added as it is; after a right
        /// goal its x is mirrored (see ResetBallPosition).
        /// </summary>
        public Vector2 OnGoalBallOffset = new Vector2();


        public LevelTouchControls TouchControls;
        /// <summary>
        /// Resources path of the prefab that ApplySettings instantiates for the first tutorial. The
        /// prefab must carry a TutorialLevelController.
        /// </summary>
        public string TutorialPrefabLocation;
        public ConfirmationWndSetup TutorialEndConfirmation;
        private TutorialLevelController _tutorialLevelController;

        /// <summary>
        /// When toggled on, the right player switches to AutoPlayBrain and the touch controls are
        /// hidden. Toggled off, ManualBrain and the controls come back.
        /// </summary>
        public ToggleButton AIToggleButton;


        /// <summary>
        /// ApplySettings gives ManualBrain to the right player. OnAIToggled swaps it for
        /// AutoPlayBrain and back, and LogMatchEnd compares the active brain with AutoPlayBrain.
        /// </summary>
        [Header("Player Inteligence")]
        public BaseSoccerBrain ManualBrain;
        public BaseSoccerBrain AutoPlayBrain;

        //![0]=>Match time
        [Header("Match time")]
        public int MatchLength = 60;
        /// <summary>
        /// Seconds of live play. FixedUpdate advances it only while the state is Playing, and it
        /// also serves as the clock for the save-bonus cooldown.
        /// </summary>
        public float CurrentTime;
        /// <summary>
        /// CurrentTime rounded up, so 0.02 s already counts as second 1. The remaining time shown
        /// is MatchLength minus this value.
        /// </summary>
        public int CurrentIntTime;
        [Space(10f)]
        [DisableInInspector]
        public bool PlayingOvertime;

        //![0]=> Match Settings
        [Header("Match Settings")]
        public bool DrawAllowed = true;
        /// <summary>
        /// StartGame allows power-up spawning once GlobalData.StatsData.MatchesPlayed reaches
        /// PowerUpsFromMatch - 1; with the default of 2 that means from MatchesPlayed = 1.
        /// </summary>
        public int PowerUpsFromMatch = 2;

        #region Scene settings
        /// <summary>
        /// Raw scores, read and written through ScoreLeft and ScoreRight, whose setters also
        /// refresh the score text.
        /// </summary>
        private SInt _score1 = 0;
        private SInt _score2 = 0;

        private float _floorY;
        /// <summary>
        /// A (0, floor height) vector used as the base reset position for the ball and both
        /// players; only its y is ever set here.
        /// </summary>
        private Vector2 _floorYOffset;
        /// <summary>
        /// Used with SaveZoneWidth to place the save-bonus rectangle so that it ends at x =
        /// FieldWidth / 2.
        /// </summary>
        public float FieldWidth;
        private float _brankaHeight;
        #endregion

        #region Match settigs bonus

        //![0] => Bonus Settings
        [Header("Bonus Settings")]
        public float MinVelocityForSaveBonus = 1f;
        /// <summary>
        /// Compared with the squared speed of the ball, so 0.6 means a speed above about 0.775.
        /// </summary>
        public float MinVelocityForBrvnoBonus = .6f;
        /// <summary>
        /// Width of the save-bonus rectangle and its lift above the floor; see
        /// RecalculateBonusRect.
        /// </summary>
        public float SaveZoneWidth = 2f;
        public float SaveZoneFloorOffset = .75f;
        /// <summary>
        /// Minimum gap in CurrentTime between two save bonuses.
        /// </summary>
        public float BonusDelayTime = 1f;
        /// <summary>
        /// Starts at float.MinValue so the cooldown never holds back the first save bonus; adding
        /// BonusDelayTime to it still rounds to float.MinValue.
        /// </summary>
        private float _lastBonusTime = float.MinValue;
        public MatchBonusLocalization BonusLocalization;

        /// <summary>
        /// Rebuilt by RecalculateBonusRect and shown read-only in the Inspector.
        /// </summary>
        [SerializeField]
        [DisableInInspector]
        private Rect _bonusRect;
        #endregion 

        /// <summary>
        /// The setter writes Score1Field at once, so ScoreDisplay must be assigned. The increments
        /// in the goal handlers check ScoreDisplay before touching it.
        /// </summary>
        public int ScoreLeft
        {
            get
            {
                return _score1.Value;
            }
            set
            {
                _score1 = value;
                ScoreDisplay.Score1Field.text = _score1.ToString();
            }
        }

        /// <summary>
        /// Mirrors ScoreLeft for the right player's score and Score2Field.
        /// </summary>
        public int ScoreRight
        {
            get
            {
                return _score2.Value;
            }
            set
            {
                _score2 = value;
                ScoreDisplay.Score2Field.text = _score2.ToString();
            }
        }

        /// <summary>
        /// Set to true only when Surrender ends a normal match; StartTutorial clears it.
        /// </summary>
        public bool Surrended { get; private set; }

        public MatchState CurrentState
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// Setting it moves the ball and both players onto the new floor at once, so all three
        /// controllers must already be assigned. The save-bonus rectangle also uses the floor
        /// height, but only BrankaHeight's setter and ApplySettings rebuild it.
        /// </summary>
        public float FloorY
        {
            get { return _floorY; }
            set
            {
                _floorY = value;
                _floorYOffset.y = _floorY;
                ResetBallPosition();
                PlayerLeftController.ResetObject(_floorYOffset);
                PlayerRightController.ResetObject(_floorYOffset);
            }
        }

        /// <summary>
        /// Setting it rebuilds the save-bonus rectangle. That rectangle's height runs from
        /// SaveZoneFloorOffset above the floor up to floor + BrankaHeight.
        /// </summary>
        public float BrankaHeight
        {
            get { return _brankaHeight; }
            set
            {
                _brankaHeight = value;
                RecalculateBonusRect();
            }
        }
        /// <summary>
        /// Bonus counters for the right player; this code only ever increases them.
        /// </summary>
        public int SaveBonusReceived;
        public int HitBonusReceived;
        /// <summary>
        /// Last number written to TimeDisplay. It starts at -1 so that the first computed value is
        /// always written.
        /// </summary>
        private int _lastTimeValue = -1;

        /// <summary>
        /// The pending delay coroutine. It is stopped before a new get-ready or goal popup, so an
        /// older delay cannot fire Reset in the middle of the new sequence.
        /// </summary>
        private Coroutine _restartCoroutine;

        /// <summary>
        /// Which side scored last, used by ResetBallPosition to choose the kick-off spot. Left is
        /// the enum's zero value, so the field holds Left until StartingGame sets None;
        /// ResetBallPosition sets it back to None after each use.
        /// </summary>
        private LastPlayerScored _lastPlayerScored;

        private MatchState _state = MatchState.FreeMove;

        #region Post campaign objects
        /// <summary>
        /// Number of save-goal offers opened in this match, passed to the offer window. The flag
        /// below blocks a second offer while one is open.
        /// </summary>
        private int _goalSavesOffersShown;
        private bool _goalSavesOfferShowing;
        #endregion

        /// <summary>
        /// Must run before StartGame or StartTutorial, because it fills the state those flows read:
        /// _campaignMatch, the brains and the shield providers. Tutorial levels skip the campaign
        /// and league lookups, so both local settings stay null and neither opponent scaling nor a
        /// level number is applied.
        /// </summary>
        public void ApplySettings(LevelSettings settings)
        {
            Settings = settings;
            PowerUpManager.PowerUpPreset = settings.PowerUpPreset;

            CampaignLevelSettings campaignLevelSettings = null;
            LeagueLevelSetings leagueLevelSettings = null;

            if (!settings.IsTutorial && !settings.IsTutorial2)
            {
                if (Settings is CampaignLevelSettings)
                {
                    campaignLevelSettings = (CampaignLevelSettings)Settings;
                    _campaignMatch = SoccerCampaignsManager.Instance.GetSoccerSeasonMatch(campaignLevelSettings.SeasonID, campaignLevelSettings.MatchID);
                }

                if (Settings is LeagueLevelSetings)
                {
                    leagueLevelSettings = (LeagueLevelSetings)Settings;
                }
            }

            // The first tutorial loads its prefab from Resources, instantiates it and hands it the
            // touch controls. It hides the right player's ability button and the AI toggle; the
            // second tutorial hides only the ability button.
            if (settings.IsTutorial)
            {
                _tutorialLevelController = ((GameObject)Instantiate(Resources.Load(TutorialPrefabLocation))).GetComponent<TutorialLevelController>();
                _tutorialLevelController.InitializeTutorial(TouchControls);

                PlayerRightController.AbilityButton.gameObject.SetActive(false);
                AIToggleButton.gameObject.SetActive(false);
            }
            else if (settings.IsTutorial2)
            {
                PlayerRightController.AbilityButton.gameObject.SetActive(false);

            }



            // Scores and the save-offer counters start from zero for each applied level.
            ScoreLeft = 0;
            ScoreRight = 0;
            _goalSavesOffersShown = 0;
            _goalSavesOfferShowing = false;

            // Match length and the draw rule come from the level and replace the Inspector values.
            MatchLength = Settings.MatchTime;
            DrawAllowed = Settings.DrawAllowed;
            if (TimeDisplay != null)
            {
                TimeDisplay.text = MatchLength.ToString();
            }

            CardID leftCardID = settings.Card1Setup.CardID;
            CardID rightCardID = settings.Card2Setup.CardID;

            CardDefinition leftCardDefinition = Singleton<LeveledCardPresets>.Instance.GetCardDefinition(leftCardID);
            CardDefinition rightCardDefinition = Singleton<LeveledCardPresets>.Instance.GetCardDefinition(rightCardID);

            // OpponentScale multiplies the left player's current x and y scale and sets z to 1. A
            // scale of 1.2 on a player at scale 1 gives 1.2; applying it again to the same object
            // would give 1.44.
            if (campaignLevelSettings != null && campaignLevelSettings.OpponentScale != 1 )
            {
                PlayerLeftController.transform.localScale = new Vector3(campaignLevelSettings.OpponentScale * PlayerLeftController.transform.localScale.x, campaignLevelSettings.OpponentScale * PlayerLeftController.transform.localScale.y, 1);  
            }
            if (leagueLevelSettings != null && leagueLevelSettings.OpponentScale != 1)
            {
                PlayerLeftController.transform.localScale = new Vector3(leagueLevelSettings.OpponentScale * PlayerLeftController.transform.localScale.x, leagueLevelSettings.OpponentScale * PlayerLeftController.transform.localScale.y, 1);
            }

            PlayerLeftController.CardID = leftCardID;
            PlayerRightController.CardID = rightCardID;

            PlayerLeftController.AvatarController.SetPlayer(leftCardDefinition.AvatarDefinition);
            PlayerRightController.AvatarController.SetPlayer(rightCardDefinition.AvatarDefinition);

            // The left player gets its own instantiated copy of the level's brain together with
            // its AI preset; without a MainBrain it keeps whatever brain it had. The right player
            // always starts on ManualBrain.
            if (settings.Card1Setup.MainBrain != null)
            {
                PlayerLeftInteligence.Initialize(leftCardID, Instantiate(settings.Card1Setup.MainBrain), settings.Card1Setup.AIPreset);
            }
            PlayerRightInteligence.Initialize(rightCardID, ManualBrain);
            PlayerLeftInteligence.enabled = true;
            PlayerRightInteligence.enabled = true;

            // In the first tutorial the opponent's intelligence is switched off.
            if (settings.IsTutorial)
            {
                PlayerLeftInteligence.enabled = false;
            }

            if (AIToggleButton != null)
            {
                AIToggleButton.OnToggleChangedSignal.AddListener(OnAIToggled);
            }

            // Each controller reads its stats from its own intelligence component.
            PlayerLeftController.PlayerStatsHolder = PlayerLeftInteligence;
            PlayerRightController.PlayerStatsHolder = PlayerRightInteligence;

            if (PlayerLeftNameText != null)
            {
                PlayerLeftNameText.text = leftCardDefinition.GetLocalizedName();
            }

            if (PlayerRightNameText != null)
            {
                PlayerRightNameText.text = rightCardDefinition.GetLocalizedName();
            }
            // Shield data, the power-up limit and the floor height reach PowerUpManager before its
            // abilities are created. InstantiateAbilities takes the right card's setup first and
            // the left card's second.
            ResetShieldData();
            PowerUpManager.MaxActivePowerUps = Settings.MaxActivePowerUps;
            PowerUpManager.FloorY = _floorY;

            if (campaignLevelSettings != null && !settings.IsTutorial && !settings.IsTutorial2)
            {
                PowerUpManager.CurrentLevel = campaignLevelSettings.LevelNumber;
            }

            PowerUpManager.InstantiateAbilities(Settings.Card2Setup, Settings.Card1Setup);

            ResetBallPosition();

            if (leftCardDefinition != null && ScoreDisplay.Player1HeadImage != null)
            {
                ScoreDisplay.Player1HeadImage.sprite = leftCardDefinition.AvatarDefinition.HeadSprite;
            }

            if (rightCardDefinition != null && ScoreDisplay.Player2HeadImage != null)
            {
                ScoreDisplay.Player2HeadImage.sprite = rightCardDefinition.AvatarDefinition.HeadSprite;
            }

            // Called last so the save rectangle uses the current FieldWidth, floor and
            // BrankaHeight.
            RecalculateBonusRect();
        }
        /// <summary>
        /// Swaps only the right player's brain. LogMatchEnd reports Autoplay if AutoPlayBrain is
        /// still active when the match ends.
        /// </summary>
        private void OnAIToggled(ToggleButton button)
        {
            if (button.Toggled)
            {
                PlayerRightController.SoccerPlayerInteligence.SetBrain(AutoPlayBrain);
                TouchControls.gameObject.SetActive(false);
            }
            else
            {
                PlayerRightController.SoccerPlayerInteligence.SetBrain(ManualBrain);
                TouchControls.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Worked example: FieldWidth 20, SaveZoneWidth 2, floor at -3, SaveZoneFloorOffset 0.75
        /// and BrankaHeight 4 give x from 8 to 10 and y from -2.25 to 1.
        /// </summary>
        private void RecalculateBonusRect()
        {
            _bonusRect = new Rect(FieldWidth / 2 - SaveZoneWidth, _floorY + SaveZoneFloorOffset, SaveZoneWidth, BrankaHeight - SaveZoneFloorOffset);
        }
        /// <summary>
        /// Copies each card's shield type, preset value and maximum into the matching provider:
        /// Card1 to provider 1 and Card2 to provider 2. It does nothing without a PowerUpManager
        /// but needs Settings to be set.
        /// </summary>
        public void ResetShieldData()
        {
            if (PowerUpManager != null)
            {
                PowerUpManager.PlayerShieldDataProvider1.Type = Settings.Card1Setup.ShieldProviderType;
                PowerUpManager.PlayerShieldDataProvider1.PresetValue = Settings.Card1Setup.ShieldPresetValue;
                PowerUpManager.PlayerShieldDataProvider1.MaxShields = Settings.Card1Setup.MaxShields;

                PowerUpManager.PlayerShieldDataProvider2.Type = Settings.Card2Setup.ShieldProviderType;
                PowerUpManager.PlayerShieldDataProvider2.PresetValue = Settings.Card2Setup.ShieldPresetValue;
                PowerUpManager.PlayerShieldDataProvider2.MaxShields = Settings.Card2Setup.MaxShields;
            }
        }
        /// <summary>
        /// Asks only the left intelligence to refresh its state.
        /// </summary>
        public void ResetAIData()
        {
            PlayerLeftInteligence.UpdateState();
        }

        /// <summary>
        /// Ball velocity recorded at each physics step. The bonus handlers test this cached value
        /// instead of whatever velocity the ball has when their event arrives.
        /// </summary>
        private Vector2 _ballCachedVelocity ;
        /// <summary>
        /// Worked example with MatchLength 60: once CurrentTime passes 59, CeilToInt gives 60,
        /// TimeDisplay shows 0 and the end check runs. That check runs at most once:
        /// PlayingOvertime stops the block from running again, and the other branch leaves the
        /// Playing state.
        /// </summary>
        private void FixedUpdate()
        {
            _ballCachedVelocity = BallController.Velocity;
            if (_state == MatchState.Playing)
            {
                CurrentTime += Time.fixedDeltaTime;
                var cuttedSeconds = Mathf.CeilToInt(CurrentTime);
                if (!PlayingOvertime && cuttedSeconds != CurrentIntTime)
                {
                    CurrentIntTime = cuttedSeconds;
                    if (TimeDisplay != null)
                    {
                        var timeValue = MatchLength - CurrentIntTime;
                        // The timeValue >= 0 test keeps the display from going negative, and the
                        // comparison skips rewriting the same text.
                        if (timeValue >= 0 && timeValue != _lastTimeValue)
                        {
                            _lastTimeValue = timeValue;
                            TimeDisplay.text = timeValue.ToString();
                        }
                    }
                    if (CurrentIntTime >= MatchLength)
                    {
                        // CheckWinCondition is false only for a tie when draws are not allowed.
                        // Overtime then starts with the clock display frozen, and ChangeState lets
                        // the next goal decide the match.
                        if (!CheckWinCondition())
                        {
                            PlayingOvertime = true;
                            SoundManager.PlaySFX(SoundModel.Instance.Referee, false, 0f);
                            DisplayPopUpOvertime();
                        }
                        else
                        {
                            OnGameEnded();
                        }
                    }
                }
            }
        }

        #region Unity
        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Left goal. In the first tutorial it restarts the tutorial round; in the second it only
        /// returns the ball to its spot. In overtime the goal is not counted yet: a save-goal offer
        /// window opens instead and OnSaveGoalOfferWindowClose decides.
        /// </summary>
        private void OnPlayerLeftScored()
        {
            if (Settings.IsTutorial)
            {
                ChangeState(MatchState.PlayingTutorial);
                return;
            }
            else if (Settings.IsTutorial2)
            {
                ResetBallPosition();
                return;
            }

            if (PlayingOvertime)
            {
                if (_goalSavesOfferShowing)
                    return;

                _goalSavesOffersShown++;
                _goalSavesOfferShowing = true;
                WindowMgr.OpenWindow(WindowID.SaveGoalOfferWindow, WindowManager.GetParentWindowDetail(gameObject), _goalSavesOffersShown, OnSaveGoalOfferWindowClose);
            }
            else
            {
                if (ScoreDisplay)
                    ScoreLeft++;
                ChangeState(MatchState.LeftPlayerScored);
            }
        }

        /// <summary>
        /// Right goal. In the first tutorial, or in the second once isTutorialOver is set, it wins
        /// the tutorial; otherwise the second tutorial ignores it. In a normal match it shows the
        /// Goal bonus popup at the ball and moves to RightPlayerScored, which ends the match when
        /// in overtime.
        /// </summary>
        private void OnPlayerRightScored()
        {
            if (Settings.IsTutorial || (Settings.IsTutorial2 && this.isTutorialOver))
            {
                ChangeState(MatchState.TutorialWon);
                return;
            }
            else if (Settings.IsTutorial2)
            {
                return;
            }

            if (ScoreDisplay != null)
            {
                ScoreRight++;
            }

            ShowBonusPopup(MatchBonusLocalization.BonusTerm.Goal, BallController.LocalPosition);
            ChangeState(MatchState.RightPlayerScored);
        } 

        /// <summary>
        /// Set from outside; only OnPlayerRightScored reads it.
        /// </summary>
        public bool isTutorialOver { private get; set; }
        /// <summary>
        /// Context is the offer window's bool result. True undoes the goal through Reset, which
        /// returns ball and players to their spots and resumes play with the score unchanged. False
        /// counts the goal, and since this only happens in overtime, LeftPlayerScored ends the
        /// match as a left win.
        /// </summary>
        private void OnSaveGoalOfferWindowClose(WindowDetail wd, object context)
        {
            _goalSavesOfferShowing = false;

            bool result = (bool)context;
            if (result)
            {
                // Reset
                ChangeState(MatchState.Reset);
            }
            else
            {
                if (ScoreDisplay)
                    ScoreLeft++;
                ChangeState(MatchState.LeftPlayerScored);
            }
        }
        #endregion

        #region State
        /// <summary>
        /// Stores the state before switching, and some branches call ChangeState again (Reset goes
        /// on to Playing), so CurrentState is the latest state once this returns. Sensors are the
        /// goal and collision subscriptions; each branch that stops play removes them, so no goal
        /// or bonus is registered while popups run.
        /// </summary>
        private void ChangeState(MatchState newState)
        {
            _state = newState;
            switch (CurrentState)
            {
                case MatchState.FreeMove:
                    DisableSensors();
                    EnableControls();
                    break;
                case MatchState.StartingGame:
                    // Campaign analytics: every match start is logged. The first start of a match
                    // also logs a unique start, marks the match as played and saves its season.
                    Singleton<GAWrapper>.Instance.LogScreen(ScreenIDs.LEVEL_SCREEN);
                    if (Settings is CampaignLevelSettings)
                    {
                        Singleton<GAWrapper>.Instance.LogMatchStart(_campaignMatch.LevelNumber, PlayerRightController.CardID.ToString(), ((CampaignLevelSettings)Settings).UnlockedStars);

                        if (!_campaignMatch.AlreadyPlayed)
                        {
                            Singleton<GAWrapper>.Instance.LogMatchUnique(_campaignMatch.LevelNumber, PlayerRightController.CardID.ToString());

                            _campaignMatch.AlreadyPlayed = true;
                            SoccerCampaignsManager.Instance.GetSeason(((CampaignLevelSettings)Settings).SeasonID).Save();
                        }
                    }

                    _lastPlayerScored = LastPlayerScored.None;

                    DisableSensors();
                    DisableControls();

                    AnimateWave(PlayerLeftController);
                    AnimateWave(PlayerRightController);
                    if (_restartCoroutine != null)
                        StopCoroutine(_restartCoroutine);

                    // After the get-ready popup, or at once when there is no popup controller, a
                    // 0.5 s delay moves to Reset, which clears the field and enters Playing.
                    DisplayPopUpGetReady(() =>
                    {
                        _restartCoroutine = StartCoroutine(RestartDelay(0.5f));
                    });
                    break;
                case MatchState.StartingTutorial:
                    _lastPlayerScored = LastPlayerScored.None;

                    DisableSensors();
                    DisableControls();

                    AnimateWave(PlayerLeftController);
                    AnimateWave(PlayerRightController);
                    if (_restartCoroutine != null)
                        StopCoroutine(_restartCoroutine);

                    DisplayPopUpGetReady(() =>
                    {
                        _restartCoroutine = StartCoroutine(RestartDelayTutorial(0.5f));
                    });
                    break;
                // Full field reset for a tutorial round. DisableSensors runs before EnableSensors
                // because this state is also entered with handlers still attached, for example
                // after a left goal in the first tutorial. Adding them again without removing them
                // would call each handler twice.
                case MatchState.PlayingTutorial:
                    ResetAnimations();
                    PlayerLeftController.ResetObject(_floorYOffset);
                    PlayerRightController.ResetObject(_floorYOffset);
                    PlayerLeftController.RemoveCurrentEffect(EffectType.None);
                    PlayerRightController.RemoveCurrentEffect(EffectType.None);
                    PlayerLeftController.RemoveCurrentAbility();
                    PlayerRightController.RemoveCurrentAbility();

                    ResetBallPosition();
                    DisableSensors();
                    EnableSensors();
                    EnableControls();
                    BallController.ApplyUpForce(BallUpForce);
                    break;
                // Playing is reached only from Reset, which has already removed the handlers, so
                // adding them here leaves a single subscription.
                case MatchState.Playing:
                    SoundManager.PlaySFX(SoundModel.Instance.Referee, false, 0f);
                    PowerUpManager.TurnOffAbility();
                    EnableSensors();
                    EnableControls();
                    BallController.ApplyUpForce(BallUpForce);
                    break;
                // Goal celebration. In overtime this goal ends the match at once. Otherwise the
                // goal popup shows both scores and a 0.5 s delay leads to Reset, where
                // _lastPlayerScored places the ball.
                case MatchState.LeftPlayerScored:
                    SoundManager.PlaySFX(SoundModel.Instance.Goal, false, 0f);
                    _lastPlayerScored = LastPlayerScored.Left;
                    Fireworks.CreateFireworks(false);
                    BallController.HalveVelocity();
                    BallController.GoalExplosion();

                    DisableSensors();
                    DisableControls();

                    AnimateWaveHappy(PlayerLeftController);
                    AnimateSad(PlayerRightController);

                    if (PlayingOvertime)
                    {
                        OnGameEnded();
                    }
                    else
                    {
                        if (_restartCoroutine != null)
                            StopCoroutine(_restartCoroutine);

                        DisplayPopUpGoal(ScoreLeft, ScoreRight, () =>
                        {
                            _restartCoroutine = StartCoroutine(RestartDelay(0.5f));
                        });
                    }
                    break;
                case MatchState.RightPlayerScored:
                    SoundManager.PlaySFX(SoundModel.Instance.Goal, false, 0f);
                    _lastPlayerScored = LastPlayerScored.Right;
                    Fireworks.CreateFireworks(false);
                    BallController.HalveVelocity();
                    BallController.GoalExplosion();

                    DisableSensors();
                    DisableControls();

                    AnimateSad(PlayerLeftController);
                    AnimateWaveHappy(PlayerRightController);

                    if (PlayingOvertime)
                    {
                        OnGameEnded();
                    }
                    else
                    {
                        if (_restartCoroutine != null)
                            StopCoroutine(_restartCoroutine);

                        DisplayPopUpGoal(ScoreLeft, ScoreRight, () =>
                        {
                            _restartCoroutine = StartCoroutine(RestartDelay(0.5f));
                        });
                    }
                    break;
                // Clears animations, effects and abilities, puts the players and ball back, and
                // forgets the last touching player before play resumes.
                case MatchState.Reset:
                    DisableSensors();
                    DisableControls();
                    ResetAnimations();
                    PlayerLeftController.ResetObject(_floorYOffset);
                    PlayerRightController.ResetObject(_floorYOffset);
                    PlayerLeftController.RemoveCurrentEffect(EffectType.None);
                    PlayerRightController.RemoveCurrentEffect(EffectType.None);
                    PlayerLeftController.RemoveCurrentAbility();
                    PlayerRightController.RemoveCurrentAbility();
                    ResetBallPosition();
                    PowerUpManager.ResetLastTouchPlayerState();
                    ChangeState(MatchState.Playing);
                    break;
                // A left win is logged as a Defeat for the right player; after the popup, a 0.5 s
                // delay opens the after-level window.
                case MatchState.LeftPlayerWon:
                    SoundManager.PlaySFX(SoundModel.Instance.MatchLost, false, 0f);
                    LogMatchEnd(Result.Defeat);
                    DisableSensors();
                    DisableControls();

                    AnimateWaveHappy(PlayerLeftController);
                    AnimateSad(PlayerRightController);

                    DisplayPopUpDefeat(() =>
                    {
                        _restartCoroutine = StartCoroutine(ShowWindowDelay(0.5f));
                    });
                    break;
                case MatchState.RightPlayerWon:
                    SoundManager.PlaySFX(SoundModel.Instance.MatchWon, false, 0f);
                    LogMatchEnd(Result.Victory);
                    Fireworks.CreateFireworks(true);
                    DisableSensors();
                    DisableControls();

                    AnimateSad(PlayerLeftController);
                    AnimateWaveHappy(PlayerRightController);

                    DisplayPopUpVictory(() =>
                    {
                        _restartCoroutine = StartCoroutine(ShowWindowDelay(0.5f));
                    });
                    break;
                case MatchState.GameEndedWithDraw:
                    SoundManager.PlaySFX(SoundModel.Instance.MatchLost, false, 0f);
                    LogMatchEnd(Result.Draw);

                    DisableSensors();
                    DisableControls();

                    AnimateWave(PlayerLeftController);
                    AnimateWave(PlayerRightController);

                    DisplayPopUpDraw(() =>
                    {
                        _restartCoroutine = StartCoroutine(ShowWindowDelay(0.5f));
                    });
                    break;
                // Tells the tutorial controller about the goal. After the victory popup and a 0.5
                // s delay, it opens the TutorialEndConfirmation window.
                case MatchState.TutorialWon:
                    SoundManager.PlaySFX(SoundModel.Instance.MatchWon, false, 0f);
                    if (_tutorialLevelController != null)
                        _tutorialLevelController.OnGoal();
                    Fireworks.CreateFireworks(true);
                    DisableSensors();
                    DisableControls();

                    AnimateSad(PlayerLeftController);
                    AnimateWaveHappy(PlayerRightController);

                    DisplayPopUpVictory(() =>
                    {
                        _restartCoroutine = StartCoroutine(ShowTutorialEndWindowDelay(0.5f));
                    });
                    break;
            }
        }

        /// <summary>
        /// Only campaign levels are logged. The control type is Autoplay when the right player's
        /// active brain is AutoPlayBrain at the end, and Controls otherwise.
        /// </summary>
        private void LogMatchEnd(Result matchResult)
        {
            if (Settings is CampaignLevelSettings)
            {
                Singleton<GAWrapper>.Instance.LogMatchEnd(((CampaignLevelSettings)Settings).LevelNumber, ((CampaignLevelSettings)Settings).UnlockedStars, matchResult);
                Singleton<GAWrapper>.Instance.LogMatchEndControls(((CampaignLevelSettings)Settings).LevelNumber, (PlayerRightController.SoccerPlayerInteligence.ActiveBrain == AutoPlayBrain) ? ControlType.Autoplay.ToString() : ControlType.Controls.ToString());
            }
        }
        #endregion

        #region Showing wnd
        /// <summary>
        /// The confirmation window's answer arrives in OnContinueTutorialResult.
        /// </summary>
        private IEnumerator ShowTutorialEndWindowDelay(float time)
        {
            yield return new WaitForSeconds(time);
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.ConfirmationWindow, null, TutorialEndConfirmation, OnContinueTutorialResult);
        }

        /// <summary>
        /// True starts the current campaign match through SoccerCampaignsManager; false replays the
        /// tutorial round.
        /// </summary>
        private void OnContinueTutorialResult(WindowDetail windowDetail, object result)
        {
            var continueTutorial = (bool)result;

            if (continueTutorial)
            {
                SoccerCampaignsManager.Instance.StartCurrentMatch();
            }
            else
            {
                ChangeState(MatchState.PlayingTutorial);
            }
        }

        /// <summary>
        /// Each delay coroutine waits the given seconds and then moves the flow on. ChangeState
        /// stores the restart ones in _restartCoroutine so they can be stopped.
        /// </summary>
        private IEnumerator RestartDelay(float time)
        {
            yield return new WaitForSeconds(time);
            ChangeState(MatchState.Reset);
        }

        private IEnumerator RestartDelayTutorial(float time)
        {
            yield return new WaitForSeconds(time);
            ChangeState(MatchState.PlayingTutorial);
        }

        private IEnumerator ShowWindowDelay(float time)
        {
            yield return new WaitForSeconds(time);
            ShowAfterlevelWindow();
        }
        #endregion

        #region Match logic
        private void StartRound()
        {
            ChangeState(MatchState.StartingGame);
        }

        /// <summary>
        /// Entry point for a normal match once ApplySettings has run. Power-up spawning is only
        /// ever switched on here, never off, and the scores are zeroed again before StartingGame.
        /// </summary>
        public void StartGame()
        {
            if (PlayerArrow != null)
            {
                PlayerArrow.gameObject.SetActive(true);
                PlayerArrow.StartDefaultTimer();
            }
            if (Data.GlobalData.StatsData.MatchesPlayed >= PowerUpsFromMatch-1 && PowerUpManager != null)
            {
                PowerUpManager.SpawningAllowed = true;
            }

            SoundManager.PlaySFX(SoundModel.Instance.MatchStart, false, 0f);
            ScoreLeft = 0;
            ScoreRight = 0;

            StartRound();
        }

        /// <summary>
        /// Entry point for tutorials. Spawning is turned off, the scores are zeroed, and the
        /// get-ready flow leads to PlayingTutorial instead of Reset.
        /// </summary>
        public void StartTutorial()
        {
            if (PlayerArrow != null)
            {
                PlayerArrow.gameObject.SetActive(true);
                PlayerArrow.StartDefaultTimer();
            }

            PowerUpManager.SpawningAllowed = false;
            ScoreLeft = 0;
            ScoreRight = 0;
            Surrended = false;

            ChangeState(MatchState.StartingTutorial);
        }

        /// <summary>
        /// Tutorials go straight back to the campaign screen, and the second tutorial is marked as
        /// played and saved first. In a match the score is forced to 3-0 for the left player, so
        /// OnGameEnded picks LeftPlayerWon and the loss is logged as a Defeat.
        /// </summary>
        public void Surrender()
        {
            if (Settings.IsTutorial || Settings.IsTutorial2)
            {
                if (Settings.IsTutorial2)
                {
                    GlobalData.CampaignGlobalData.Tutorial2Played = true;
                    GlobalData.CampaignGlobalDS.Save();
                }

                ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN);
                return;
            }

            ScoreLeft = 3;
            ScoreRight = 0;
            Surrended = true;
            OnGameEnded();
        }
        #endregion

        #region Game ball operations
        /// <summary>
        /// Worked example with the floor at -3 and OnGoalBallOffset (2, 1): the ball goes to (0,
        /// -3) with no scorer, to (2, -2) after a left goal and to (-2, -2) after a right goal. The
        /// scorer is then cleared, so the next reset uses the base spot.
        /// </summary>
        public void ResetBallPosition()
        {
            if (_lastPlayerScored == LastPlayerScored.None)
            {
                BallController.ResetObject(_floorYOffset);
            }
            else if (_lastPlayerScored == LastPlayerScored.Left)
            {
                BallController.ResetObject(_floorYOffset + OnGoalBallOffset);
            }
            else
            {
                BallController.ResetObject(_floorYOffset + new Vector2(-OnGoalBallOffset.x, OnGoalBallOffset.y));
            }
            _lastPlayerScored = LastPlayerScored.None;
        }
        #endregion

        #region Game Device operations
        /// <summary>
        /// Removing a handler that is not attached does nothing for C# events, so this can run in
        /// any state.
        /// </summary>
        private void DisableSensors()
        {
            PlayerLeftScored.OnTriggered -= OnPlayerLeftScored;
            PlayerRightScored.OnTriggered -= OnPlayerRightScored;
            PlayerRightController.OnBallCollision -= OnBallCollision;
            BallController.OnBrvnoCollision -= OnBrvnoCollision;
        }

        /// <summary>
        /// Each call adds one more subscription per event, so callers either run DisableSensors
        /// first or know the handlers are already detached.
        /// </summary>
        private void EnableSensors()
        {
            PlayerLeftScored.OnTriggered += OnPlayerLeftScored;
            PlayerRightScored.OnTriggered += OnPlayerRightScored;
            PlayerRightController.OnBallCollision += OnBallCollision;
            BallController.OnBrvnoCollision += OnBrvnoCollision;
        }
        #endregion

        #region Player controller operations
        /// <summary>
        /// Sets ControlsEnabled on both players together.
        /// </summary>
        private void DisableControls()
        {
            PlayerLeftController.ControlsEnabled = false;
            PlayerRightController.ControlsEnabled = false;
        }

        private void EnableControls()
        {
            PlayerLeftController.ControlsEnabled = true;
            PlayerRightController.ControlsEnabled = true;
        }
        #endregion

        #region Bonus Methods
        /// <summary>
        /// Save bonus for the right player. The contact must lie in _bonusRect, the cached velocity
        /// must move toward +x faster than MinVelocityForSaveBonus, and the reflect normal must
        /// point toward -x. With the last bonus at CurrentTime 10 and BonusDelayTime 1, the next
        /// one comes only after 11.
        /// </summary>
        private void OnBallCollision(Vector2 reflectNormal, Vector2 ballVelocity, Vector2 contactPoint)
        {
            if (CurrentTime > BonusDelayTime + _lastBonusTime)
            {
                if (_bonusRect.Contains(contactPoint) && _ballCachedVelocity.x > MinVelocityForSaveBonus && reflectNormal.x < 0)
                {
                    SaveBonusReceived++;
                    if (BonusLocalization != null)
                    {
                        ShowBonusPopup(MatchBonusLocalization.BonusTerm.Save, contactPoint);
                    }
                    _lastBonusTime = CurrentTime;
                }
            }
        }

        /// <summary>
        /// Hit bonus: the right player must have touched the ball last, and the ball must be moving
        /// toward -x with squared speed above MinVelocityForBrvnoBonus. Unlike the save bonus, it
        /// has no cooldown.
        /// </summary>
        private void OnBrvnoCollision(Vector2 reflectNormal, Vector2 contactPoint)
        {
            if (_ballCachedVelocity.sqrMagnitude > MinVelocityForBrvnoBonus && PowerUpManager.LastTouchPlayer == PlayerRightController && _ballCachedVelocity.x < 0)
            {
                HitBonusReceived++;
                ShowBonusPopup(MatchBonusLocalization.BonusTerm.Hit, BallController.LocalPosition);
            }
        }

        /// <summary>
        /// Turning the popup object off before turning it on makes Unity run OnEnable on its
        /// components again, even when it is already visible. The popup is then localized to the
        /// term and placed at the given position with z 0.
        /// </summary>
        public void ShowBonusPopup(MatchBonusLocalization.BonusTerm bonusTerm, Vector2 position)
        {
            if (BonusLocalization != null)
            {
                GameObject bonusLocalizationGO = BonusLocalization.gameObject;
                if (bonusLocalizationGO.activeSelf)
                {
                    bonusLocalizationGO.SetActive(false);
                }
                bonusLocalizationGO.SetActive(true);

                BonusLocalization.LocalizeTo(bonusTerm);
                bonusLocalizationGO.transform.position = new Vector3(position.x, position.y, 0);
            }
        }
        #endregion

        #region Animations
        /// <summary>
        /// SetStates takes three flags: Sad, Wave and WaveHappy each set exactly one of them, and
        /// ResetAnimations clears all three. Players without an animation controller are skipped.
        /// </summary>
        private void ResetAnimations()
        {
            PlayerAnimationController animationController = PlayerLeftController.PlayerAnimationController;

            if (animationController != null)
            {
                animationController.SetStates(false, false, false);
            }

            animationController = PlayerRightController.PlayerAnimationController;

            if (animationController != null)
            {
                animationController.SetStates(false, false, false);
            }
        }

        private void AnimateSad(PlayerController playerController)
        {
            PlayerAnimationController animationController = playerController.PlayerAnimationController;

            if (animationController != null)
            {
                animationController.SetStates(true, false, false);
            }
        }

        private void AnimateWave(PlayerController playerController)
        {
            PlayerAnimationController animationController = playerController.PlayerAnimationController;

            if (animationController != null)
            {
                animationController.SetStates(false, true, false);
            }
        }

        private void AnimateWaveHappy(PlayerController playerController)
        {
            PlayerAnimationController animationController = playerController.PlayerAnimationController;

            if (animationController != null)
            {
                animationController.SetStates(false, false, true);
            }
        }

        private enum LastPlayerScored
        {
            Left,
            Right,
            None,
        }

        /// <summary>
        /// Names sent as strings by LogMatchEndControls.
        /// </summary>
        private enum ControlType
        {
            Autoplay,
            Controls,
        }
        #endregion

        #region Display PopUps
        /// <summary>
        /// Each popup helper runs the callback directly when no LevelPopupController is assigned,
        /// so the state flow continues without popups.
        /// </summary>
        private void DisplayPopUpGetReady(Action onCompleteAction)
        {
            if (LevelPopupController != null)
            {
                LevelPopupController.AnimateGetReady(onCompleteAction);
            }
            else
            {
                onCompleteAction();
            }
        }

        private void DisplayPopUpVictory(Action onCompleteAction)
        {
            if (LevelPopupController != null)
            {
                LevelPopupController.AnimateVictory(onCompleteAction);
            }
            else
            {
                onCompleteAction();
            }
        }

        private void DisplayPopUpDraw(Action onCompleteAction)
        {
            if (LevelPopupController != null)
            {
                LevelPopupController.AnimateDraw(onCompleteAction);
            }
            else
            {
                onCompleteAction();
            }
        }

        private void DisplayPopUpDefeat(Action onCompleteAction)
        {
            if (LevelPopupController != null)
            {
                LevelPopupController.AnimateDefeat(onCompleteAction);
            }
            else
            {
                onCompleteAction();
            }
        }

        private void DisplayPopUpGoal(int player1Score, int player2Score, Action onCompleteAction)
        {
            if (LevelPopupController != null)
            {
                LevelPopupController.AnimateGoalText(player1Score, player2Score, onCompleteAction);
            }
            else
            {
                onCompleteAction();
            }
        }

        /// <summary>
        /// The overtime popup takes no callback, and play simply goes on in Playing.
        /// </summary>
        private void DisplayPopUpOvertime()
        {
            if (LevelPopupController != null)
            {
                LevelPopupController.AnimateOvertime();
            }
        }


        #endregion

        #region Helper
        /// <summary>
        /// Chooses the end state from the score alone: right ahead is a right win, left ahead a
        /// left win, a tie a draw. It is called on time-up when CheckWinCondition is true, on any
        /// goal in overtime, and by Surrender.
        /// </summary>
        private void OnGameEnded()
        {
            if (ScoreLeft < ScoreRight)
            {
                ChangeState(MatchState.RightPlayerWon);
            }
            else if (ScoreLeft > ScoreRight)
            {
                ChangeState(MatchState.LeftPlayerWon);
            }
            else
            {
                ChangeState(MatchState.GameEndedWithDraw);
            }
        }

        /// <summary>
        /// Campaign and league levels open different windows, each given this manager as context;
        /// other settings types open none.
        /// </summary>
        private void ShowAfterlevelWindow()
        {
            if (Settings is CampaignLevelSettings)
            {
                WindowMgr.OpenWindow(WindowID.AfterLevelWindow, null, this);
            }
            else if (Settings is LeagueLevelSetings)
            {
                WindowMgr.OpenWindow(WindowID.AfterLevelChampionship, null, this);
            }
        }

        /// <summary>
        /// Example: 1-1 with DrawAllowed false returns false and starts overtime. 1-1 with draws
        /// allowed, or any unequal score, returns true.
        /// </summary>
        private bool CheckWinCondition()
        {
            if (ScoreLeft == ScoreRight && !DrawAllowed)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
