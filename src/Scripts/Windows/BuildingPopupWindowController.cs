using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Upgrades;
using Assets.Scripts.Screens.StadiumScreen;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.I2Utils;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Windows.Tutorial;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Windows
{

  public class BuildingPopupWindowController : PuppetBaseWindowController
  {
    #region Enums

    public enum BuildingAction
    {
      Build,
      Upgrade,
      SkipUpgrade
    }

    #endregion

    // Inspector links
    public I2TermSelector UpgradeTerm;    // Main button when upgrading a building
    public I2TermSelector BuildTerm;      // Main button when building a new building
    public Button         UpgradeButton;  // The main button regardless of selected upgradeTerm
    public Button         BackButton;     // The back button

    public Localize         BuildingName;          // Name of the building being edited
    public Localize         BuildingInfo;          // Information about the building being edited
    public Image            BuildingImage;         // The image of the building being edited
    public Text             CurrentLevelText;      // Displays the current level of the building
    public Text             CurrentTimeText;       // Displays the current timer time
    public BuildingTimerController BuildTimer;            // The timer for the building being built
    public BuildingPopupIncomeController Rewards;             // Handles the displaying of the income change

    public GameObject SingleButtonGO;
    public GameObject DoubleButtonGO;

    public TutorialStadiumController _stadiumTutorial = null;

    public StadiumController _StadiumController;

    protected void CallTutorial()
    {
      _stadiumTutorial.InitializeTutorial(this);
    }

    public void TutorialCloseWindowCallback(WindowDetail wd, object context)
    {
      GlobalData.HintsData.Tutorial7Played = true;
      CloseWindow();

    }

    public void TutorialUpgradeWindowCallback(WindowDetail wd, object context)
    {
      BuildTimer.TutorialUpgradeBuyClicked();
      GlobalData.HintsData.Tutorial9Played = true;
      GlobalData.HintsData.Save();

    }

    public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
    {
      if (eventID == BuildBrickyard.UpdateScreenID && param != null)
      {
        // The param must be a boxed int or this cast throws; only the value 1 triggers the
        // tutorial build click.
        int step = (int)param;
        if (step == 1)
        {
          BuildTimer.TutorialBuildClick();
        }
      }

      // Set for every event, so this window always stops further propagation, even for events it
      // ignores.
      stopPropagation = true;
    }

    // The data to use to set the contents of the popup
    private BuildingPopupData _popupData = null;

    // State/animation callback flags
    private bool _windowAnimating; // Set true while this window is animating, pass to timer to queue callbacks

    #region Inheritance

    protected internal override void PrepareToOpenWindow(object context)
    {
      // A null context leaves the previous contents in place; any other type than
      // BuildingPopupData throws on this cast.
      _popupData = (BuildingPopupData)context;
      // Populate the window with the stuff it needs
      if (_popupData != null)
      {
        // Stays true until OnWindowOpened, so an expiry signal during the opening animation does
        // not close the window while it is still opening.
        _windowAnimating = true;
        // setup
        BuildTimer.SetTimerID(StadiumController.StadiumTimerID);
        BuildTimer.BuildingData = _popupData;
        CurrentLevelText.text = _popupData.CurrentLevel.ToString();
        BuildingImage.sprite = _popupData.NewBuildingImage;
        SetTexts(_popupData.BuildingID);
        SetPopupMode(_popupData.ActionType);
      }
    }

    protected internal override void OnWindowOpened()
    {
      base.OnWindowOpened();
      _windowAnimating = false;
      // Covers a timer that expired while the window was animating, when OnTimerStateChange left
      // the window open.
      if (BuildTimer.State == TimerController.TimerState.Expired)
        CloseWindow();
      // Runs even right after CloseWindow above, and needs _stadiumTutorial to be assigned.
      CallTutorial();
    }

    protected internal override void OnWindowClosed()
    {
      base.OnWindowClosed();
      // Notifies the stadium screen only after the base close has finished.
      StadiumController.OnBuildingScreenExitSignal.Dispatch();
    }

    #endregion

    #region Monobehaviour

    private void OnEnable()
    {
      // Wait until we're enabled to subscribe because we want to make sure we receive any signals
      // passed during the OnEnable phase of another script, but still unsubscribe in OnDisable
      // so we don't waste time processing signals that occur when we're closed
      BuildTimer.SignalOnTimerStateChange.AddListener(OnTimerStateChange);
    }

    private void OnDisable()
    {
      BuildTimer.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);
    }

    #endregion

    private void SetPopupMode(BuildingAction mode)
    {

      switch (mode)
      {
        case BuildingAction.Build:
          SingleButtonGO.SetActive(true);
          DoubleButtonGO.SetActive(false);

          UpgradeButton.GetComponentInChildren<Localize>().Term = BuildTerm.Term;
          UpgradeButton.GetComponentInChildren<CurrencyDisplay>().SetCurrency(_popupData.TransactionPrice);

          // Brickyard gets null amounts, so no brick requirement is shown; every other building
          // shows its single BrickPrice.
          SingleButtonGO.GetComponentInChildren<UpgradeRequirementsDisplay>().SetAmounts(_popupData.BuildingID == BuildingID.Brickyard ? null : new[] { _popupData.BrickPrice });
          Rewards.SetReward(_popupData.PreviousDailyIncome, _popupData.NewDailyIncome);
          break;
        case BuildingAction.Upgrade:
          SingleButtonGO.SetActive(true);
          DoubleButtonGO.SetActive(false);

          UpgradeButton.GetComponentInChildren<Localize>().Term = UpgradeTerm.Term;
          UpgradeButton.GetComponentInChildren<CurrencyDisplay>().SetCurrency(_popupData.TransactionPrice);

          SingleButtonGO.GetComponentInChildren<UpgradeRequirementsDisplay>().SetAmounts(_popupData.BuildingID == BuildingID.Brickyard ? null : new[] { _popupData.BrickPrice });
          Rewards.SetReward(_popupData.PreviousDailyIncome, _popupData.NewDailyIncome);
          break;
        // Skip mode uses the double-button layout, so the main button term and price are left as
        // they were.
        case BuildingAction.SkipUpgrade:
          DoubleButtonGO.SetActive(true);
          SingleButtonGO.SetActive(false);

          Rewards.SetReward(_popupData.PreviousDailyIncome, _popupData.NewDailyIncome);

          // UpgradeAnimation is optional on the timer.
          if (BuildTimer.UpgradeAnimation != null)
          {
            BuildTimer.UpgradeAnimation.SetActive(true);
          }

          break;
      }
    }

    private void SetTexts(BuildingID buildingId)
    {
      // Building IDs not listed here leave the name, info and time text from the previous opening.
      switch (buildingId)
      {
        case BuildingID.Academy:
          SetText(TownManager.Instance.AcademyBuilding);
          break;
        case BuildingID.Brickyard:
          SetText(TownManager.Instance.BrickyardBuilding);
          break;
        case BuildingID.Cinema:
          SetText(TownManager.Instance.CinemaBuilding);
          break;
        case BuildingID.Factory:
          SetText(TownManager.Instance.FactoryBuilding);
          break;
        case BuildingID.Hospital:
          SetText(TownManager.Instance.HospitalBuilding);
          break;
        case BuildingID.Hotel:
          SetText(TownManager.Instance.HotelBuilding);
          break;
        case BuildingID.Marketplace:
          SetText(TownManager.Instance.MarketplaceBuilding);
          break;
        case BuildingID.Stadium:
          SetText(TownManager.Instance.StadiumBuilding);
          break;
      }
    }

    private void SetText(Building building)
    {
      BuildingName.Term = building.Name.Term;
      BuildingInfo.Term = building.Info.Term;
      // Reads _popupData, so SetTexts must run after _popupData is assigned.
      CurrentTimeText.text = DateTimeHelper.TimeToStringHighest2(_popupData.CurrentUpgradeTime);
    }

    private void OnTimerStateChange(TimerController.TimerState state)
    {
      switch (state)
      {
        case TimerController.TimerState.Undefined:
          break;
        case TimerController.TimerState.NotRunning:
          break;
        case TimerController.TimerState.Running:
          break;
        case TimerController.TimerState.Expired:
          // If the timer expires and we aren't in a video, close the popup
          if (!BuildTimer.ShowingVideo && !_windowAnimating) CloseWindow();
          break;
        default:
          // Any state value outside the enum fails loudly.
          throw new ArgumentOutOfRangeException("state");
      }
    }
  }
}
