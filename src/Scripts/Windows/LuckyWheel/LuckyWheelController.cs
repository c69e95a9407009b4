/*
 * Runs the lucky wheel window, which offers three ways to spin. Free spins are counted in
 * CampaignGlobalData. A rewarded-video spin is available while the watched flag is unset. A
 * diamond spin's price rises with each one bought. Each spin hides the spin buttons, locks Close
 * and rotates the wheel. GetReward shows the reward popup, and its close callback adds any extra
 * spins, unlocks Close and shows the buttons again. Spending the last free spin starts the lucky
 * wheel timer, whose tick and expiry signals drive the countdown text and a button refresh. Spin
 * counters are saved on every write through their property setters.
 */
using Assets.Scripts.Core.Dough;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.LuckyWheel;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;

using DorlaVia.Adverts;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Windows.LuckyWheel {
	public class LuckyWheelController : PuppetBaseWindowController {
        [Header("Currency Visuals")]
        public List<CurrencyVisual> currencySetUp;
        [Header("Wheel Objects")]
        public WheelControler Wheel;
        public Button SpinFree;
        public Button SpinDiamond;
        public Text DiamondText;
        public Button SpinWatch;
        public Text TimerText;
        /// <summary>
        /// Base price. The nth diamond spin costs n times this value.
        /// </summary>
        public int SpinPrice = 10;
        public Text FreeSpinCount;
        public GameObject TimerObj;
        [Header("Reward")]
        public Button Close;
        
        /// <summary>
        /// Enabled by GetReward and reported back through OnRewardClosed.
        /// </summary>
        public LuckyWheelReward reward;

        /// <summary>
        /// Placement sent when showing the video and matched in OnVideoCompleted, so other rewarded
        /// videos never spin this wheel.
        /// </summary>
        public string VideoSpinID = "VideoSpin";

        /// <summary>
        /// Every write saves CampaignGlobalData immediately, so each decrement or addition triggers
        /// a save.
        /// </summary>
        public int freeSpins
        {
            get { return CampaignGlobalData.LuckyWheelFreeSpins; }
            set
            {
                CampaignGlobalData.LuckyWheelFreeSpins = value;
                CampaignGlobalData.Save();
            }
        }
        /// <summary>
        /// Number of diamond spins bought, which sets the next diamond price.
        /// </summary>
        public int diamondSpins
        {
            get { return CampaignGlobalData.LuckyWheelDiamondsSpin; }
            set
            {
                CampaignGlobalData.LuckyWheelDiamondsSpin = value;
                CampaignGlobalData.Save();
            }
        }

        /// <summary>
        /// Becomes true once a video spin is granted. While it is true, SpinBtnShow keeps the watch
        /// button hidden.
        /// </summary>
        public bool watchSpin
        {
            get { return CampaignGlobalData.LuckyWheelVideoSpin; }
            set
            {
                CampaignGlobalData.LuckyWheelVideoSpin = value;
                CampaignGlobalData.Save();
            }

        }

        #region Events
        private void OnEnable()
        {
            if(SpinFree != null)
            {
                SpinFree.onClick.AddListener(OnFreeSpinClick);
            }
            if(SpinWatch != null)
            {
                SpinWatch.onClick.AddListener(OnWatchSpinClick);
            }
            if(SpinDiamond != null)
            {
                SpinDiamond.onClick.AddListener(OnDiamondSpinClick);
            }
            if(Close != null)
            {
                Close.onClick.AddListener(OnBackClick);
            }

            // The timer reference may be absent, and then no timer listeners are added.
            if(QUAROVIOTimerManager.LuckyWheelTimerRef != null)
            {
                QUAROVIOTimerManager.LuckyWheelTimerRef.OnTimerExpiredSignal.AddListener(TimerEnd);
                QUAROVIOTimerManager.LuckyWheelTimerRef.SignalOnTimeChange.AddListener(TimeUpdate);
            }

            if (AAdsManager.Instance)
            {
                AAdsManager.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
            }
        }




        private void OnDisable()
        {
            if (SpinFree != null)
            {
                SpinFree.onClick.RemoveListener(OnFreeSpinClick);
            }
            if (SpinWatch != null)
            {
                SpinWatch.onClick.RemoveListener(OnWatchSpinClick);
            }
            if (SpinDiamond != null)
            {
                SpinDiamond.onClick.RemoveListener(OnDiamondSpinClick);
            }
            if (Close != null)
            {
                Close.onClick.RemoveListener(OnBackClick);
            }
            if (QUAROVIOTimerManager.LuckyWheelTimerRef != null)
            {
                QUAROVIOTimerManager.LuckyWheelTimerRef.OnTimerExpiredSignal.RemoveListener(TimerEnd);
                QUAROVIOTimerManager.LuckyWheelTimerRef.SignalOnTimeChange.RemoveListener(TimeUpdate);
            }
            if (AAdsManager.Instance)
            {
                AAdsManager.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
            }
        }

        private void OnWatchSpinClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            // With no video ready, the click only plays the sound.
            if (AAdsManager.Instance.IsRewardedVideoReady)
            {
                AAdsManager.Instance.ShowRewardedVideoIfReady(VideoSpinID);
            }
        }

        private void OnDiamondSpinClick()
        {
            // Example: with SpinPrice 10 and diamondSpins 2, the spin costs 30. diamondSpins then
            // becomes 3, so the next spin costs 40.
            int costToSpin = (diamondSpins + 1) * SpinPrice;
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            if (Currency.Instance.Diamonds >= costToSpin)
            {
                Currency.Instance.Diamonds -= costToSpin;
                Currency.Instance.Save();
                diamondSpins++;

                WheelSpin();

            }
            else // buy more diamonds
            {
                // With too few diamonds, logs the shop view with this window's ID and opens the
                // Diamonds tab as a child of this window.
                var windowDetail = WindowManager.GetParentWindowDetail(gameObject);
                GAWrapper.Instance.LogShopScreenShow(NewShopWindowController.Tab.Diamonds.ToString(), windowDetail.WindowId.ToString());
                WindowExt.ShowShop(windowDetail, NewShopWindowController.Tab.Diamonds);
            }
        }

        private void OnVideoCompleted(string locationID, bool completed)
        {
            // Only this placement counts, and an incomplete video grants nothing.
            if (locationID == VideoSpinID)
            {
                if (completed)
                {
                    WheelSpin();
                    // Set after the spin, so the next SpinBtnShow hides the watch button.
                    watchSpin = true;
                }
            }
        }

        private void OnFreeSpinClick()
        {
            // Decrements first. Example: 1 becomes 0, which enters the reset branch. Writing 0
            // through the setter also saves the LuckyWheelReset flag set just before it.
            freeSpins--;
            if(freeSpins <= 0)
            {
                CampaignGlobalData.LuckyWheelReset = true;
                freeSpins = 0;
                // A timer that is already running is left alone rather than restarted.
                if(QUAROVIOTimerManager.LuckyWheelTimerRef.State != TimerController.TimerState.Running)
                {
                    QUAROVIOTimerManager.LuckyWheelTimerRef.StartFreeSpinTimer();
                    CheckTimer();
                }
            }
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            WheelSpin();
        }

        private void WheelSpin()
        {
            // Close stays locked until OnRewardClosed, so the window cannot close mid-spin.
            Close.interactable = false;
            // Hides every spin button and clears _showedBtn for the length of the spin.
            SpinBtnShow(true);
            if(Wheel)
            {
                Wheel.RotateWheel();
            }
        }

        private void OnBackClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            CloseWindow();
        }

        private void TimeUpdate(double time)
        {
            if (TimerText != null)
            {
                TimerText.text = DateTimeHelper.TimeToStringHighest2(time);
            }
        }

        private void TimerEnd()
        {
            // case when timer ends while playing battle and playes hasnt gotten his spins
            if (!btnControl)
            {
                // btnControl is null when the window was opened with a context that is not a
                // LuckyWheelButton.
                LuckyWheelButton.ResetLuckyWheel();
            }
            // Refreshes only if buttons are currently shown. During a spin they stay hidden until
            // the reward closes.
            if(_showedBtn)
            {
                SpinBtnShow();
            }

            CheckTimer();
        }
        #endregion

        #region Job
        protected internal override void PrepareToOpenWindow(object context)
        {
            // The as-cast yields null for any other context, which TimerEnd checks.
            btnControl = context as LuckyWheelButton;
            Wheel.SetUp();
            SpinBtnShow();

            CheckTimer();
        }

        private void CheckTimer()
        {
            // The countdown object shows only while the timer runs, and only when both TimerObj
            // and TimerText are assigned.
            if (QUAROVIOTimerManager.LuckyWheelTimerRef && QUAROVIOTimerManager.LuckyWheelTimerRef.State == TimerController.TimerState.Running)
            {
                if (TimerObj && TimerText)
                {
                    TimerObj.SetActive(true);
                }
            }
            else
            {
                if (TimerObj && TimerText)
                {
                    TimerObj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// True while spin buttons are visible and false during a spin. TimerEnd reads it.
        /// </summary>
        private bool _showedBtn = false;
        private void SpinBtnShow(bool hide=false)
        {
            // All three buttons are hidden first and then re-enabled by state, so stale buttons
            // never remain.
            SpinWatch.gameObject.SetActive(false);
            SpinDiamond.gameObject.SetActive(false);
            SpinFree.gameObject.SetActive(false);
            if (hide)
            {
                _showedBtn = false;
                return;
            }
            // Free spins take precedence: with any left, only the free button shows. Otherwise the
            // diamond button always shows, and the watch button shows only if unused and is
            // clickable only when a video is ready.
            if(freeSpins > 0)
            {
                SpinFree.gameObject.SetActive(true);
                if (FreeSpinCount)
                {
                    FreeSpinCount.text = this.freeSpins.ToString();
                }
            }
            else
            {
                if (!watchSpin)
                {
                    SpinWatch.gameObject.SetActive(true);
                    if (MobileManager.Instance && AAdsManager.Instance && AAdsManager.Instance.IsRewardedVideoReady)
                    {
                        SpinWatch.interactable = true;
                    }
                    else
                    {
                        SpinWatch.interactable = false;
                    }
                }

                SpinDiamond.gameObject.SetActive(true);
                // Same price formula as OnDiamondSpinClick, so the label matches the next charge.
                DiamondText.text = ((diamondSpins + 1) * SpinPrice).ToString();
            }
            _showedBtn = true;
        }

        // gets the currrcy visual data based on the wheelCurrenci enum
        public CurrencyVisual GetVisual(WheelCurrenci type)
        {

            // When a currency icon is found, it replaces the configured image.
            CurrencyVisual visual = currencySetUp.Find(x => x.Type == type);
            Sprite image = null;
            // Wheel types with no currency mapping return Undefined and keep the prefab image.
            var id = GetCurrencyIDfromWheelCurrenci(type);
            if (id != CurrencyID.Undefined)
            {
                image = CurrencyDefIcon(id);
            }
            if(image)
            {
                // if it exists then set to in CurrencyVisual other wise will use the image set in the prefab
                visual.Image = image;
            }
            return visual;
        }

        // sets up the reward popup
        public void GetReward(WheelTileInfo win)
        {

            reward.gameObject.SetActive(true);
            // OnRewardClosed receives the number of extra spins the reward grants.
            reward.SetUp(win, OnRewardClosed);
        }

        private void OnRewardClosed(int addSpins)
        {
            Close.interactable = true;
            // Adds the extra spins through the setter, which saves them.
            freeSpins += addSpins;
            SpinBtnShow();
        }

        public static CurrencyID GetCurrencyIDfromWheelCurrenci(WheelCurrenci WC)
        {
            switch (WC)
            {
                case WheelCurrenci.coin:
                    return CurrencyID.Coins;
                case WheelCurrenci.diamond:
                    return CurrencyID.Diamonds;
                case WheelCurrenci.brick:
                    return CurrencyID.Brick;
                case WheelCurrenci.sheild:
                    return CurrencyID.Shields;
                default:
                    // Any wheel type without a mapping returns Undefined.
                    return CurrencyID.Undefined;
            }
        }

        private Sprite CurrencyDefIcon(CurrencyID currency)
        {
            // Find Currency based of enum
            CurrencyDefinition definition = Currency.Instance.Definitions.List.Find(x => x.ID == currency);

            // Once found send back its asscoiated sprite
            if (definition != null)
            {
                // Returns null when no definition has this ID, and GetVisual then falls back.
                return definition.SmallSprite;
            }
            return null;
        }



        #endregion
        protected internal override void OnWindowOpened()
        {
            base.OnWindowOpened();
        }


        /// <summary>
        /// The lucky wheel button passed when the window was opened.
        /// </summary>
        LuckyWheelButton btnControl;
    }
}
