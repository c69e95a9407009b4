using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Buldings;
using Assets.Scripts.Timers;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.StadiumScreen
{
    /// <summary>
    /// One building of the stadium screen. Shows the sprite of its level; in build mode a tap opens
    /// BuildingWindow to build or upgrade it, and while the shared build timer runs for it a tap
    /// opens the window to skip the timer. When the timer has expired the Done button raises the
    /// level. Outside build mode its claim button pays the income gathered since the last claim.
    /// </summary>
    public class BuildingController : MonoBehaviour
    {
        #region Public fields

        public Image BuildingImage;
        public Button BuildingButton;
        public Text LevelText;

        [Header("Build mode")]
        public GameObject UpgradeGO;
        public GameObject LockedGO;
        public Text StarsRequiredText;

        [Header("Build timer")]
        public GameObject TimerGO;
        public Text TimerText;
        public Button DoneButton;

        [Header("Income")]
        public BuildingClaimBtn ClaimBtn;

        #endregion Public fields

        #region Public properties

        /// <summary>
        /// 0 until the building is built; read from the save, so it is right before the first
        /// SetCurrentState only for the stadium's default building ID.
        /// </summary>
        public int CurrentLevel
        {
            get { return _building != null ? BuildingUtils.GetBuildingLevel(_building.ID) : 0; }
        }

        /// <summary>
        /// The full income of one day at the current level.
        /// </summary>
        public CurrencyAmount CurrentDailyReward
        {
            get { return BuildingUtils.GetDailyReward(_building.ID, CurrentLevel); }
        }

        /// <summary>
        /// Campaign stars unlocked; the building stays locked in build mode below its StarsRequired.
        /// </summary>
        public int StarsTotal
        {
            set { _starsTotal = value; }
        }

        #endregion Public properties

        #region Private fields

        private Building _building;
        private Building.BuildingState _state;
        private bool _buildMode;
        private int _starsTotal;

        #endregion Private fields

        #region Unity lifecycle

        private void OnEnable()
        {
            if (BuildingButton != null)
            {
                BuildingButton.onClick.AddListener(OnBuildingClick);
            }
            if (DoneButton != null)
            {
                DoneButton.onClick.AddListener(OnDoneClick);
            }
            if (ClaimBtn != null)
            {
                ClaimBtn.Claim.onClick.AddListener(OnClaimClick);
            }
        }

        private void OnDisable()
        {
            if (BuildingButton != null)
            {
                BuildingButton.onClick.RemoveListener(OnBuildingClick);
            }
            if (DoneButton != null)
            {
                DoneButton.onClick.RemoveListener(OnDoneClick);
            }
            if (ClaimBtn != null)
            {
                ClaimBtn.Claim.onClick.RemoveListener(OnClaimClick);
            }
        }

        /// <summary>
        /// The build timer text and the gathered income follow the clock every frame.
        /// </summary>
        private void Update()
        {
            if (_building == null)
            {
                return;
            }

            if (_state == Building.BuildingState.Building || _state == Building.BuildingState.Upgrading)
            {
                TimerInfoSO timerInfo = GetBuildTimerInfo();
                if (timerInfo != null && TimerText != null)
                {
                    TimerText.text = TimerManager.Instance.tm.GetTimerExpirationDurationFormat(timerInfo);
                }
            }
            else if (_state == Building.BuildingState.Built && !_buildMode)
            {
                UpdateClaimBtn((int)GetGatheredIncome());
            }
        }

        #endregion Unity lifecycle

        #region Public methods

        /// <summary>
        /// Shows the building for its level, the build mode and the shared build timer. With
        /// afterUpgrade the building whose Done button was pressed plays the build-done sound.
        /// </summary>
        public void SetCurrentState(Building data, bool buildMode, bool afterUpgrade)
        {
            bool upgradedNow = afterUpgrade && _building == data && _state == Building.BuildingState.ReadyToClaim;

            _building = data;
            _buildMode = buildMode;

            int level = CurrentLevel;
            bool locked = _starsTotal < data.StarsRequired;
            TimerInfoSO timerInfo = GetBuildTimerInfo();
            ITimerManager tm = TimerManager.Instance.tm;

            if (timerInfo != null && tm.IsTimerRunning(StadiumController.StadiumTimerID))
            {
                _state = level == 0 ? Building.BuildingState.Building : Building.BuildingState.Upgrading;
            }
            else if (timerInfo != null && tm.IsTimerExpired(StadiumController.StadiumTimerID))
            {
                // The new level is taken with the Done button.
                _state = Building.BuildingState.ReadyToClaim;
            }
            else if (buildMode && (locked || level >= BuildingUtils.GetMaxLevel(data.ID) || tm.IsTimerDefined(StadiumController.StadiumTimerID)))
            {
                // One building is built at a time, as the build timer is shared.
                _state = Building.BuildingState.DisabledToChange;
            }
            else
            {
                _state = level == 0 ? Building.BuildingState.NotBuilt : Building.BuildingState.Built;
            }

            BuildingImage.sprite = data.GetSpriteCorrespondingToLevel(level);
            if (LevelText != null)
            {
                LevelText.gameObject.SetActive(level > 0);
                LevelText.text = level.ToString();
            }

            bool canBuild = buildMode && (_state == Building.BuildingState.NotBuilt || _state == Building.BuildingState.Built);
            if (UpgradeGO != null)
            {
                UpgradeGO.SetActive(canBuild);
            }
            if (LockedGO != null)
            {
                LockedGO.SetActive(buildMode && locked);
                StarsRequiredText.text = data.StarsRequired.ToString();
            }
            if (TimerGO != null)
            {
                TimerGO.SetActive(_state == Building.BuildingState.Building || _state == Building.BuildingState.Upgrading);
            }
            if (DoneButton != null)
            {
                DoneButton.gameObject.SetActive(_state == Building.BuildingState.ReadyToClaim);
            }

            if (ClaimBtn != null)
            {
                ClaimBtn.SetActiveClaim(!buildMode && _state == Building.BuildingState.Built);
                if (!buildMode && _state == Building.BuildingState.Built)
                {
                    UpdateClaimBtn((int)GetGatheredIncome());
                }
            }

            if (upgradedNow)
            {
                SoundManager.PlaySFX(SoundModel.Instance.EffectBuildDone);
            }
        }

        /// <summary>
        /// Pays the income gathered since the last claim, times multiplier, and starts gathering
        /// again. Nothing is paid before one whole item has been gathered.
        /// </summary>
        public void ClaimReward(int multiplier)
        {
            long amount = GetGatheredIncome();
            if (amount < 1)
            {
                return;
            }

            Currency.Instance.AddCurrency(new CurrencyAmount(CurrentDailyReward.ID, amount * multiplier));
            Currency.Instance.Save();

            StadiumDailyRewardTimer dailyTimer = QUAROVIOTimerManager.StadiumDailyRewardTimerRef;
            dailyTimer.ResetTimerForbuilding(_building.ID);
            dailyTimer.SaveTimes();

            SoundManager.PlaySFX(SoundModel.Instance.Coins);
            UpdateClaimBtn(0);
        }

        /// <summary>
        /// Shows amount on the claim button against the full daily income; 0 hides it.
        /// </summary>
        public void UpdateClaimBtn(int amount)
        {
            if (ClaimBtn == null)
            {
                return;
            }

            CurrencyAmount dailyReward = CurrentDailyReward;
            ClaimBtn.Updatevalue(amount, dailyReward.Value, dailyReward.ID);
        }

        public void TutorialDoneButtonClicked()
        {
            OnDoneClick();
        }

        /// <summary>
        /// Closing the tutorial step that points at the building taps it.
        /// </summary>
        public void TutorialBtnUpdateCallback(WindowDetail wd, object context)
        {
            OnBuildingClick();
        }

        public void TutorialBtnUpgradeCallback(WindowDetail wd, object context)
        {
            OnBuildingClick();
        }

        #endregion Public methods

        #region Private methods

        private void OnBuildingClick()
        {
            if (_building == null)
            {
                return;
            }

            switch (_state)
            {
                case Building.BuildingState.Building:
                case Building.BuildingState.Upgrading:
                    OpenBuildingWindow(BuildingPopupWindowController.BuildingAction.SkipUpgrade);
                    break;
                case Building.BuildingState.NotBuilt:
                    if (_buildMode)
                    {
                        OpenBuildingWindow(BuildingPopupWindowController.BuildingAction.Build);
                    }
                    break;
                case Building.BuildingState.Built:
                    if (_buildMode)
                    {
                        OpenBuildingWindow(BuildingPopupWindowController.BuildingAction.Upgrade);
                    }
                    break;
            }
        }

        /// <summary>
        /// Prices, time and income are those of the next level; while the timer runs the next
        /// level is the one being built.
        /// </summary>
        private void OpenBuildingWindow(BuildingPopupWindowController.BuildingAction action)
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            BuildingID id = _building.ID;
            int level = CurrentLevel;
            int newLevel = level + 1;

            BuildingPopupData popupData = new BuildingPopupData(id, action,
                new CurrencyAmount(CurrencyID.Coins, BuildingUpgradeConstant.GetUpgradePrice(id, newLevel)),
                new CurrencyAmount(CurrencyID.Brick, BuildingUpgradeConstant.GetBrickPrice(id, newLevel)),
                level > 0 ? BuildingUtils.GetDailyReward(id, level) : null,
                BuildingUtils.GetDailyReward(id, newLevel),
                _building.GetSpriteCorrespondingToLevel(newLevel),
                BuildingUpgradeConstant.GetUpgradeTime(id, newLevel),
                level);

            Singleton<WindowManager>.Instance.OpenWindow(WindowID.BuildingWindow, WindowManager.GetParentWindowDetail(gameObject), popupData);
        }

        /// <summary>
        /// Raises the level once the build timer of this building has expired, then removes the
        /// timer; the stadium redraws every building with AfterUpgrade set.
        /// </summary>
        private void OnDoneClick()
        {
            if (_building == null || GetBuildTimerInfo() == null || !TimerManager.Instance.tm.IsTimerExpired(StadiumController.StadiumTimerID))
            {
                return;
            }

            int level = CurrentLevel + 1;
            BuildingUtils.SetBuildingLevel(_building.ID, level);
            GlobalData.BuildingsData.BuildingInProgress = false;
            GlobalData.BuildingsDS.Save();

            // A new building starts gathering income now.
            if (level == 1)
            {
                StadiumDailyRewardTimer dailyTimer = QUAROVIOTimerManager.StadiumDailyRewardTimerRef;
                dailyTimer.ResetTimerForbuilding(_building.ID);
                dailyTimer.SaveTimes();
            }

            StadiumController stadium = GetComponentInParent<StadiumController>();
            stadium.AfterUpgrade = true;
            stadium.StadiumTimer.RemoveExpiredTimer();
        }

        private void OnClaimClick()
        {
            ClaimReward(1);
        }

        /// <summary>
        /// The build timer when it is this building's (its param names the building), else null.
        /// </summary>
        private TimerInfoSO GetBuildTimerInfo()
        {
            TimerInfoSO timerInfo = TimerManager.Instance.tm.GetTimerInfo(StadiumController.StadiumTimerID);
            if (timerInfo != null && BuildingUtils.ToEnum(timerInfo.Param) == _building.ID)
            {
                return timerInfo;
            }
            return null;
        }

        /// <summary>
        /// Income gathered since the last claim: the daily income times the part of the day that
        /// has passed, whole items only, at most one day's worth.
        /// </summary>
        private long GetGatheredIncome()
        {
            StadiumDailyRewardTimer dailyTimer = QUAROVIOTimerManager.StadiumDailyRewardTimerRef;
            if (_building == null || CurrentLevel == 0 || dailyTimer == null)
            {
                return 0;
            }

            double remaining = dailyTimer.GetRemainingTimeForBuildings(_building.ID);
            // -1: the building was not tracked yet and starts gathering now.
            if (remaining == -1)
            {
                return 0;
            }

            double day = dailyTimer.GetStartTimeInSeconds();
            double passed = Mathf.Clamp((float)(day - remaining), 0f, (float)day);
            return (long)(CurrentDailyReward.Value * passed / day);
        }

        #endregion Private methods
    }
}
