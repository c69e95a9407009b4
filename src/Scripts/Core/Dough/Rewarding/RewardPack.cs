using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Data.Offers;
using UnityEngine;

namespace Assets.Scripts.Core.Dough.Rewarding
{
	/// <summary>
	/// A special offer or starter pack: the rewards it sells, its discount, how long it runs and
	/// when the OfferManager may show it. The ID is also the store product ID.
	/// </summary>
	[CreateAssetMenu(fileName = "RewardPack", menuName = "DorlaVia/RewardPack")]
	public class RewardPack : ScriptableObject
	{
		public enum RewardPackType
		{
			SpecialOffer,
			StarterPack
		}

		#region Fields

		public string ID;
		public RewardPackType Type;

		[Header("Content")]
		public Reward[] Rewards;
		public int PercentDiscount;
		public ScreenID AfterPurchaseReturn;

		[Header("Appearance")]
		public int HourDuration;
		public int ShowAfterMatchesPlayed;
		public OfferCondition[] LevelConditions;
		public OfferCondition[] OtherConditions;

		#endregion
	}
}
