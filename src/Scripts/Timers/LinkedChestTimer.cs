/*
 * Drives one chest slot's view from a group timer and from this slot's saved chest data. Each
 * trigger (enabling, a timer state change, a change to the slot's data) goes through UpdateGraphic
 * or OnTimerStateChange, and every one rebuilds the whole view from the current timer state. The
 * timer's parameter names the slot it is counting for. Only the view whose UniqueID matches that
 * parameter shows the countdown, Skip or Claim; other views just show their chest. The button
 * handlers start the timer, open the speedup window, or clear an expired timer and open the claim
 * window for this slot.
 */
using Assets.Scripts.Core.Utils;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic;
using Assets.Scripts.Windows;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core;
using Assets.Scripts.Objects.Buldings;
using Assets.Scripts.Objects.Chests;
using System;
using Assets.Scripts.Screens.StadiumScreen;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Timers
{
    /// <summary>
    /// Controls a UI element representing a chest slot with a linked timer.
    /// </summary>
    public class LinkedChestTimer : MonoBehaviour
    {
        [Header("Buttons")]
        public Button OpenButton;
        public Button SkipButton;
        public Button ClaimButton;

        [Header("Animation")]
        public ActiveAnimationController ActiveAnimationController;
        public ChestSlotAnimation ChestSlotAnimation;

        [Header("Chest")]
        public GameObject EmptyChestGO;
        public GameObject ChestGO;
        public Image ChestImage;

        [Header("Chest Timer Setup")]
        public TimerController GroupTimer;
        public Text TimerText;
        public string UniqueID;

        /// <summary>
        /// Slot numbers are 1-based and capped at the slot count. The same index reads this slot's
        /// data and is passed to the speedup and claim windows.
        /// </summary>
        [Range(1, TruhlaSO.NumOfSlots)] public int SlotIndex = 1;

        /// <summary>
        /// Subscribes to the buttons, the timer's state changes and this slot's data changes, then
        /// applies the current state at once so the view is right before any event arrives.
        /// </summary>
        void OnEnable()
        {
            OpenButton.onClick.AddListener(OnOpenClicked);
            SkipButton.onClick.AddListener(OnSkipClicked);
            ClaimButton.onClick.AddListener(OnClaimClicked);

            GroupTimer.SignalOnTimerStateChange.AddListener(OnTimerStateChange);
            GlobalData.TruhlyData.GetTruhla(SlotIndex).OnChangedSignal.AddListener(OnTruhlaDataChanged);

            UpdateGraphic();
        }

        /// <summary>
        /// Undoes each OnEnable subscription, plus the per-tick OnTimeUpdate listener that the
        /// Running case may have added. The null checks skip fields whose Unity objects are already
        /// destroyed, which can happen while a scene is torn down.
        /// </summary>
        void OnDisable()
        {
            if (GroupTimer != null)
            {
                GroupTimer.SignalOnTimerStateChange.RemoveListener(OnTimerStateChange);
                GroupTimer.SignalOnTimeChange.RemoveListener(OnTimeUpdate);
            }
            
            if (OpenButton != null)
            {
                OpenButton.onClick.RemoveListener(OnOpenClicked);
            }
            
            if (SkipButton != null)
            {
                SkipButton.onClick.RemoveListener(OnSkipClicked);
            }
            
            if (ClaimButton != null)
            {
                ClaimButton.onClick.RemoveListener(OnClaimClicked);
            }

            GlobalData.TruhlyData.GetTruhla(SlotIndex).OnChangedSignal.RemoveListener(OnTruhlaDataChanged);
        }

        void OnTruhlaDataChanged(Truhla truhla)
        {
            // When truhla changes, update the graphics appropriately, so we don't have to keep track of those changes ourselves.
            UpdateGraphic();
        }

        void UpdateGraphic()
        {
            // This will forcefully re-apply the current state.
            OnTimerStateChange(GroupTimer.State);
        }

        /// <summary>
        /// Sets the visible parts from the timer state and this slot's chest data. Each branch sets
        /// every element it handles, so calling it again with the same state and data gives the
        /// same view.
        /// </summary>
        void OnTimerStateChange(TimerController.TimerState newState)
        {
            Truhla truhla = GlobalData.TruhlyData.GetTruhla(SlotIndex);

            switch (newState)
            {
                case TimerController.TimerState.Undefined:
                    // Show an empty chest
                    TimerText.gameObject.SetActive(false);
                    OpenButton.gameObject.SetActive(false);
                    SkipButton.gameObject.SetActive(false);
                    ClaimButton.gameObject.SetActive(false);
                    ChestGO.gameObject.SetActive(false);
                    EmptyChestGO.gameObject.SetActive(true);

                    // ActiveAnimationController is optional, so every branch null-checks it before
                    // toggling the highlight.
                    if (ActiveAnimationController != null)
                    {
                        ActiveAnimationController.IsActive = false;
                    }

                    break;

                case TimerController.TimerState.NotRunning:
                    // Show a closed chest if it exists, otherwise an empty chest
                    if (truhla.ChestID != ChestID.Undefined)
                    {
                        // With nothing counting yet, the slot offers Open and shows the chest's
                        // full UnlockSeconds, formatted by TimeToStringHighest2, as a preview of
                        // the wait.
                        Chest chest = SoccerCurrency.SoccerInstance.GetChest(truhla.ChestID, truhla.ChestSecondaryID);
                        
                        ChestGO.gameObject.SetActive(true);
                        EmptyChestGO.gameObject.SetActive(false);
                        ChestImage.sprite = chest.ChestClosedIcon;
                        ShowNewChestAnim(truhla, chest);

                        OpenButton.gameObject.SetActive(true);

                        if (ActiveAnimationController != null)
                        {
                            ActiveAnimationController.IsActive = true;
                        }
                        
                        TimerText.gameObject.SetActive(true);
                        TimerText.text = DateTimeHelper.TimeToStringHighest2(chest.UnlockSeconds);
                    }
                    else
                    {
                        ChestGO.gameObject.SetActive(false);
                        EmptyChestGO.gameObject.SetActive(true);
                        OpenButton.gameObject.SetActive(false);

                        if (ActiveAnimationController != null)
                        {
                            ActiveAnimationController.IsActive = false;
                        }
                        
                        TimerText.gameObject.SetActive(false);
                    }

                    SkipButton.gameObject.SetActive(false);
                    ClaimButton.gameObject.SetActive(false);
                    break;

                case TimerController.TimerState.Running:
                    // Show a closed chest
                    if (truhla.ChestID != ChestID.Undefined)
                    {
                        Chest chest = SoccerCurrency.SoccerInstance.GetChest(truhla.ChestID, truhla.ChestSecondaryID);

                        ChestGO.gameObject.SetActive(true);
                        EmptyChestGO.gameObject.SetActive(false);
                        ChestImage.sprite = chest.ChestClosedIcon;
                    }
                    else
                    {
                        ChestGO.gameObject.SetActive(false);
                        EmptyChestGO.gameObject.SetActive(true);
                    }

                    // Only the slot the timer is counting for (TimerParam equal to this UniqueID)
                    // gets the countdown and Skip. Every other slot hides Open, Skip and Claim, so
                    // no second chest can be opened from these views while the timer runs.
                    if (UniqueID == GroupTimer.TimerParam)
                    {
                        TimerText.gameObject.SetActive(true);
                        OpenButton.gameObject.SetActive(false);
                        SkipButton.gameObject.SetActive(true);
                        ClaimButton.gameObject.SetActive(false);

                        // Subscribes to per-tick updates, then pushes the current remaining time
                        // right away so the text is not stale until the next tick. The Expired
                        // case and OnDisable remove this listener.
                        GroupTimer.SignalOnTimeChange.AddListener(OnTimeUpdate);
                        OnTimeUpdate(GroupTimer.GetRemainingTimeInSeconds());
                    }
                    else
                    {
                        TimerText.gameObject.SetActive(false);
                        OpenButton.gameObject.SetActive(false);
                        SkipButton.gameObject.SetActive(false);
                        ClaimButton.gameObject.SetActive(false);

                        Chest chest = SoccerCurrency.SoccerInstance.GetChest(truhla.ChestID, truhla.ChestSecondaryID);

                        ShowNewChestAnim(truhla, chest);
                    }
                    

                    // In Running the highlight animation is off for every slot, linked or not.
                    if (ActiveAnimationController != null)
                    {
                        ActiveAnimationController.IsActive = false;
                    }

                    break;

                case TimerController.TimerState.Expired:
                    // Show a closed chest if it exists with a claim button

                    // If the timer is not linked to a slot yet, link it to the first occupied one
                    if (GroupTimer.TimerParam != "slot1" && 
                        GroupTimer.TimerParam != "slot2" &&
                        GroupTimer.TimerParam != "slot3" && 
                        GroupTimer.TimerParam != "slot4")
                    {
                        int firstOccupiedSlot = GlobalData.TruhlyData.GetIndexOfFirstOccupiedSlot();

                        // Only when some slot holds a chest
                        if (firstOccupiedSlot > 0)
                        {
                            GroupTimer.StartTimer(0f, "slot" + firstOccupiedSlot);
                            GroupTimer.ExpireTimer();
                        }
                    }

                    if (truhla.ChestID != ChestID.Undefined)
                    {
                        Chest chest = SoccerCurrency.SoccerInstance.GetChest(truhla.ChestID, truhla.ChestSecondaryID);

                        ChestGO.gameObject.SetActive(true);
                        EmptyChestGO.gameObject.SetActive(false);
                        ChestImage.sprite = chest.ChestClosedIcon;
                    }
                    else
                    {
                        ChestGO.gameObject.SetActive(false);
                        EmptyChestGO.gameObject.SetActive(true);
                    }

                    // The linked slot swaps to Claim, stops listening to ticks and turns the
                    // highlight on. All other slots hide their buttons and highlight.
                    if (UniqueID == GroupTimer.TimerParam)
                    {
                        TimerText.gameObject.SetActive(false);
                        OpenButton.gameObject.SetActive(false);
                        SkipButton.gameObject.SetActive(false);
                        ClaimButton.gameObject.SetActive(true);

                        GroupTimer.SignalOnTimeChange.RemoveListener(OnTimeUpdate);
                        
                        if (ActiveAnimationController != null)
                        {
                            ActiveAnimationController.IsActive = true;
                        }
                    }
                    else
                    {
                        TimerText.gameObject.SetActive(false);
                        OpenButton.gameObject.SetActive(false);
                        SkipButton.gameObject.SetActive(false);
                        ClaimButton.gameObject.SetActive(false);

                        if (ActiveAnimationController != null)
                        {
                            ActiveAnimationController.IsActive = false;
                        }
                    }

                    break;

                default:
                    // Any enum value not listed above throws.
                    throw new ArgumentOutOfRangeException("newState");
            }
        }

        /// <summary>
        /// Plays the new-chest animation once per chest: the flag is cleared before animating, so
        /// later refreshes of the same chest skip it. With no ChestSlotAnimation assigned, the flag
        /// stays set.
        /// </summary>
        private void ShowNewChestAnim(Truhla truhla, Chest chest)
        {
            if (truhla.NewFlag && ChestSlotAnimation != null)
            {
                truhla.NewFlag = false;
                ChestSlotAnimation.gameObject.SetActive(true);

                ChestSlotAnimation.Animate(chest.ChestClosedIcon);
            }
        }

        /// <summary>
        /// Called from the timer's tick signal; turns the remaining seconds into the countdown
        /// text.
        /// </summary>
        void OnTimeUpdate(double remainingTime)
        {
            TimerText.text = DateTimeHelper.TimeToStringHighest2(remainingTime);
        }

        void OnOpenClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            Truhla truhla = GlobalData.TruhlyData.GetTruhla(SlotIndex);
            Chest chest = SoccerCurrency.SoccerInstance.GetChest(truhla.ChestID, truhla.ChestSecondaryID);

            // The UniqueID passed as the timer parameter is what the state switch compares to
            // decide which slot shows the countdown and Skip.
            GroupTimer.StartTimer((float)chest.UnlockSeconds, UniqueID);

            // The hint flag is set and saved only the first time any chest is opened.
            if (!GlobalData.HintsData.BriefcaseUnlocked)
            {
                GlobalData.HintsData.BriefcaseUnlocked = true;
                GlobalData.HintsDS.Save();
            }
        }

        void OnSkipClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // Opens the speedup window with this slot and the group timer's ID, then listens for
            // that window closing.
            WindowDetail speedupWindowDetail = Singleton<WindowManager>.Instance.OpenWindow(WindowID.BriefcaseSpeedup, null, ChestSlotSpeedupSetup.GetNew(SlotIndex, GroupTimer.TimerID, true));
            speedupWindowDetail.OnClosed += OnSpeedupWndClosed;
        }

        private void OnSpeedupWndClosed(WindowDetail speedupWindowDetail, object result)
        {
            // Unsubscribes first, so each opened window reaches this handler only once.
            speedupWindowDetail.OnClosed -= OnSpeedupWndClosed;

            if (result is ChestSlotSpeedupResult)
            {
                // The claim window opens only when the result is a ChestSlotSpeedupResult and the
                // timer has already expired. The expired timer is cleared first. Any other result,
                // or a timer still running, changes nothing here.
                if (GroupTimer.State == TimerController.TimerState.Expired)
                {
                    GroupTimer.RemoveExpiredTimer();
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.ClaimBriefcaseWindow, null, SlotIndex);
                }
            }
        }

        void OnClaimClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // Clears the expired group timer before opening this slot's claim window.
            GroupTimer.RemoveExpiredTimer();
            
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.ClaimBriefcaseWindow, null, SlotIndex);
        }
    }
}
