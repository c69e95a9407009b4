using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.View.Window;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Offers
{
	/// <summary>
	/// Banner of the running special offer in the shop's Offers section; its button opens the
	/// special offer window, where the pack is bought.
	/// </summary>
	public class ShopSpecialOfferDisplay : MonoBehaviour
	{
		#region Fields

		public OfferItem Item1;
		public OfferItem Item2;
		public Text PercentualDiscount;
		public Button OpenOfferButton;

		private RewardPack _rewardPack;

		#endregion

		#region Unity callbacks

		private void OnEnable()
		{
			if (OpenOfferButton != null)
			{
				OpenOfferButton.onClick.AddListener(OnOpenOfferClick);
			}
		}

		private void OnDisable()
		{
			if (OpenOfferButton != null)
			{
				OpenOfferButton.onClick.RemoveListener(OnOpenOfferClick);
			}
		}

		#endregion

		#region Interface

		/// <summary>
		/// Shows the pack's first two rewards and its discount; a null pack leaves the banner as it
		/// was.
		/// </summary>
		public void SetReward(RewardPack rewardPack)
		{
			_rewardPack = rewardPack;

			if (_rewardPack == null)
				return;

			if (Item1 != null && _rewardPack.Rewards[0] != null)
			{
				Item1.InitializeItem(_rewardPack.Rewards[0]);
			}

			if (Item2 != null && _rewardPack.Rewards[1] != null)
			{
				Item2.InitializeItem(_rewardPack.Rewards[1]);
			}

			if (PercentualDiscount != null)
			{
				PercentualDiscount.text = "-" + _rewardPack.PercentDiscount + "%";
			}
		}

		#endregion

		#region Private

		private void OnOpenOfferClick()
		{
			if (_rewardPack != null)
			{
				Singleton<WindowManager>.Instance.OpenWindow(WindowID.SpecialOfferWindow,
					WindowManager.GetParentWindowDetail(gameObject), _rewardPack);
			}
		}

		#endregion
	}
}
