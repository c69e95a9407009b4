/*
 * Records a real-money product purchase as a coin multiplier. CoinsMultiplyPurchaseComplete takes
 * the Unity IAP Product, logs its id, stores MultiplyBy in the saved application data, swaps the
 * regular button for the bought one, dispatches a shared static signal and plays a coin sound.
 * OnEnable repeats the button swap when the stored multiplier already equals MultiplyBy, so a
 * reopened screen shows the bought state. When HideAfterPurchase is set, a coroutine waits for the
 * one-shot animation's length, or one second, before it may show NewOffer and hide this object.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;
using System.Collections;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Mobile
{
    public class CoinMultiplierPurchaser : MonoBehaviour
    {
        public int MultiplyBy = 2;
        public bool ShowNewOfferAfterPurchase;
        public bool HideAfterPurchase;

        public GameObject NewOffer;

        [Space(5)] public OneShotAnimInstantiator AnimAfterPurchase;
        
        public Button RegularButton;
        public Button ButtonBought;
        
        /// <summary>
        /// Created lazily on first access and shared by all instances, so listeners can subscribe
        /// before any purchaser exists.
        /// </summary>
        private static Signal _coinMultiplierBought;
        public static Signal CoinMultiplierBought
        {
            get { return _coinMultiplierBought ?? (_coinMultiplierBought = new Signal()); }
        }
        
        private void OnEnable()
        {
            // Checks exact equality, so a stored multiplier of 3 with MultiplyBy 2 leaves the
            // regular button showing.
            if (GlobalData.ApplicationData.CoinsMultiplier == MultiplyBy)
            {
                if (RegularButton != null)
                {
                    RegularButton.gameObject.SetActive(false);
                }

                if (ButtonBought != null)
                {
                    ButtonBought.gameObject.SetActive(true);
                }
            }
        }
        
        public void CoinsMultiplyPurchaseComplete(Product product)
        {
            Singleton<GAWrapper>.Instance.LogRealMoneyPurchase(product.definition.id);
            
            GlobalData.ApplicationData.CoinsMultiplier = MultiplyBy;
            // Saved at once, so a later OnEnable reads the new multiplier and shows the bought
            // button.
            GlobalData.ApplicationDS.Save();

            if (AnimAfterPurchase != null)
            {
                AnimAfterPurchase.CreateOneShotAnim();
            }

            if (RegularButton != null)
            {
                RegularButton.gameObject.SetActive(false);
            }

            if (ButtonBought != null)
            {
                ButtonBought.gameObject.SetActive(true);
            }
            
            CoinMultiplierBought.Dispatch();
            SoundManager.PlaySFX(SoundModel.Instance.Coins);

            if (HideAfterPurchase)
            {
                StartCoroutine(AfterPurchase());
            }
        }

        private IEnumerator AfterPurchase()
        {
            var waitTime = AnimAfterPurchase != null
                ? AnimAfterPurchase.GetAnimationLength()
                : 1f;

            // Uses realtime, so the wait still ends while Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(waitTime);

            // With HideAfterPurchase set but ShowNewOfferAfterPurchase off or NewOffer unassigned,
            // this object stays visible after the wait.
            if (ShowNewOfferAfterPurchase && NewOffer != null)
            {
                NewOffer.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }
}
