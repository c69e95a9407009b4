using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.Dough.View;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Offers
{
	/// <summary>
	/// One item of an offer: shows a reward and keeps what it holds for the purchase.
	/// </summary>
	public class OfferItem : MonoBehaviour
	{
		#region Fields

		public Image ItemImage;
		public CurrencyDisplay CurrencyDisplay;

		#endregion

		#region Properties

		public RewardType.ID ItemRewardType { get; private set; }

		/// <summary>
		/// The currency amount of a currency reward, null for any other kind.
		/// </summary>
		public CurrencyAmount Currency { get; private set; }

		#endregion

		#region Interface

		public void InitializeItem(Reward reward)
		{
			ItemRewardType = reward.RewardType;
			Currency = reward.GetCurrencyAmount();

			if (ItemImage != null && reward.RewardSprite != null)
			{
				ItemImage.sprite = reward.RewardSprite;
			}

			if (CurrencyDisplay != null && Currency != null)
			{
				CurrencyDisplay.SetCurrency(Currency);
			}
		}

		#endregion
	}
}
