/*
 * Drives the town screen where the player views, builds and upgrades eight buildings and collects
 * their daily income. Each BuildingController view is paired with a Building record from
 * TownManager and redrawn through SetBuildingStates. That refresh runs when build mode is toggled
 * and whenever the stadium timer changes state. OnEnable and OnDisable add and remove every
 * button, timer and ad listener as a pair, so re-enabling the screen does not pile up duplicate
 * handlers. A fully watched rewarded video for the double-reward placement claims every built
 * building's reward at twice the amount. The tutorial controller is handed this screen so it can
 * reach its buttons and switch on build mode.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Tutorial;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.StadiumScreen
{
    public class StadiumController : PuppetBaseScreenController
    {

        #region Public fields

        /// <summary>
        /// Views for the eight buildings. SetBuildingStates calls into every one of them without a
        /// null check, so all must be assigned, while DoubleRewards skips any that are null.
        /// </summary>
        [Space(10)]
        public BuildingController StadiumBuilding;
        public BuildingController HospitalBuilding;
        public BuildingController MarketplaceBuilding;
        public BuildingController AcademyBuilding;
        public BuildingController FactoryBuilding;
        public BuildingController HotelBuilding;
        public BuildingController BrickyardBuilding;
        public BuildingController CinemaBuilding;

        /// <summary>
        /// BuildModeButton and ExitBuildModeButton swap visibility when build mode is toggled. The
        /// click handlers use both directly, so both must be assigned even though listener
        /// registration null-checks them.
        /// </summary>
        [Space(5)]
        public Button BuildModeButton;
        public Button ExitBuildModeButton;
        public Button ClaimRewardButton;
        public GameObject ClaimRewardHint;
        public Button DoubleRewardButton;
        public Button BuildingsInfoButton;

        /// <summary>
        /// StadiumTimer receives StadiumTimerID in Start, and each of its state changes refreshes
        /// every building. It is used without null checks.
        /// </summary>
        [Space(5)]
        public TimerController StadiumTimer;
        public DailyRewardDisplay DailyRewardDisplay;
        public GameObject DailyRewardGO;

        /// <summary>
        /// Receives this controller in ActivateScreen and OnFocus. The tutorial casts it back to
        /// call TutorialAutomaticClickBuildButton and to read BuildModeButton and
        /// BrickyardBuilding.
        /// </summary>
        public TutorialStadiumController _stadiumTutorial;

        #endregion Public fields

        #region Public properties
        /// <summary>
        /// Flag passed to each building on the next SetBuildingStates, which then clears it.
        /// Setting it to true also dispatches OnDoneButtonClickedSignal at once; setting it to
        /// false dispatches nothing.
        /// </summary>
        public bool AfterUpgrade
        {
            get { return _afterUpgrade; }
            set
            {
                _afterUpgrade = value;
                if (value)
                {
                    OnDoneButtonClickedSignal.Dispatch();
                }
            }
        }

        /// <summary>
        /// Timer identifier given to StadiumTimer in Start. The field is static and not readonly,
        /// so changing it affects every later Start.
        /// </summary>
        public static string StadiumTimerID = "buildingTimer";

        /// <summary>
        /// Creates a single signal on first access and returns that same instance afterwards. The
        /// backing field is static, so all StadiumController instances and outside listeners share
        /// one signal.
        /// </summary>
        public static strange.extensions.signal.impl.Signal OnClaimButtonClickedSignal
        {
            get
            {
                if (_claimButtonClickedSignal == null)
                {
                    _claimButtonClickedSignal = new strange.extensions.signal.impl.Signal();
                }
                return _claimButtonClickedSignal;
            }
        }

        /// <summary>
        /// Created lazily and shared in the same way as OnClaimButtonClickedSignal.
        /// </summary>
        public static strange.extensions.signal.impl.Signal OnBuildingScreenExitSignal
        {
            get
            {
                if (_buildingScreenExitSignal == null)
                {
                    _buildingScreenExitSignal = new strange.extensions.signal.impl.Signal();
                }
                return _buildingScreenExitSignal;
            }
        }

        /// <summary>
        /// Dispatched by the AfterUpgrade setter whenever it is set to true. Created lazily like
        /// the other two signals.
        /// </summary>
        public static strange.extensions.signal.impl.Signal OnDoneButtonClickedSignal
        {
            get
            {
                if (_doneButtonClickedSignal == null)
                {
                    _doneButtonClickedSignal = new strange.extensions.signal.impl.Signal();
                }
                return _doneButtonClickedSignal;
            }
        }

        #endregion Public properties
        //----------------------------------------------------------------------
        #region Private fields

        private const string DoubleRewardVideoID = "BuildingDoubleRewardVideo";

        private bool _afterUpgrade;

        /// <summary>
        /// Read once in Start and copied into each building's StarsTotal on every refresh. Stars
        /// unlocked afterwards are not re-read here.
        /// </summary>
        private int _starsTotal;

        /// <summary>Stores if 'build mode' is active.</summary>
        private bool _buildModeOn;

        private static strange.extensions.signal.impl.Signal _claimButtonClickedSignal;
        private static strange.extensions.signal.impl.Signal _buildingScreenExitSignal;
        private static strange.extensions.signal.impl.Signal _doneButtonClickedSignal;

        #endregion Private fields

        #region Unity lifecycle
        /// <summary>
        /// Unity runs OnEnable before Start, so the UpdateDoubleBtn call in OnEnable runs before
        /// these flags, the star total and the timer ID are set.
        /// </summary>
        private void Start()
        {
            AfterUpgrade = false;
            _buildModeOn = false;
            _starsTotal = SoccerCampaignsManager.Instance.GetTotalStarsUnlocked();
            StadiumTimer.SetTimerID( StadiumTimerID );
        }

        private void OnEnable()
        {
            RegisterListeners();
            DoubleRewardButton.onClick.AddListener(OnVideoClicked);
            // The ad manager may be absent. In that case the double-reward result is never
            // received, and OnDisable applies the same check when removing the listener.
            if (AAdsManager.Instance != null)
            {
                AAdsManager.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
            }

            // Sets the double-reward button's starting visibility. UpdateDoubleBtn does not read
            // the building argument, so Undefined is passed.
            UpdateDoubleBtn(BuildingID.Undefined);

        }

        private void OnDisable()
        {
            UnregisterListeners();

            DoubleRewardButton.onClick.RemoveListener(OnVideoClicked);
            if (AAdsManager.Instance != null)
            {
                AAdsManager.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
            }
        }
        #endregion

        public override void ActivateScreen()
        {
            base.ActivateScreen();
           // Every activation re-runs the tutorial selection, which opens at most one tutorial
           // window whose conditions are met.
           _stadiumTutorial.InitializeTutorial(this);
        }

        public override void OnFocus()
        {
            base.OnFocus();
            // Re-runs the tutorial chain while a step pair is half done: 7 played but 8 not, or 9
            // played but 10 not. The two checks are independent, so InitializeTutorial is called
            // twice when both hold.
            if(GlobalData.HintsData.Tutorial7Played && !GlobalData.HintsData.Tutorial8Played)
            {
                _stadiumTutorial.InitializeTutorial(this);
  
            }
            if (GlobalData.HintsData.Tutorial9Played && !GlobalData.HintsData.Tutorial10Played)
            {
                _stadiumTutorial.InitializeTutorial(this);

            }
        }

        /// <summary>
        /// For both tutorial events the param must be a boxed int, because the unboxing cast throws
        /// for any other type. Only step 1 acts, but any non-null param for these IDs stops
        /// propagation. A null param or any other event ID lets the event continue.
        /// </summary>
        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            if (eventID == UpdateStadiumScreen.UpdateScreenID && param != null)
            {
                int step = (int) param;
                if (step == 1)
                {
                    // Step 1 enters build mode exactly as a player click would, including the
                    // click sound.
                    OnBuildModeButtonClick();
                }
                stopPropagation = true;
                return;
            }

            if (eventID == BrickyardComplete.UpdateScreenID && param != null)
            {
                int step = (int) param;
                if (step == 1)
                {
                    BrickyardBuilding.TutorialDoneButtonClicked();
                }
                stopPropagation = true;
                return;
            }
            stopPropagation = false;
        }

        #region call back methods

        /// <summary>
        /// Window close callback that tutorial 10 passes in. It completes the brickyard tutorial,
        /// sets the tutorial 5 flag, then saves the hint data.
        /// </summary>
        public void TutorialCloseWindowCallback(WindowDetail wd, object context)
        {
            BrickyardBuilding.TutorialDoneButtonClicked();
            GlobalData.HintsData.Tutorial5Played = true;
            GlobalData.HintsData.Save();

        }

        /// <summary>
        /// Lets the tutorial enter build mode without a real click. It runs before tutorial 8
        /// points at the brickyard.
        /// </summary>
        public void TutorialAutomaticClickBuildButton()
        {
            OnBuildModeButtonClick();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each subscription here is undone one for one in UnregisterListeners. The daily reward
        /// timer is subscribed only if it exists when the screen is enabled; a timer created later
        /// is not listened to until the next enable.
        /// </summary>
        private void RegisterListeners()
        {
            if (BuildModeButton != null)
            {
                BuildModeButton.onClick.AddListener(OnBuildModeButtonClick);
            }

            if (ExitBuildModeButton != null)
            {
                ExitBuildModeButton.onClick.AddListener(OnExitBuildModeButtonClick);
            }

            if (BuildingsInfoButton != null)
            {
                BuildingsInfoButton.onClick.AddListener(OnBuildingsInfoClick);
            }

            StadiumTimer.SignalOnTimerStateChange.AddListener(OnTimerStateChange);

            if (QUAROVIOTimerManager.StadiumDailyRewardTimerRef != null)
            {
                // Both the reset event and the claim-ready event re-evaluate the double-reward
                // button, since either can change whether any building has income waiting.
                QUAROVIOTimerManager.StadiumDailyRewardTimerRef.OnBuidldingReset.AddListener(UpdateDoubleBtn);
                QUAROVIOTimerManager.StadiumDailyRewardTimerRef.OnBuidldingClaimReady.AddListener(UpdateDoubleBtn);
            }
        }

        private void UnregisterListeners()
        {
            if (BuildModeButton != null)
            {
                BuildModeButton.onClick.RemoveListener(OnBuildModeButtonClick);
            }

            if (ExitBuildModeButton != null)
            {
                ExitBuildModeButton.onClick.RemoveListener(OnExitBuildModeButtonClick);
            }

            if (BuildingsInfoButton != null)
            {
                BuildingsInfoButton.onClick.RemoveListener(OnBuildingsInfoClick);
            }

            StadiumTimer.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);

            if (QUAROVIOTimerManager.StadiumDailyRewardTimerRef != null)
            {
                QUAROVIOTimerManager.StadiumDailyRewardTimerRef.OnBuidldingReset.RemoveListener(UpdateDoubleBtn);
                QUAROVIOTimerManager.StadiumDailyRewardTimerRef.OnBuidldingClaimReady.RemoveListener(UpdateDoubleBtn);
            }
        }

        /// <summary>
        /// When no video is ready, the click only plays the sound. The doubled reward is granted
        /// later in OnVideoCompleted, not here.
        /// </summary>
        private void OnVideoClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            if (AAdsManager.Instance.IsRewardedVideoReady)
            {
                AAdsManager.Instance.ShowRewardedVideoIfReady(DoubleRewardVideoID);
            }
        }

        /// <summary>
        /// The ad result signal reports every placement, so results are filtered to this screen's
        /// placement ID and to completed videos. Skipped videos and other placements are ignored.
        /// </summary>
        private void OnVideoCompleted(string locationID, bool completed)
        {
            if (locationID == DoubleRewardVideoID && completed)
            {
                DoubleRewards();
                GAWrapper.Instance.LogVideoAdWatched(GAWrapper.ActionContext.DoubleDailyIncome);
            }
        }

        private void SetDailyRewards(double currencyPortion)
        {
        }

        /// <summary>
        /// Shows the double-reward button only while at least one building has income ready to
        /// claim. The BuildingID argument is not read, so every caller gets the same result.
        /// </summary>
        private void UpdateDoubleBtn(BuildingID build)
        {
            // Treats a null daily reward timer reference as nothing ready, including the call
            // made from OnEnable.
            var somethingReady = QUAROVIOTimerManager.StadiumDailyRewardTimerRef != null
                && QUAROVIOTimerManager.StadiumDailyRewardTimerRef.IsSomeBuildingReadyToClaim();
            DoubleRewardButton.gameObject.SetActive(somethingReady);
        }

        /// <summary>
        /// Adds one building's share of its daily reward to a running list, merging entries by
        /// currency ID. Example: a reward of 150 with portion 0.5 gives FloorToInt(75) = 75. A
        /// reward of 1 with portion 0.5 floors to 0 and is dropped. Null buildings and buildings at
        /// level 0 add nothing.
        /// </summary>
        private void SetDailyReward(List<CurrencyAmount> currencies, BuildingController building, double currencyPortion)
        {
            if (building != null && building.CurrentLevel > 0)
            {
                CurrencyAmount currency = building.CurrentDailyReward;
                int buildingShare = Mathf.FloorToInt((float)(currency.Value * currencyPortion));
                if (buildingShare >= 1)
                {
                    for (int i = 0; i < currencies.Count; i++)
                    {
                        CurrencyAmount existingAmount = currencies[i];
                        if (existingAmount.ID == currency.ID)
                        {
                            // CurrencyAmount entries are replaced rather than edited, so the list
                            // keeps the summed amount. The building's claim button shows only its
                            // own share.
                            currencies[i] = new CurrencyAmount(currency.ID, existingAmount.Value + buildingShare);
                            building.UpdateClaimBtn(buildingShare);
                            return;
                        }
                    }
                    building.UpdateClaimBtn(buildingShare);
                    currencies.Add(new CurrencyAmount(currency.ID, buildingShare));
                }
            }
        }



        /// <summary>
        /// Redraws all eight views from TownManager's records. AfterUpgrade is cleared only after
        /// every building has received it, so all of them see the same value in one pass.
        /// </summary>
        private void SetBuildingStates()
        {
            SetState(StadiumBuilding, TownManager.Instance.StadiumBuilding);
            SetState(HospitalBuilding, TownManager.Instance.HospitalBuilding);
            SetState(MarketplaceBuilding, TownManager.Instance.MarketplaceBuilding);
            SetState(AcademyBuilding, TownManager.Instance.AcademyBuilding);
            SetState(FactoryBuilding, TownManager.Instance.FactoryBuilding);
            SetState(HotelBuilding, TownManager.Instance.HotelBuilding);
            SetState(BrickyardBuilding, TownManager.Instance.BrickyardBuilding);
            SetState(CinemaBuilding, TownManager.Instance.CinemaBuilding);

            if (AfterUpgrade)
            {
                AfterUpgrade = false;
            }
        }

        /// <summary>
        /// Both arguments must be non-null. The view receives the cached star total plus the
        /// current build-mode and after-upgrade flags.
        /// </summary>
        private void SetState(BuildingController targetBuilding, Building buildingData)
        {
            targetBuilding.StarsTotal = _starsTotal;
            targetBuilding.SetCurrentState(buildingData, _buildModeOn, AfterUpgrade);
        }

        /// <summary>
        /// Build mode hides the daily reward panel and both reward buttons, each checked for null
        /// first, then redraws the buildings with build mode on.
        /// </summary>
        private void OnBuildModeButtonClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            _buildModeOn = true;
         
            BuildModeButton.gameObject.SetActive(false);
            ExitBuildModeButton.gameObject.SetActive(true);

            if (DailyRewardGO != null)
            {
                DailyRewardGO.SetActive(false);
            }

            if (ClaimRewardButton != null)
            {
                ClaimRewardButton.gameObject.SetActive(false);
            }

            if (DoubleRewardButton != null)
            {
                DoubleRewardButton.gameObject.SetActive(false);
            }

            SetBuildingStates();
        }

        /// <summary>
        /// Leaving build mode brings back the build button and recomputes the double-reward button
        /// from claim readiness before redrawing the buildings.
        /// </summary>
        private void OnExitBuildModeButtonClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            _buildModeOn = false;

            BuildModeButton.gameObject.SetActive(true);
            ExitBuildModeButton.gameObject.SetActive(false);
            UpdateDoubleBtn(BuildingID.Undefined);
            
            SetBuildingStates();
        }

        private void OnBuildingsInfoClick()
        {
            WindowManager.Instance.OpenWindow(WindowID.BuildingsInfoWindow);
        }

        /// <summary>
        /// Can also be run from the component's context menu in the Unity editor. It claims each
        /// built building's reward with a multiplier of 2 and skips buildings that are null or at
        /// level 0.
        /// </summary>
        [ContextMenu("Double rewards")]
        private void DoubleRewards()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            if (StadiumBuilding != null && StadiumBuilding.CurrentLevel > 0)
            {
                StadiumBuilding.ClaimReward(2);
            }

            if (HospitalBuilding != null && HospitalBuilding.CurrentLevel > 0)
            {
                HospitalBuilding.ClaimReward(2);
            }

            if (MarketplaceBuilding != null && MarketplaceBuilding.CurrentLevel > 0)
            {
                MarketplaceBuilding.ClaimReward(2);
            }

            if (AcademyBuilding != null && AcademyBuilding.CurrentLevel > 0)
            {
                AcademyBuilding.ClaimReward(2);
            }

            if (FactoryBuilding != null && FactoryBuilding.CurrentLevel > 0)
            {
                FactoryBuilding.ClaimReward(2);
            }

            if (HotelBuilding != null && HotelBuilding.CurrentLevel > 0)
            {
                HotelBuilding.ClaimReward(2);
            }

            if (BrickyardBuilding != null && BrickyardBuilding.CurrentLevel > 0)
            {
                BrickyardBuilding.ClaimReward(2);
            }

            if (CinemaBuilding != null && CinemaBuilding.CurrentLevel > 0)
            {
                CinemaBuilding.ClaimReward(2);
            }
        }

        /// <summary>
        /// The new timer state is not inspected; any change triggers a full refresh of all
        /// buildings.
        /// </summary>
        private void OnTimerStateChange(TimerController.TimerState timerState)
        {
            SetBuildingStates();
        }

        /// <summary>
        /// Destroys only the tutorial component, not its GameObject, and stops listening for
        /// upgrade purchases. Nothing happens if the tutorial is already destroyed.
        /// </summary>
        private void DestroyTutorialObject()
        {
            if (_stadiumTutorial != null)
            {
                Destroy(_stadiumTutorial);
                GlobalData.BuildingsData.OnUpgradeBoughtSignal.RemoveListener(DestroyTutorialObject);
            }
        }

        #endregion Private methods
    }
}
