/*
 * Mystery box window: the Watch button asks the ad manager to show a rewarded video under this
 * window's own location ID. The result comes back through the ad manager's result signal, which
 * the window listens to only while enabled. A completed video for that ID grants a random entry of
 * PossibleRewards, saves currency and app data, swaps the Watch button for the reward panel and
 * raises the static OnMysteryAdWatched. PrepareToOpenWindow returns the window to the closed-box
 * state on each opening.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using DorlaVia.Adverts;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
    /// <summary>
    /// Mystery box: a completed rewarded video opens the box, which gives one of the possible
    /// rewards at random.
    /// </summary>
    public class MysteryBoxWindowController : PuppetBaseWindowController
    {
        [Space(10)]
        public CurrencyAmount[] PossibleRewards;

        [Space(5)]
        public Button WatchButton;
        public Button CloseButton;
        public GameObject RewardPanel;
        public CurrencyDisplay RewardDisplay;

        /// <summary>
        /// The ID tags the request and also filters results: the result signal is shared, so
        /// results for any other location ID are ignored here.
        /// </summary>
        private const string MysteryVideoID = "mysteryBox";

        private static Signal _onMysteryAdWatched;
        public static Signal OnMysteryAdWatched
        {
            // Static and created on first read, so listeners can subscribe before any window
            // instance exists and stay subscribed across instances.
            get { return _onMysteryAdWatched ?? (_onMysteryAdWatched = new Signal()); }
        }

        private void OnEnable()
        {
            WatchButton.onClick.AddListener(OnWatchClicked);
            CloseButton.onClick.AddListener(OnCloseClicked);

            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
        }

        private void OnDisable()
        {
            WatchButton.onClick.RemoveListener(OnWatchClicked);
            CloseButton.onClick.RemoveListener(OnCloseClicked);

            // Guarded so disabling still completes when no ad manager instance is left to
            // unsubscribe from.
            if (Singleton<AAdsManager>.Instance != null)
            {
                Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
            }
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // Every opening starts with a closed box.
            WatchButton.gameObject.SetActive(true);
            if (RewardPanel != null)
            {
                RewardPanel.SetActive(false);
            }
        }

        private void OnWatchClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);

            // When no video is ready, the click only plays the sound.
            if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
            {
                Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(MysteryVideoID);
            }
        }

        private void OnVideoCompleted(string locationID, bool completed)
        {
            if (locationID != MysteryVideoID || !completed)
                return;

            Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.MysteryBoxAd);

            // The integer Random.Range excludes its upper bound, so with 4 rewards the index is 0
            // to 3, each equally likely; PossibleRewards must not be empty.
            var reward = PossibleRewards[Random.Range(0, PossibleRewards.Length)];
            Currency.Instance.AddCurrency(reward, true);
            Currency.Instance.Save();

            // The watch is recorded against this app open, which hides the button's alert until
            // the next one.
            GlobalData.ApplicationData.MysteryVideoLastWatch = GlobalData.ApplicationData.AppOpenCount;
            GlobalData.ApplicationData.MysteryVideoWatchCount++;
            GlobalData.ApplicationData.MysteryCratesOpened++;
            // One save after all three fields change, so they are stored together.
            GlobalData.ApplicationDS.Save();

            WatchButton.gameObject.SetActive(false);
            if (RewardDisplay != null)
            {
                RewardDisplay.SetCurrency(reward);
            }
            if (RewardPanel != null)
            {
                RewardPanel.SetActive(true);
            }

            // Raised last, once the reward is saved and shown.
            OnMysteryAdWatched.Dispatch();
        }

        private void OnCloseClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);
            CloseWindow();
        }
    }
}
