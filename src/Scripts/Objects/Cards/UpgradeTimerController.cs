/*
 * Drives a card-upgrade panel from the state of the upgrade timer picked by SetCardID. While that
 * timer runs, the panel shows the skip controls and the remaining time; otherwise it shows the
 * upgrade button, price, duration and item requirements. The upgrade button either spends coins
 * and items to start a timed upgrade or opens the upgrade window, depending on BtnAction. A skip,
 * paid in diamonds priced from the remaining seconds or earned with a completed rewarded video,
 * forces the running timer to expire. Any change to the current card's cached data re-runs
 * OnStateChange, and _upgrading drives both the avatar animation and the completion effects.
 */
using System;
using System.Collections;

using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Utils.Firebase;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Timers;
using Assets.Scripts.Graphic.Upgrades;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.Player.data;
using Assets.Scripts.Objects.Player.presets;
using Assets.Scripts.Windows;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Objects.Cards
{
  public class UpgradeTimerController : TimerController
  {
    public enum UpgradeAction
    {
      BuyUpgrade,
      DispatchSignal,
    }

    [Header("UpgradeButton")]
    public GameObject UpgradeGameObject;
    public UpgradeRequirementsDisplay UpgradeRequirementsDisplay;
    public Button UpgradeButton;
    public CurrencyDisplay UpgradePrice;
    public Text UpgradeTime;

    [Header("SkipButton")]
    public GameObject SkipGameObject;
    public Button SkipButton;
    public Button SkipVideoButton;
    public Text UpgradingTimeText;
    public CurrencyDisplay SkipPrice;

    [Header("Upgrade Action")]
    public UpgradeAction BtnAction;

    [Header("Animator")]
    public Animator AvatarAnimator;
    public Image AvatarAnimation;
    public Image UpgradeEndAnimation;

    /// <summary>
    /// Placement ID passed when showing the rewarded video and matched in OnVideoCompleted, so
    /// completions for other placements are ignored.
    /// </summary>
    private const string SkipUpgradeVideoID = "video";

    private readonly Signal _onUpgradeBtnClickedSignal = new Signal();
    public Signal OnUpgradeBtnClickedSignal { get { return _onUpgradeBtnClickedSignal; } }

    private CardID _currentCardID;
    /// <summary>
    /// True while this panel treats an upgrade as in progress; it drives the avatar animator and
    /// decides whether the completion sound and end animation play when the timer stops running.
    /// </summary>
    private bool _upgrading;

    /// <summary>
    /// Button and card-data listeners are attached here and removed in OnDisable, so a disabled
    /// panel ignores clicks and card changes; the video button's enabled flag is read only here,
    /// once per enable.
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();      
      RegisterListeners();
      UpdateVideoButton();
      SkipVideoButton.onClick.AddListener(OnVideoClicked);
      Singleton<MobileManager>.Instance.OnRewardedVideoCompletedSignal.AddListener(OnVideoCompleted);
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      UnregisterListeners();
      SkipVideoButton.onClick.RemoveListener(OnVideoClicked);
      // Unlike OnEnable, this checks the singleton for null before unsubscribing, so disabling
      // does not throw when no instance is available.
      if (Singleton<MobileManager>.Instance != null)
      {
        Singleton<MobileManager>.Instance.OnRewardedVideoCompletedSignal.RemoveListener(OnVideoCompleted);
      }
    }

    private void RegisterListeners()
    {
      if (UpgradeButton != null)
      {
        UpgradeButton.onClick.AddListener(OnUpgradeClicked);
      }
      if (SkipButton != null)
      {
        SkipButton.onClick.AddListener(OnSkipClicked);
      }
      // Subscribes only when a card is set; SetCardID subscribes by itself when it is called while
      // the component is active.
      if (_currentCardID != null)
      {
        CardData.GetCachedCardData(_currentCardID).OnDataChanged += OnCardDataChanged;
      }
    }

    private void UnregisterListeners()
    {
      if (UpgradeButton != null)
      {
        UpgradeButton.onClick.RemoveListener(OnUpgradeClicked);
      }
      if (SkipButton != null)
      {
        SkipButton.onClick.RemoveListener(OnSkipClicked);
      }
      if (_currentCardID != null)
      {
        CardData.GetCachedCardData(_currentCardID).OnDataChanged -= OnCardDataChanged;
      }
    }

    /// <summary>
    /// Ignores what changed and re-runs the full refresh for the current timer state.
    /// </summary>
    private void OnCardDataChanged(CardData cardData, CardChangeType changeType)
    {
      OnStateChange(State);
    }
    
    /// <summary>
    /// Setting the same card again returns early and keeps the upgrading flag and subscriptions.
    /// Otherwise the old card's listener is removed and the new card's listener is added only while
    /// active, because OnEnable adds it otherwise and adding it here too would subscribe twice.
    /// TimerID is derived from the card, and a null card clears TimerID.
    /// </summary>
    public void SetCardID(CardID cardID)
    {
      if (_currentCardID == cardID)
      {
        return;
      }
      //Turn off animation if back pressed
      _upgrading = false;
      // Remove listeners from current cardID if needed
      if (_currentCardID != null)
      {
        CardData.GetCachedCardData(_currentCardID).OnDataChanged -= OnCardDataChanged;
      }
      // Add listeners to new cardID if needed
      _currentCardID = cardID;
      if (_currentCardID != null)
      {
        if (isActiveAndEnabled)
        {
          CardData.GetCachedCardData(_currentCardID).OnDataChanged += OnCardDataChanged;
        }
        TimerID = CardUpgradeUtils.GetTimerIDForCardID(_currentCardID); 
      }
      else
      {
        TimerID = null;
      }
    }

    private void OnSkipClicked()
    {
      SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);
      double timeSec = GetRemainingTimeInSeconds();
      // Nothing is charged once the timer has run out or when there is no timer info.
      if (timeSec <= 0 || CurrentTimerInfo == null)
      {
        return;
      }

      // Priced with the same call UpdateTime uses for SkipPrice, so the charge matches the
      // displayed price from the last refresh.
      var priceDiamonds = TimerConstants.DiamondPriceForTimeSkip(timeSec);
      if (Currency.Instance.Diamonds >= priceDiamonds)
      {
        SoundManager.PlaySFX(SoundModel.Instance.PlayerUpgradeComplete, false);
        PlayUpgradeEndAnimation();
        
        Currency.Instance.Diamonds -= priceDiamonds;
        Currency.Instance.Save();

        Singleton<GAWrapper>.Instance.LogPlayerSpeedUpUpgrade(_currentCardID.FullID, GAWrapper.SkipPayment.Diamonds, priceDiamonds);
        FirebaseQueryController.LogPlayerSpeedUpUpgrade(_currentCardID.FullID, (int)timeSec, GAWrapper.SkipPayment.Diamonds, priceDiamonds);
        FirebaseQueryController.LogVirtualCurrencyUsage("PlayerUpgradeSpeedUp", CurrencyUtils.IDToSaveID(CurrencyID.Diamonds), priceDiamonds);
        
        // Forces the upgrade to end through the timer manager after the diamonds are deducted and
        // saved. Clearing _upgrading then stops the avatar animation at once.
        Singleton<Core.Timer.TimerManager>.Instance.tm.SetExpiredIfRunning(CurrentTimerInfo);
        
        _upgrading = false;
        UpdateAnimatorState();
      }
      else
      {
        // Not enough diamonds: the diamond tab of the shop opens from the parent window, and the
        // shop view is logged.
        WindowDetail windowDetail = WindowManager.GetParentWindowDetail(gameObject);
        Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Diamonds.ToString(), windowDetail.WindowId.ToString());

        windowDetail.ShowShop(NewShopWindowController.Tab.Diamonds);
      }
    }

    private void OnUpgradeClicked()
    {
      SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);
      // If the card can no longer be upgraded, the click only hides the upgrade button.
      if (CardUpgradeConstants.IsUpgradable(_currentCardID))
      {
        if (BtnAction == UpgradeAction.BuyUpgrade)
        {
          // Coins are checked first and items second. Items and coins are spent and saved, and the
          // timed upgrade is started, only when both are enough.
          var coinsCost = CardUpgradeConstants.UpgradeCost(_currentCardID);

          if (Currency.Instance.Coins >= coinsCost)
          {
            CurrencyAmount[] items = CardUpgradeConstants.UpgradeItems(_currentCardID);

            if (HasItems(items))
            {
              UseItems(items);

              Currency.Instance.Coins -= coinsCost;
              Currency.Instance.Save();

              int upgradeTime = CardUpgradeConstants.UpgradeTime(_currentCardID);
              CardUpgradeUtils.StartCardUpgrade(_currentCardID, upgradeTime);

              Singleton<GAWrapper>.Instance.LogPlayerUpgrade(_currentCardID.FullID, CardData.GetCachedCardData(_currentCardID).Level + 1);
              FirebaseQueryController.LogPlayerUpgrade(CardQualityUtils.GetPlayerQuality(_currentCardID), _currentCardID.FullID, CardUpgradeConstants.UpgradeCost(_currentCardID));
              FirebaseQueryController.LogVirtualCurrencyUsage("PlayerUpgrade", CurrencyUtils.IDToSaveID(CurrencyID.Coins), CardUpgradeConstants.UpgradeCost(_currentCardID));

              SoundManager.PlaySFX(SoundModel.Instance.UpgradeBought, false);
              // The hint flag is written and saved only the first time an upgrade is bought.
              if (!GlobalData.HintsData.CardUpgradeBought)
              {
                GlobalData.HintsData.CardUpgradeBought = true;
                GlobalData.HintsDS.Save();
              }
              // Setting the flag here starts the avatar animation right away instead of waiting
              // for the Running state.
              _upgrading = true;
              UpdateAnimatorState();
            }
            else
            {
              // Coins are enough but items are not: a single-offer window opens for the shortfall
              // of the first missing item.
              var itemCA = GetFirstMissingItem(items);
              if (itemCA != null)
              {
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.SingleOffer, WindowManager.GetParentWindowDetail(gameObject), new SingleOfferData(itemCA, true));
              }
            }
          }
          else
          {
            // Not enough coins: the coin tab of the shop is shown instead.
            WindowDetail windowDetail = WindowManager.GetParentWindowDetail(gameObject);
            Singleton<GAWrapper>.Instance.LogShopScreenShow(NewShopWindowController.Tab.Coins.ToString(), windowDetail != null ? windowDetail.WindowId.ToString() : null);
            windowDetail.ShowShop(NewShopWindowController.Tab.Coins);
          }
        }
        else if (BtnAction == UpgradeAction.DispatchSignal)
        {
          // This mode buys nothing; it opens the upgrade window for the campaign's current card,
          // not for _currentCardID.
          WindowMgr.OpenWindow(WindowID.UpgradeWindow, WindowManager.GetParentWindowDetail(gameObject), GlobalData.CampaignGlobalData.CurrentCardID);
        }
      }
      else
      {
        if (UpgradeButton != null)
        {
          UpgradeButton.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// Refreshes the countdown text and the diamond skip price from the remaining seconds;
    /// OnStateChange calls it on entering Running.
    /// </summary>
    public override void UpdateTime()
    {
      if (UpgradingTimeText != null)
      {
        UpgradingTimeText.text = GetTimerExpirationTimeFormat();
      }
      if (SkipPrice != null)
      {
        SkipPrice.SetCurrency(CurrencyID.Diamonds, TimerConstants.DiamondPriceForTimeSkip(GetRemainingTimeInSeconds()));
      }
    }
    
    /// <summary>
    /// Switches on the State property rather than newState, and does nothing until a card has been
    /// set.
    /// </summary>
    protected override void OnStateChange(TimerState newState)
    {
      if (_currentCardID != null)
      {
        switch (State)
        {
          // Undefined, NotRunning and Expired all mean no upgrade is running. If one was marked as
          // running, its completion sound and animation play; then the skip panel is hidden and
          // the upgrade panel is shown.
          case TimerState.Undefined:
          case TimerState.NotRunning:
          case TimerState.Expired:
            if (_upgrading)
            {
              SoundManager.PlaySFX(SoundModel.Instance.PlayerUpgradeComplete, false);
              PlayUpgradeEndAnimation();
            }
            if (SkipGameObject != null)
            {
              SkipGameObject.SetActive(false);
            }
            if (UpgradeGameObject != null)
            {
              UpgradeGameObject.SetActive(true);
            }
            _upgrading = false;
            UpdateAnimatorState();
            if (CardUpgradeConstants.IsUpgradable(_currentCardID))
            {
              if (UpgradeRequirementsDisplay != null)
              {
                var cardLevel = CardData.GetCachedCardData(_currentCardID).Level;
                // Requirements are hidden from level 50 on but are still filled in on the next
                // line.
                UpgradeRequirementsDisplay.gameObject.SetActive(cardLevel < 50);
                UpgradeRequirementsDisplay.SetAmounts(CardUpgradeConstants.UpgradeItems(_currentCardID.Stars, cardLevel));
              }

              if (UpgradeButton != null)
              {
                UpgradeButton.gameObject.SetActive(true);
              }
              if (UpgradePrice != null)
              {
                UpgradePrice.SetCurrency(CurrencyID.Coins, CardUpgradeConstants.UpgradeCost(_currentCardID));
              }
              if (UpgradeTime != null)
              {
                DateTimeHelper.TimeToStringHighest2(CardUpgradeConstants.UpgradeTime(_currentCardID));
                UpgradeTime.text = DateTimeHelper.TimeToStringHighest2(CardUpgradeConstants.UpgradeTime(_currentCardID));
              }
            }
            else if (UpgradeButton != null)
            {
              // A card that cannot be upgraded keeps the upgrade panel visible but hides its
              // button.
              UpgradeButton.gameObject.SetActive(false); 
            }
            break;
          // While running, the skip panel replaces the upgrade panel and the time is refreshed at
          // once. _upgrading is set so the completion effects play when the timer later leaves
          // Running.
          case TimerState.Running:
            if (SkipGameObject != null)
            {
              SkipGameObject.SetActive(true);
            }
            if (UpgradeGameObject != null)
            {
              UpgradeGameObject.SetActive(false);
            }
            UpdateTime();
            _upgrading = true;
            UpdateAnimatorState();
            break;
          default:
            throw new ArgumentOutOfRangeException("State");
        }
      }
    }

    /// <summary>
    /// Acts only when both the animator and its image are assigned. The image is shown, and the
    /// animator's "upgrading" bool set, from the same flag.
    /// </summary>
    public void UpdateAnimatorState()
    {
      if (AvatarAnimator != null && AvatarAnimation != null)
      {
        AvatarAnimation.enabled = _upgrading;
        AvatarAnimator.SetBool("upgrading", _upgrading);
      }
    }

    /// <summary>
    /// The end animation object is switched on, and a coroutine switches it off again after one
    /// clip length.
    /// </summary>
    private void PlayUpgradeEndAnimation()
    {
      if (UpgradeEndAnimation != null)
      {
        UpgradeEndAnimation.gameObject.SetActive(true);

        StartCoroutine(PlayAnimAndDeactivate());
      }
    }

    private IEnumerator PlayAnimAndDeactivate()
    {
      // Waits for the length of the current state on animator layer 0 in real time, so
      // Time.timeScale does not stretch the wait.
      yield return new WaitForSecondsRealtime(UpgradeEndAnimation.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
      
      UpgradeEndAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the video only when one is ready; the skip itself happens in OnVideoCompleted, not
    /// here.
    /// </summary>
    private void OnVideoClicked()
    {
      SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);
      if (Singleton<MobileManager>.Instance.IsRewardedVideoReady)
      {
        Singleton<MobileManager>.Instance.ShowRewardedVideoIfReady(SkipUpgradeVideoID);
      }
    }

    private void UpdateVideoButton()
    {
      SkipVideoButton.enabled = Singleton<MobileManager>.Instance.IsRewardedVideoReady;
    }

    private void OnVideoCompleted(string locationID, bool completed)
    {
      // Only a fully watched video for this panel's placement skips the upgrade; unlike the
      // diamond skip, this path leaves _upgrading unchanged.
      if (locationID == SkipUpgradeVideoID && completed)
      {
        SoundManager.PlaySFX(SoundModel.Instance.PlayerUpgradeComplete, false);
        PlayUpgradeEndAnimation();
        
        Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.UpgradeSpeedUp);
        Singleton<Core.Timer.TimerManager>.Instance.tm.SetExpiredIfRunning(CurrentTimerInfo);
      }
    }

    /// <summary>
    /// True if there are no requirements, or the player owns every required amount.
    /// </summary>
    /// <param name="itemRequirements"> The item requirements to accomplish the task</param>
    private bool HasItems(CurrencyAmount[] itemRequirements)
    {
      if (itemRequirements == null)
      {
        return true;
      }
      for (int i = 0; i < itemRequirements.Length; i++)
      {
        var currencyAmount = itemRequirements[i];
        // Returns false at the first currency that falls short.
        if (Currency.Instance.GetCurrency(currencyAmount.ID) < currencyAmount.Value)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Returns the shortfall of the first unmet requirement as a new amount, or null when nothing
    /// is missing or the list is null. For example, 5 needed and 3 owned gives an amount of 2.
    /// </summary>
    private CurrencyAmount GetFirstMissingItem(CurrencyAmount[] itemRequirements)
    {
      if (itemRequirements == null)
      {
        return null;
      }

      for (int i = 0; i < itemRequirements.Length; i++)
      {
        var currencyAmount = itemRequirements[i];
        var diff = Currency.Instance.GetCurrency(currencyAmount.ID);
        if (diff < currencyAmount.Value)
        {
          return new CurrencyAmount(currencyAmount.ID, currencyAmount.Value - diff);
        }
      }

      return null;
    }
    
    /// <summary>
    /// Spends each requirement without checking balances; OnUpgradeClicked calls it only after
    /// HasItems returned true.
    /// </summary>
    private void UseItems(CurrencyAmount[] itemRequirements)
    {
      if (itemRequirements == null)
      {
        return;
      }

      for (int i = 0; i < itemRequirements.Length; i++)
      {
        var currencyAmount = itemRequirements[i];
        Currency.Instance.SpendCurrency(currencyAmount.ID, currencyAmount.Value);
      }
    }
  }
}
