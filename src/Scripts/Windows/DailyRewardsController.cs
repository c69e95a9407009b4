/*
 * Daily reward window that shows a five-day slice of a thirty-day reward track plus a separate
 * thirtieth-day item, and lets the player claim today's reward directly or through a rewarded
 * video. RefreshRewards builds the slice from DailyRewardsMgr.Claimable and the stored
 * DailyRewardIndex, and runs before each opening and whenever the claimable state changes. While
 * enabled, the window listens to the claim-state and timer signals of DailyRewardsMgr and to the
 * ad manager's video result. The claim and video buttons are hidden while the window prepares to
 * open and appear after their own realtime delays.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts.Utils.Analytics;
using DorlaVia.Adverts;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Scripts.Core.Game;

namespace Assets.Scripts.Windows
{
    public class DailyRewardsController : Extensions.PuppetBaseWindowController
    {
        [Space(10)]
        public RectTransform DailyRewardsRootTransform;

        public DailyRewardItemController NormalDayReward1;
        public DailyRewardItemController NormalDayReward2;
        public DailyRewardItemController NormalDayReward3;
        public DailyRewardItemController NormalDayReward4;
        public DailyRewardItemController NormalDayReward5;
        /// <summary>
        /// Used for any shown day whose number is a multiple of seven (days 7, 14, 21 and 28).
        /// </summary>
        public DailyRewardItemController FifthDayRewardItem;
        /// <summary>
        /// Filled separately from the five-day slice, with reward index 29 (day 30).
        /// </summary>
        public DailyRewardItemController ThirtiethDayRewardItem;

        [Space(10)]
        public RectTransform TodayRectTransform;

        [Space(10)]
        public GameObject TimerGameObject;
        public Text TimerText;

        [Space(10)]
        public Button ClaimButton;
        public Button VideoButton;

        private bool _initialized = false;
        /// <summary>
        /// Location id passed to the ad manager and compared in OnVideoCompleted, so results of
        /// videos shown from other places are ignored.
        /// </summary>
        private const string DailyRewardVideoID = "DailyRewardDouble";

        public float ShowClaimDelay = 3;
        public float ShowVideoDelay = 0.5f;

        private void OnEnable()
        {
            VideoButton.onClick.AddListener(OnVideoClicked);
            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);

            DailyRewardsMgr.OnClaimStateChangeSignal.AddListener(OnClaimableStateChanged);
            DailyRewardsMgr.DailyTimer.SignalOnTimeChange.AddListener(OnTimeChange);

            ClaimButton.onClick.AddListener(OnClaimClicked);

            // The countdown is visible only while nothing can be claimed.
            TimerGameObject.SetActive(!DailyRewardsMgr.Claimable);
        }

        private void OnDisable()
        {
            VideoButton.onClick.RemoveListener(OnVideoClicked);
            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);

            // DailyRewardsMgr can be null here, so unsubscribing from it is guarded.
            if (DailyRewardsMgr != null)
            {
                DailyRewardsMgr.OnClaimStateChangeSignal.RemoveListener(OnClaimableStateChanged);
                DailyRewardsMgr.DailyTimer.SignalOnTimeChange.RemoveListener(OnTimeChange);
            }

            ClaimButton.onClick.RemoveListener(OnClaimClicked);
        }

        private void Start()
        {

        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            RefreshRewards();

            // Hidden after RefreshRewards, which would otherwise show them at once when claimable;
            // OnWindowOpened reveals them after their delays.
            ClaimButton.gameObject.SetActive(false);
            VideoButton.gameObject.SetActive(false);
        }

        protected internal override void OnWindowOpened()
        {
            StartCoroutine(ShowDelayedButton(ClaimButton.gameObject, ShowClaimDelay));
            StartCoroutine(ShowDelayedButton(VideoButton.gameObject, ShowVideoDelay));
        }

        public IEnumerator ShowDelayedButton(GameObject button, float delay)
        {
            // Realtime wait, so the delay still runs out when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(delay);
            button.SetActive(true);
            // The final state follows Claimable at the moment the delay ends, so a reward claimed
            // in the meantime leaves the button hidden.
            button.gameObject.SetActive(DailyRewardsMgr.Claimable);

        }
        public void RefreshRewards()
        {
            // Index of today's slot: the next reward if one can be claimed, otherwise the one last
            // claimed. It is clamped to 0 for a fresh track.
            int currentRewardIndex = DailyRewardsMgr.Claimable ? GlobalData.ApplicationData.DailyRewardIndex : GlobalData.ApplicationData.DailyRewardIndex - 1;

            if (currentRewardIndex < 0)
            {
                currentRewardIndex = 0;
            }

            int firstShowIndex;

            // Example: index 10 gives firstShowIndex 8, showing indices 8 to 12 (days 9 to 13).
            // Index 27 or higher gives 24, showing indices 24 to 28, so 28 is the highest index
            // the loop reads.
            if (currentRewardIndex < 3)
            {
                // show first five
                firstShowIndex = 0;
            }
            else if (currentRewardIndex < 26)
            {
                // show 2 days prior but only within bounds
                firstShowIndex = currentRewardIndex - 2;
            }
            else
            {
                // just show the last five
                firstShowIndex = 24;
            }

            int normalDayCounter = 0;

            DailyRewardItemController todayItem = null;

            for (int i = 0; i < 5; i++)
            {
                int currentDayRewardIndex = firstShowIndex + i;
                CurrencyAmount currentDayReward = DailyRewardsMgr.DailyRewards[currentDayRewardIndex];
                DailyRewardItemController currentDayController;

                // Every seventh day uses the special item. Five consecutive days contain at most
                // one such day, so the ordinary slots used end at four or five. Example:
                // firstShowIndex 3 covers indices 3 to 7; index 6 (day 7) gets FifthDayRewardItem
                // and the other four use NormalDayReward1 to 4.
                if ((currentDayRewardIndex + 1) % 7 == 0)
                {
                    currentDayController = FifthDayRewardItem;
                }
                else
                {
                    currentDayController = GetControllerAt(normalDayCounter);
                    normalDayCounter++;
                }

                currentDayController.gameObject.SetActive(true);
                // Reorders the reused controllers so the layout shows the days in slice order.
                currentDayController.transform.SetSiblingIndex(i);

                // Days before today are Claimed, today is Claimable or Claimed according to the
                // flag, and later days are Disabled. The last argument is the day number, index
                // plus one.
                if (currentDayRewardIndex < currentRewardIndex)
                {
                    currentDayController.SetupReward(DailyRewardItemController.State.Claimed, currentDayReward, currentDayRewardIndex + 1);
                }
                else if (currentDayRewardIndex == currentRewardIndex)
                {
                    if (DailyRewardsMgr.Claimable)
                    {
                        currentDayController.SetupReward(DailyRewardItemController.State.Claimable, currentDayReward, currentDayRewardIndex + 1);
                    }
                    else
                    {
                        currentDayController.SetupReward(DailyRewardItemController.State.Claimed, currentDayReward, currentDayRewardIndex + 1);
                    }

                    todayItem = currentDayController;
                }
                else
                {
                    currentDayController.SetupReward(DailyRewardItemController.State.Disabled, currentDayReward, currentDayRewardIndex + 1);
                }
            }

            // Exactly one of the six slots goes unused: the special item when five ordinary days
            // were shown, otherwise NormalDayReward5.
            if (normalDayCounter >= 5)
            {
                FifthDayRewardItem.gameObject.SetActive(false);
            }
            else
            {
                NormalDayReward5.gameObject.SetActive(false);
            }

            // Index 29 is read directly, so DailyRewards needs at least thirty entries. The
            // thirtieth item becomes today only once the index reaches 29, when all five slice
            // days are already Claimed.
            if (currentRewardIndex < 29)
            {
                ThirtiethDayRewardItem.SetupReward(DailyRewardItemController.State.Disabled, DailyRewardsMgr.DailyRewards[29], 30);
            }
            else
            {
                if (DailyRewardsMgr.Claimable)
                {
                    ThirtiethDayRewardItem.SetupReward(DailyRewardItemController.State.Claimable, DailyRewardsMgr.DailyRewards[29], 30);
                }
                else
                {
                    ThirtiethDayRewardItem.SetupReward(DailyRewardItemController.State.Claimed, DailyRewardsMgr.DailyRewards[29], 30);
                }

                todayItem = ThirtiethDayRewardItem;
            }

            // Set the "TODAY" picker.
            if (TodayRectTransform != null && todayItem != null)
            {
                // Forces the layout to place the reordered items now, so the anchored x read next
                // reflects this refresh rather than the previous one.
                LayoutRebuilder.ForceRebuildLayoutImmediate(DailyRewardsRootTransform);
                TodayRectTransform.anchoredPosition = TodayRectTransform.anchoredPosition.WithX(((RectTransform)todayItem.transform).anchoredPosition.x);
            }

            ClaimButton.gameObject.SetActive(DailyRewardsMgr.Claimable);
            VideoButton.gameObject.SetActive(DailyRewardsMgr.Claimable);
        }


        private DailyRewardItemController GetControllerAt(int index)
        {
            switch (index)
            {
                case 0:
                    return NormalDayReward1;
                case 1:
                    return NormalDayReward2;
                case 2:
                    return NormalDayReward3;
                case 3:
                    return NormalDayReward4;
                default:
                    return NormalDayReward5;
            }
        }

        /// <summary>
        /// Rebuilds the slice and toggles the countdown whenever DailyRewardsMgr reports a change
        /// in the claimable state.
        /// </summary>
        private void OnClaimableStateChanged(bool claimable)
        {
            RefreshRewards();
            TimerGameObject.SetActive(!claimable);
        }

        private void OnTimeChange(double remainingTime)
        {
            if (TimerText != null)
            {
                TimerText.text = DateTimeHelper.TimeToStringHighest2(remainingTime);
            }
        }

        private void OnClaimClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            DailyRewardsMgr.ClaimReward();
        }

        private void OnVideoClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            // A click while no rewarded video is ready does nothing beyond the click sound.
            if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
            {
                Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(DailyRewardVideoID);
            }
        }

        private void OnVideoCompleted(string locationID, bool completed)
        {
            if (locationID == DailyRewardVideoID && completed)
            {
                Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.DoubleDailyReward);

                // Claims with the true flag only for a completed video from this window's
                // location; the plain claim button calls ClaimReward without it.
                DailyRewardsMgr.ClaimReward(true);
            }
        }
    }
}
