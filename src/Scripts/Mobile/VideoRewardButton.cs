/*
 * Offers a rewarded video and, after a completed view, grants a currency reward and swaps the
 * button for a currency display. OnEnable subscribes to button clicks, availability changes and
 * video results. A click plays a video under this instance's own location ID. A completed result
 * with that ID runs OnRewarded, sets _rewarded and calls UpdateVideoButton. _rewarded stays set
 * until ActivateIfReady(true) clears it.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Data;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Objects.LeveledCards;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Mobile
{
    public class VideoRewardButton : MonoBehaviour
    {
        /// <summary>
        /// When true, availability changes can switch the whole object on or off. When false, only
        /// ActivateIfReady does that.
        /// </summary>
        public bool AutoActivateSelfAllowed;
        public CurrencyDisplay CurrencyDisplay;
        public Button VideoButton;
        public MultiReward MultiReward;
        public string DefaultMultirewardID;

        /// <summary>
        /// Location ID passed to the ads manager, so OnVideoCompleted can pick out results for this
        /// instance.
        /// </summary>
        private string _rewardBonusVideoID;
        /// <summary>
        /// Set after a completed view. It keeps the object visible with the currency display even
        /// when no video is ready.
        /// </summary>
        private bool _rewarded;


        private void Awake()
        {
            // Random.Range on ints excludes the upper bound, so the suffix runs from 0 to 99999,
            // e.g. "rewardBonus4271".
            _rewardBonusVideoID = "rewardBonus" + Random.Range(0, 100000);
        }

        private void OnEnable()
        {
            VideoButton.onClick.AddListener(OnVideoClicked);
            Singleton<AAdsManager>.Instance.OnRewardedVideoAvailabilityChangeSignal.AddListener(OnVideoLoaded);
            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
        }


        private void OnDisable()
        {
            VideoButton.onClick.RemoveListener(OnVideoClicked);
            Singleton<AAdsManager>.Instance.OnRewardedVideoAvailabilityChangeSignal.RemoveListener(OnVideoLoaded);
            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
        }

        /// <summary>
        /// Passing reset true clears the earned reward, so the video button shows again. The
        /// object's active state is always recomputed here.
        /// </summary>
        public virtual void ActivateIfReady(bool reset)
        {
            if (reset)
            {
                _rewarded = false;
            }

            UpdateVideoButton(true);
        }

        public void SetInteractable(bool value)
        {
            if (VideoButton != null)
            {
                VideoButton.interactable = value;
            }
        }

        /// <summary>
        /// Same condition UpdateVideoButton uses to keep the object active.
        /// </summary>
        public virtual bool CanBeActivated()
        {
            return Singleton<AAdsManager>.Instance.IsRewardedVideoReady || _rewarded;
        }

        private void OnVideoClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
            {
                Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(_rewardBonusVideoID);
            }
        }

        /// <summary>
        /// The availability flag is not used. UpdateVideoButton reads readiness itself.
        /// </summary>
        private void OnVideoLoaded(bool available)
        {
            UpdateVideoButton();
        }

        /// <summary>
        /// Shows exactly one of VideoButton and CurrencyDisplay. Example: _rewarded true and no
        /// video ready keeps the object active and shows the currency.
        /// </summary>
        private void UpdateVideoButton(bool selfActivate = false)
        {
            //显示广告按钮
            if (selfActivate || AutoActivateSelfAllowed)
            {
                gameObject.SetActive(Singleton<AAdsManager>.Instance.IsRewardedVideoReady || _rewarded);
            }

            // Checked after the possible SetActive(false), so a hidden object skips the child
            // toggles.
            if (gameObject.activeSelf)
            {
                if (_rewarded)
                {
                    VideoButton.gameObject.SetActive(false);
                    CurrencyDisplay.gameObject.SetActive(true);
                }
                else
                {
                    VideoButton.gameObject.SetActive(true);
                    CurrencyDisplay.gameObject.SetActive(false);
                }
            }
        }

        private void OnVideoCompleted(string locationID, bool completed)
        {
            //判断获取广告，这个button是否是自己？
            if (locationID == _rewardBonusVideoID && completed)
            {
                OnRewarded();
                // Set before UpdateVideoButton, so the refresh switches to the currency display.
                _rewarded = true;
                UpdateVideoButton();
            }
        }

        /// <summary>
        /// Virtual hook. With no MultiReward nothing is granted, yet the caller still marks the
        /// button as rewarded.
        /// </summary>
        protected virtual void OnRewarded()
        {
            if (MultiReward == null)
            {
                return;
            }

            List<CurrencyAmount> currencies = new List<CurrencyAmount>();
            List<CardAmount> cards = new List<CardAmount>();

            MultiReward.ConditionalReward.GenerateRewards(ref currencies, ref cards, true);

            // Only the first generated currency entry is added, saved and shown. The cards list is
            // not applied here.
            if (currencies.Count > 0)
            {
                Currency.Instance.AddCurrency(currencies[0]);
                Currency.Instance.Save();
                CurrencyDisplay.SetCurrency(currencies[0]);
            }
        }
    }
}
