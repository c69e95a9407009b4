/*
 * Runs a time-limited offer window for a RewardPack passed in as the open context.
 * PrepareToOpenWindow stores the pack, starts the shared OfferManager countdown if it is not
 * already running, and fills the title, discount label, purchase controls and the two item views.
 * OnEnable subscribes to the timer's tick and state signals and to the buttons, and OnDisable
 * undoes this. A purchase click sets _purchaseMade, then saves and expires the timer.
 * PurchaseCompleted grants currency rewards, records the pack as bought and closes with the pack's
 * after-purchase screen. PurchaseFailed resumes the timer. Timer expiry without a purchase, or a
 * close click, closes with an undefined screen.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Data;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Data.Offers;
using Assets.Scripts.Graphic.Offers;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using UnityEngine.Purchasing;
using Assets.Scripts.Windows.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
    public class SpecialOfferWindowController : PuppetBaseWindowController
    {
        public OfferItem Item1;
        public OfferItem Item2;
        public Localize Title;
        public Text TimeText;
        public Text PercentualDiscount;
        public Button CloseButton;
        public Button PurchaseButton;
        public IAPButton PurchaseIAPButton;
        public I2TermSelector StarterPackTerm;
        public I2TermSelector SpecialOfferTerm;
        /// <summary>
        /// Event ID passed to every PropagateGameEvent call in this window; it is a mutable static,
        /// so a change affects all instances.
        /// </summary>
        public static string SpecialOfferEventID = "SpecialOffer";

        private RewardPack _rewardPack;

        /// <summary>
        /// Set by OnPurchaseClick, so the Expired state it triggers by expiring the timer does not
        /// close the window before PurchaseCompleted runs.
        /// </summary>
        private bool _purchaseMade;

        #region Base
        protected internal override void OnWindowOpened()
        {
            base.OnWindowOpened();

            // Records the app-open count at which the offer was last shown and persists it at
            // once.
            ApplicationData.SpecialOfferLastShown = ApplicationData.AppOpenCount;
            ApplicationDS.Save();

            // send analytics
            if (_rewardPack != null)
            {
                Singleton<GAWrapper>.Instance.LogSpecialOfferShow(_rewardPack.ID);
            }
        }
        #endregion

        #region Unity callbacks
        private void OnEnable()
        {
            // Reset on every enable so a reopened window does not inherit a pending purchase from
            // an earlier showing.
            _purchaseMade = false;
            OfferManager.SpecialOfferTimerRef.SignalOnTimeChange.AddListener(UpdateTimeCounter);
            OfferManager.SpecialOfferTimerRef.SignalOnTimerStateChange.AddListener(OnTimerStateChange);

            if (CloseButton != null)
            {
                CloseButton.onClick.AddListener(OnCloseClick);
            }

            if (PurchaseButton != null)
            {
                PurchaseButton.onClick.AddListener(OnPurchaseClick);
            }
        }

        private void OnDisable()
        {
            if (OfferManager.SpecialOfferTimerRef != null)
            {
                OfferManager.SpecialOfferTimerRef.SignalOnTimeChange.RemoveListener(UpdateTimeCounter);
                OfferManager.SpecialOfferTimerRef.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);
            }

            if (CloseButton != null)
            {
                CloseButton.onClick.RemoveListener(OnCloseClick);
            }
            
            if (PurchaseButton != null)
            {
                PurchaseButton.onClick.RemoveListener(OnPurchaseClick);
                // Purchase controls stay disabled while the window is hidden; FillRewards turns
                // them back on the next time a pack is prepared.
                PurchaseButton.interactable = false;
            }

            if (PurchaseIAPButton != null)
            {
                PurchaseIAPButton.enabled = false;
            }
        }
        #endregion

        #region Purchase
        /// <summary>
        /// Grants whichever of Item1/Item2 have a matching non-null reward slot (index 0 and 1),
        /// adds the pack ID to the bought list and saves. It then reports the pack's
        /// AfterPurchaseReturn screen before closing.
        /// </summary>
        public void PurchaseCompleted(Product product)
        {
            // Analytics
            Singleton<GAWrapper>.Instance.LogSpecialOfferBought(_rewardPack.ID);

            // give items
            if (Item1 != null && _rewardPack.Rewards[0] != null)
            {
                GetReward(Item1);
            }

            if (Item2 != null && _rewardPack.Rewards[1] != null)
            {
                GetReward(Item2);
            }

            // add to list of bought offers
            ApplicationData.BoughtOffersList.Add(_rewardPack.ID);
            ApplicationDS.Save();

            PropagateGameEvent(SpecialOfferEventID, true, ScreenUtils.ToStringID(_rewardPack.AfterPurchaseReturn));

            // closing window
            CloseWindow();
        }

        /// <summary>
        /// Resumes the countdown that OnPurchaseClick saved and expired, so the offer can keep
        /// running when the store reports a failure; the null check guards a missing timer.
        /// </summary>
        public void PurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (OfferManager.SpecialOfferTimerRef != null)
            {
                OfferManager.SpecialOfferTimerRef.ResumeTimer();
            }
        }
        #endregion

        /// <summary>
        /// A non-null context opens the window and must be a RewardPack, or the cast throws
        /// InvalidCastException. A null context asks for the window to be closed, and a running
        /// timer is expired here.
        /// </summary>
        protected internal override void PrepareToOpenWindow(object context)
        {
            if (context != null) // if current - window should be opened
            {
                _rewardPack = (RewardPack)context;

                // A countdown already in progress is kept, so reopening the offer does not restart
                // it at HourDuration.
                if (!Singleton<OfferManager>.Instance.RewardTimerRunning)
                {
                    OfferManager.SpecialOfferTimerRef.RunTimer(_rewardPack.HourDuration, _rewardPack.ID);
                }

                FillRewards();
            }
            else // if window should be closed
            {
                if (Singleton<OfferManager>.Instance.RewardTimerRunning)
                {
                    OfferManager.SpecialOfferTimerRef.ExpireTimer();
                }
            }
        }
        
        #region Button callbacks
        /// <summary>
        /// Only Expired acts: it closes the window unless a purchase is in flight, while the other
        /// known states are ignored and an unknown value throws.
        /// </summary>
        private void OnTimerStateChange(TimerController.TimerState newState)
        {
            switch (newState)
            {
                case TimerController.TimerState.Undefined:
                    break;
                case TimerController.TimerState.NotRunning:
                    break;
                case TimerController.TimerState.Expired:
                    if (!_purchaseMade)
                    {
                        PropagateGameEvent(SpecialOfferEventID, true, ScreenUtils.ToStringID(ScreenID.Undefined));
                        // closing window
                        CloseWindow();
                    }
                    break;
                case TimerController.TimerState.Running:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("newState");
            }
        }

        /// <summary>
        /// Called on each timer tick with the remaining time, formatted by TimeToStringHighest2
        /// into TimeText.
        /// </summary>
        private void UpdateTimeCounter(double remainingTime)
        {
            string timeToString = DateTimeHelper.TimeToStringHighest2(remainingTime);
            TimeText.text = timeToString;
        }
        
        private void OnCloseClick()
        {
            PropagateGameEvent(SpecialOfferEventID, true, ScreenUtils.ToStringID(ScreenID.Undefined));
            // closing window
            CloseWindow();
        }

        /// <summary>
        /// The timer state is saved before expiring it, so PurchaseFailed can resume the countdown
        /// afterwards.
        /// </summary>
        private void OnPurchaseClick()
        {
            _purchaseMade = true;
            OfferManager.SpecialOfferTimerRef.SaveTimerState();
            OfferManager.SpecialOfferTimerRef.ExpireTimer();
        }
        #endregion

        /// <summary>
        /// The title term comes from SpecialOfferTerm for SpecialOffer packs and from
        /// StarterPackTerm for every other pack type.
        /// </summary>
        private void FillRewards()
        {
            if (_rewardPack.Type == RewardPack.RewardPackType.SpecialOffer)
            {
                Title.SetTerm(SpecialOfferTerm.Term);
            }
            else
            {
                Title.SetTerm(StarterPackTerm.Term);
            }
            //purchase button
            PurchaseIAPButton.productId = _rewardPack.ID;
            PurchaseIAPButton.enabled = true;
            PurchaseButton.interactable = true;

            //percentual discount
            if (PercentualDiscount != null)
            {
                // For example, a PercentDiscount of 30 yields "-30%".
                PercentualDiscount.text = "-" + _rewardPack.PercentDiscount + "%";
            }

            //rewards
            if (Item1 != null && _rewardPack.Rewards[0] != null)
            {
                Item1.InitializeItem(_rewardPack.Rewards[0]);
            }

            if (Item2 != null && _rewardPack.Rewards[1] != null)
            {
                Item2.InitializeItem(_rewardPack.Rewards[1]);
            }
        }

        /// <summary>
        /// Only Currency-type items with a non-null Currency change player state here: the amount
        /// is added and the currency store saved immediately.
        /// </summary>
        private void GetReward(OfferItem reward)
        {
            if (reward.ItemRewardType == RewardType.ID.Card)
            {
            }
            else if (reward.ItemRewardType == RewardType.ID.Currency)
            {
                if (reward.Currency != null)
                {
                    Currency.Instance.AddCurrency(reward.Currency);
                    Currency.Instance.Save();
                }
            }
        }
    }
}
