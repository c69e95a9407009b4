/*
 * Runs a pop-up that sells one bundle of items, either for coins or diamonds or in chunks by
 * watching rewarded videos. PrepareToOpenWindow takes a SingleOfferData, works out the total price
 * from the tier costs set in the inspector, and fills in the displays. Clicking Buy either opens
 * the shop when the balance is too low or swaps the price for the items and saves. Each completed
 * video grants up to MaxItemsForVideoAd items, shrinks the remaining offer and re-runs
 * PrepareToOpenWindow, so price and displays follow the smaller bundle. Button and ad listeners
 * exist only while the window is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Data;
using Assets.Scripts.Windows.Extensions;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Utils;
using Assets.Scripts.Mobile;
using Assets.Scripts.Utils.Analytics;
using DorlaVia.Adverts;

namespace Assets.Scripts.Windows
{
    public class SingleOfferWindowController : PuppetBaseWindowController
    {
        [Space(10)]
        public SingleOfferData OfferSetup;
        /// <summary>
        /// Total price for the current offer, filled in by PrepareToOpenWindow and read by
        /// OnBuyClicked; null when the item has no priced tier.
        /// </summary>
        public CurrencyAmount Price;

        // UI Elements
        [Space(10)]
        public CurrencyDisplay OfferDisplay;
        public CurrencyDisplay PriceDisplay;
        public CurrencyDisplay VideoButtonDisplay;
        public Button BuyButton;
        public Button VideoButton;
        public Button CloseButton;

        [Header("Single Offer Settings")]
        public CurrencyAmount BasicItemsCost;
        public CurrencyAmount RareItemsCost;
        public CurrencyAmount LegendaryItemsCost;

        /// <summary>
        /// Fixed prices for a whole BrfCs bundle; these are returned as they are, without
        /// multiplying by the item count.
        /// </summary>
        public CurrencyAmount BasicBrfCsCost;
        public CurrencyAmount RareBrfCsCost;
        public CurrencyAmount LegendaryBrfCsCost;

        /// <summary>
        /// Ad location ID passed to ShowRewardedVideoIfReady; OnVideoCompleted compares results
        /// against it so videos shown by other windows grant nothing here.
        /// </summary>
        private const string SinglelOfferVideoID = "singleOffer";

        /// <summary>
        /// Items granted per completed video; offers larger than this are paid out over several
        /// videos.
        /// </summary>
        public int MaxItemsForVideoAd = 3;

        /// <summary>
        /// Handlers are added here and removed in OnDisable, so each opening has exactly one
        /// subscription and a hidden window does not react to ad results.
        /// </summary>
        private void OnEnable()
        {
            BuyButton.onClick.AddListener(OnBuyClicked);
            CloseButton.onClick.AddListener(OnCloseClicked);
            VideoButton.onClick.AddListener(OnVideoClicked);

            Singleton<AAdsManager>.Instance.OnRewardedVideoAvailabilityChangeSignal.AddListener(OnVideoLoaded);
            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.AddListener(OnVideoCompleted);
        }

        private void OnDisable()
        {
            // PrepareToOpenWindow may hide the video and buy buttons, so they are shown again here
            // and each opening starts with them visible.
            VideoButton.gameObject.SetActive(true);
            BuyButton.gameObject.SetActive(true);
            BuyButton.onClick.RemoveListener(OnBuyClicked);
            CloseButton.onClick.RemoveListener(OnCloseClicked);
            VideoButton.onClick.RemoveListener(OnVideoClicked);

            Singleton<AAdsManager>.Instance.OnRewardedVideoAvailabilityChangeSignal.RemoveListener(OnVideoLoaded);
            Singleton<AAdsManager>.Instance.OnRewardedVideoResultSignal.RemoveListener(OnVideoCompleted);
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            // A context of any other type throws on this cast.
            OfferSetup = (SingleOfferData)context;

            if (OfferSetup != null)
            {
                Price = ComputeSingleOfferPrice(OfferSetup.Offer);
                // With no price the displays keep whatever they showed before, and OnBuyClicked
                // does nothing.
                if (Price == null) return;
                
                OfferDisplay.SetCurrency(OfferSetup.Offer);
                PriceDisplay.SetCurrency(Price);

                if (OfferSetup.VideoEnabled)
                    UpdateVideoButton();
                else
                    VideoButton.gameObject.SetActive(false);
            }
            else
            {
                VideoButton.gameObject.SetActive(false);
                // With no offer nothing can be bought; both buttons stay hidden until OnDisable
                // shows them again.
                BuyButton.gameObject.SetActive(false);

            }
           
        }
         
        private void OnBuyClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);

            // use precomputed price
            if (Price == null) return;
            // Compares against the balance in the price's own currency, so a diamond price is
            // checked only against diamonds.
            if (Price.Value > Currency.Instance.GetCurrency(Price.ID))
            {
                // open shop
                var t = Price.ID == CurrencyID.Diamonds ?
                    NewShopWindowController.Tab.Diamonds : NewShopWindowController.Tab.Coins;

                Singleton<GAWrapper>.Instance.LogShopScreenShow(t.ToString(), GetOpenedWindowDetail().WindowId.ToString());
                WindowExt.ShowShop(GetOpenedWindowDetail(), t);
            }
            else
            {
                // buy single offer items
                Singleton<GAWrapper>.Instance.LogSingleOfferClicked(CurrencyUtils.IDToSaveID(OfferSetup.Offer.ID), CurrencyUtils.IDToSaveID(Price.ID), (int)Price.Value);

                // Items are added and the price taken in one step, then saved once, so a closed
                // app cannot keep one side of the trade without the other.
                Currency.Instance.AddCurrency(OfferSetup.Offer);
                Currency.Instance.SpendCurrency(Price);

                Currency.Instance.Save();

                // close single offer window 
                CloseWindow();
            }
        }

        /// <summary>
        /// Maps the item to its tier and multiplies the tier cost by the count; for example a basic
        /// cost of 10 diamonds and an offer of 4 items gives 40 diamonds. Items outside these
        /// cases, or a tier with an Undefined cost, give null.
        /// </summary>
        private CurrencyAmount ComputeSingleOfferPrice(CurrencyAmount itemsToBuy)
        {
            switch (itemsToBuy.ID)
            {
                case CurrencyID.Dumb1:
                case CurrencyID.Spring1:
                case CurrencyID.Wing1:
                case CurrencyID.Brick:
                    if (BasicItemsCost.ID != CurrencyID.Undefined)
                        return new CurrencyAmount(BasicItemsCost.ID, BasicItemsCost.Value * itemsToBuy.Value);
                    break;
                case CurrencyID.Dumb2:
                case CurrencyID.Spring2:
                case CurrencyID.Wing2:                
                    if (RareItemsCost.ID != CurrencyID.Undefined)
                        return new CurrencyAmount(RareItemsCost.ID, RareItemsCost.Value * itemsToBuy.Value);
                    break;
                case CurrencyID.Dumb3:
                case CurrencyID.Spring3:
                case CurrencyID.Wing3:
                    if (LegendaryItemsCost.ID != CurrencyID.Undefined)
                        return new CurrencyAmount(LegendaryItemsCost.ID, LegendaryItemsCost.Value * itemsToBuy.Value);
                    break;
                case CurrencyID.BrfCsBasic:
                    return BasicBrfCsCost;

                case CurrencyID.BrfCsRare:
                    return RareBrfCsCost;

                case CurrencyID.BrfCsLegendary:
                    return LegendaryBrfCsCost;
            }

            return null;
        }

        private void OnVideoClicked()
        {
            Singleton<GAWrapper>.Instance.LogSingleOfferClicked(CurrencyUtils.IDToSaveID(OfferSetup.Offer.ID), "Video", 1);

            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);

            // Clicking when no video is ready only logs and plays the sound.
            if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
            {
                Singleton<AAdsManager>.Instance.ShowRewardedVideoIfReady(SinglelOfferVideoID);
            }
        }

        /// <summary>
        /// Rebuilds the video label from the current offer each time the ad manager reports a
        /// change in availability.
        /// </summary>
        private void OnVideoLoaded(bool available)
        {
            UpdateVideoButton();
        }

        private void UpdateVideoButton()
        {
            // With a limit of 3, an offer of 5 shows 3 items on the video button; an offer of 3 or
            // fewer hides that label, and one video then grants the whole offer.
            if (OfferSetup.Offer.Value > MaxItemsForVideoAd)
            {
                VideoButtonDisplay.SetCurrency(new CurrencyAmount(OfferSetup.Offer.ID, MaxItemsForVideoAd));
                VideoButtonDisplay.gameObject.SetActive(true);
            }
            else
            {
                VideoButtonDisplay.gameObject.SetActive(false);
            }
        }

        private void OnVideoCompleted(string locationID, bool completed)
        {
            if (locationID == SinglelOfferVideoID)
            {
                if (completed)
                {
                    // The label joins the count and the abbreviation, so 5 items with abbreviation
                    // "a3" log as "5a3".
                    Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.SingleOffer,
                        OfferSetup.Offer.Value + GetOfferAbbreviation(CurrencyUtils.IDToSaveID(OfferSetup.Offer.ID)));

                    if (OfferSetup.Offer.Value > MaxItemsForVideoAd)
                    {
                        Currency.Instance.AddCurrency(new CurrencyAmount(OfferSetup.Offer.ID, MaxItemsForVideoAd));
                        Currency.Instance.Save();

                        // Example with a limit of 3: an offer of 5 grants 3, leaves 2, and the
                        // price is recomputed for 2; the next video grants those 2 and closes.
                        OfferSetup.Offer = new CurrencyAmount(
                            OfferSetup.Offer.ID, OfferSetup.Offer.Value - MaxItemsForVideoAd);

                        PrepareToOpenWindow(OfferSetup);
                    }
                    else
                    {
                        Currency.Instance.AddCurrency(OfferSetup.Offer);
                        Currency.Instance.Save();
                        CloseWindow();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a short tag from the first character plus the last one when that is a digit, so
        /// "ab3" gives "a3" and "abc" gives "a". The ID must be non-empty, since both ends are read
        /// by index.
        /// </summary>
        private string GetOfferAbbreviation(string currencyID)
        {
            char first = currencyID[0];
            char last = currencyID[currencyID.Length - 1];
            if (char.IsNumber(last))
            {
                return string.Format("{0}{1}", first, last);
            }
            return first.ToString();
        } 

        private void OnCloseClicked()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false);
            CloseWindow();

            // BrfCs offers lead on to the rewards screen after closing; other offers only close
            // the window.
            if (OfferSetup != null && (OfferSetup.Offer.ID == CurrencyID.BrfCsBasic || OfferSetup.Offer.ID == CurrencyID.BrfCsRare ||
                OfferSetup.Offer.ID == CurrencyID.BrfCsLegendary))
            {
                // move to rewards
                ScreenMgr.ChangeScreen(ScreenIDs.REWARDS_SCREEN);
            }
        }
    }
}
