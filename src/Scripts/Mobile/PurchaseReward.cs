/*
 * Grants a fixed currency reward after a real-money purchase completes. Each purchase is logged to
 * analytics by its product id, plays the coin sound effect and, if configured, an animation.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Data;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Mobile
{
	public class PurchaseReward : MonoBehaviour
    {
        public CurrencyAmount Reward;
        public OneShotAnimInstantiator AnimAfterPurchase;

        public void OnPurchaseComplete(Product product)
        {
            Singleton<GAWrapper>.Instance.LogRealMoneyPurchase(product.definition.id);
            Currency.Instance.AddCurrency(Reward);
            // The animation is optional; with no instantiator assigned, only currency, logging and
            // sound apply.
            if (AnimAfterPurchase != null)
            {
                AnimAfterPurchase.CreateOneShotAnim();
            }
            SoundManager.PlaySFX(SoundModel.Instance.Coins);
        }

        /// <summary>
        /// Same steps as OnPurchaseComplete, but it takes the item id as a plain string instead of
        /// a Unity IAP Product.
        /// </summary>
        public void OnPurchaseCompleteWebGL(string itemId)
        {
            Singleton<GAWrapper>.Instance.LogRealMoneyPurchase(itemId);
            Currency.Instance.AddCurrency(Reward);
            if (AnimAfterPurchase != null)
            {
                AnimAfterPurchase.CreateOneShotAnim();
            }
            SoundManager.PlaySFX(SoundModel.Instance.Coins);
        }
    }
}
