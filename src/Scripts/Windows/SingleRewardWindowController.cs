/*
 * Shows a free coin or diamond reward and grants it on Claim, or grants twice the amount after a
 * completed rewarded video. PrepareToOpenWindow stores the CurrencyAmount context, shows it and
 * picks the main sprite by currency. Both paths add the currency, raise the game event named by
 * GameEventID and close the window. The video button and its ad result listener are optional: they
 * are wired only when DoubleRewardButton is set, and the ad listener only when the mobile manager
 * exists.
 */
using Assets.Scripts.Core;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Mobile;
using Assets.Scripts.Utils;
using DorlaVia.Adverts;
using Assets.Scripts.Windows.Extensions;
using UnityEngine.UI;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using UnityEngine;

namespace Assets.Scripts.Windows
{
    public class SingleRewardWindowController : PuppetBaseWindowController
    {
        [Space(5)]
        public static string GameEventID = "IDfreeOffer";

        [Space(10)]
        public Sprite CoinsMainSprite;
        public Sprite DiamondsMainSprite;

        [Space(5)]
        public Button ClaimButton;
        public Button DoubleRewardButton;

        public Image MainImage;
        public CurrencyDisplay CurrencyDisplay;

        private CurrencyAmount _currencyAmount;

        /// <summary>
        /// Ad location ID; OnVideoCompleted pays out only for results carrying this ID.
        /// </summary>
        private const string FreeOfferVideoID = "freeOffer";

        private void OnEnable()
        {
            ClaimButton.onClick.AddListener(OnClick);
            if (DoubleRewardButton != null)
            {
                DoubleRewardButton.onClick.AddListener(OnVideoClicked);

                // The add and remove checks are identical, so the ad listener is removed in
                // OnDisable exactly when it was added here.
                if (Singleton<MobileManager>.Instance != null)
                {
                    Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
                }
            }
        }

        private void OnDisable()
        {
            ClaimButton.onClick.RemoveListener(OnClick);

            if (DoubleRewardButton != null)
            {
                DoubleRewardButton.onClick.RemoveListener(OnVideoClicked);

                if (Singleton<MobileManager>.Instance != null)
                {
                    Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
                }
            }
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // The amount is stored even when no display is set, so Claim can still grant it.
            _currencyAmount = (CurrencyAmount)context;

            if (_currencyAmount != null && CurrencyDisplay != null)
            {
                CurrencyDisplay.SetCurrency(_currencyAmount);

                if (MainImage != null)
                {
                    // Only coins and diamonds have sprites here; any other currency keeps the
                    // image's current sprite.
                    if (_currencyAmount.ID == CurrencyID.Coins)
                    {
                        MainImage.sprite = CoinsMainSprite;
                    }
                    else if (_currencyAmount.ID == CurrencyID.Diamonds)
                    {
                        MainImage.sprite = DiamondsMainSprite;
                    }
                }
            }
        }

        private void OnClick()
        {
            // Claim grants the amount exactly as passed in as context; a later video result can no
            // longer pay out once the window is closed.
            Currency.Instance.AddCurrency(_currencyAmount, true);

            PropagateGameEvent(GameEventID, true);

            CloseWindow();
        }

        private void OnVideoClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);

            if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
            {
                Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(FreeOfferVideoID);
            }
        }

        private void OnVideoCompleted(string locationID, bool completed)
        {
            Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.FreeOfferDouble);

            if (locationID == FreeOfferVideoID)
            {
                if (completed)
                {
                    // For example 50 coins becomes 100 coins, granted instead of the claimed
                    // amount, not on top of it.
                    var doubledReward = new CurrencyAmount(_currencyAmount.ID, _currencyAmount.Value * 2);
                    Currency.Instance.AddCurrency(doubledReward, true);

                    PropagateGameEvent(GameEventID, true);

                    CloseWindow();
                }
            }
        }
    }
}
