/*
 * Drives two free chest slots backed by two TimerControllers, where each expired timer counts as
 * one chest ready to claim. Awake assigns the fixed timer IDs, and OnEnable subscribes to both
 * timers' state changes and to the open button. Every state change runs UpdateState, which starts
 * idle timers, recolours the chest images, toggles the button and countdown text, and points the
 * countdown at whichever timer is running. Claiming restarts the timers so the chests refill one
 * after the other, and every update or claim raises the static OnFreeChestChange signal.
 */
using Assets.Scripts.Core;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.Utils;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Windows;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Timers
{
    public class FreeChestTimer : MonoBehaviour
    {
        [Header("Usage")]
        public bool OpenShopWindowToClaim = false;

        [Header("References")]
        public Button OpenButton;
        public Text TimerText;
        public ActiveAnimationController ActiveAnimationController;
        public TimerController Timer1;
        public TimerController Timer2;

        [Header("Chest Setup")]
        public ChestID ChestID;
        public ChestSecondaryID SecondaryID;
        public Image Chest1Image;
        public Image Chest2Image;

        public Color InactiveColor = Color.white;

        /// <summary>
        /// Initial wait for the first chest, in seconds; the second chest's first wait is twice
        /// this.
        /// </summary>
        public int TutorialUnlockSeconds = 3600;

        /// <summary>
        /// ConsumedTimersChecker also reads the first ID, and it listens only for that one.
        /// </summary>
        public static string Timer1ID = "FreeChest1";
        public static string Timer2ID = "FreeChest2";

        private static Signal _onFreeChestChange;
        public static Signal OnFreeChestChange
        {
            get
            {
                if (_onFreeChestChange == null)
                {
                    _onFreeChestChange = new Signal();
                }
                return _onFreeChestChange;
            }
        }

        private void Awake()
        {
            // Set in Awake so the IDs are in place before OnEnable calls UpdateState, which may
            // start the timers.
            Timer1.TimerID = Timer1ID;
            Timer2.TimerID = Timer2ID;
        }

        private void OnEnable()
        {
            Timer1.SignalOnTimerStateChange.AddListener(OnTimer1Changed);
            Timer2.SignalOnTimerStateChange.AddListener(OnTimer2Changed);
            OpenButton.onClick.AddListener(OnOpenClicked);

            UpdateState();
        }


        private void OnDisable()
        {
            Timer1.SignalOnTimerStateChange.RemoveListener(OnTimer1Changed);
            Timer2.SignalOnTimerStateChange.RemoveListener(OnTimer2Changed);
            OpenButton.onClick.RemoveListener(OnOpenClicked);
        }

        private void OnTimer1Changed(TimerController.TimerState state)
        {
            UpdateState();
        }

        private void OnTimer2Changed(TimerController.TimerState state)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            Chest chest = SoccerCurrency.SoccerInstance.GetChest(ChestID, SecondaryID);
            // Timers that were never started are started here; with the default of 3600 the chests
            // become ready after one and two hours.
            if (Timer1.State == TimerController.TimerState.NotRunning)
            {
                Timer1.StartTimer(TutorialUnlockSeconds);
            }
            if (Timer2.State == TimerController.TimerState.NotRunning)
            {
                Timer2.StartTimer(TutorialUnlockSeconds * 2);
            }

            // Counts ready chests, 0 to 2, from the expired timers.
            int chestAmount = 0;

            if (Timer1.State == TimerController.TimerState.Expired)
            {
                chestAmount++;
            }
            if (Timer2.State == TimerController.TimerState.Expired)
            {
                chestAmount++;
            }
            if (chestAmount > 0)
            {
                TimerText.gameObject.SetActive(false);
                if (ActiveAnimationController != null)
                    ActiveAnimationController.IsActive = true;
                OpenButton.gameObject.SetActive(true);
                Chest1Image.color = Color.white;
                // One ready chest lights the first image and two light both; which timer expired
                // does not matter.
                if (chestAmount > 1)
                {
                    Chest2Image.color = Color.white;
                }
                else
                {
                    Chest2Image.color = InactiveColor;
                }
            }
            else
            {
                TimerText.gameObject.SetActive(true);
                if (ActiveAnimationController != null)
                    ActiveAnimationController.IsActive = false;
                OpenButton.gameObject.SetActive(false);
                Chest1Image.color = InactiveColor;
                Chest2Image.color = InactiveColor;
            }

            // The countdown follows the running timer, preferring the first. Removing before
            // adding keeps UpdateTime from being subscribed twice, since UpdateState runs on every
            // state change, and the other timer's subscription is dropped.
            if (Timer1.State == TimerController.TimerState.Running)
            {
                Timer1.SignalOnTimeChange.RemoveListener(UpdateTime);
                Timer1.SignalOnTimeChange.AddListener(UpdateTime);
                Timer2.SignalOnTimeChange.RemoveListener(UpdateTime);
            }
            else if (Timer2.State == TimerController.TimerState.Running)
            {
                Timer2.SignalOnTimeChange.RemoveListener(UpdateTime);
                Timer2.SignalOnTimeChange.AddListener(UpdateTime);
                Timer1.SignalOnTimeChange.RemoveListener(UpdateTime);
            }
            else
            {
                Timer1.SignalOnTimeChange.RemoveListener(UpdateTime);
                Timer2.SignalOnTimeChange.RemoveListener(UpdateTime);
            }

            OnFreeChestChange.Dispatch();
        }

        public void UpdateTime(double remainingTime)
        {
            TimerText.text = DateTimeHelper.TimeToStringHighest2(remainingTime);
        }

        public void TutorialOpenChest()
        {
            OnOpenClicked();
        }

        private void OnOpenClicked()
        {
            // The tutorial flag is saved on every click, including the tutorial's own call and the
            // shop route.
            GlobalData.HintsData.Tutorial11Played = true;
            GlobalData.HintsData.Save();
            if (OpenShopWindowToClaim)
            {
                // In shop mode the click only opens the chests tab; no timer is restarted here.
                WindowExt.ShowShop(NewShopWindowController.Tab.Chests);
            }
            else
            {
                Chest chestWon = SoccerCurrency.SoccerInstance.GetChest(ChestID, SecondaryID);
                // Claiming through the second timer leaves the first still expired, so one chest
                // stays ready while the second refills over the chest's unlock time.
                if (Timer2.State == TimerController.TimerState.Expired)
                {
                    Timer2.StartTimer(chestWon.UnlockSeconds);
                    Singleton<WindowManager>.Instance.OpenWindow(
                        WindowID.ClaimBriefcaseWindow, null, new ChestFullID(chestWon.ChestID, chestWon.SecondaryID),
                        null, null);
                }
                else if (Timer1.State == TimerController.TimerState.Expired)
                {
                    // Claiming through the first timer shifts the queue: the first timer takes
                    // over the second's remaining time, and the second waits a full unlock period
                    // beyond that. Example: 1800 s left and an unlock time of 3600 s give expiries
                    // at 1800 s and 5400 s.
                    double timer2RemainingTime = Timer2.GetRemainingTimeInSeconds();
                    Timer1.StartTimer(timer2RemainingTime);
                    Timer2.StartTimer(chestWon.UnlockSeconds + timer2RemainingTime);

                    Singleton<WindowManager>.Instance.OpenWindow(
                        WindowID.ClaimBriefcaseWindow, null, new ChestFullID(chestWon.ChestID, chestWon.SecondaryID),
                        null, null);
                }
                // Raised even when neither timer had expired and nothing was claimed.
                OnFreeChestChange.Dispatch();
            }
        }
    }
}
