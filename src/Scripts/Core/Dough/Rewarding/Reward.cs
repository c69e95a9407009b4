using UnityEngine;

namespace Assets.Scripts.Core.Dough.Rewarding
{
	/// <summary>
	/// generic container that can holds rewards, currently only supports the Currency reward type.
	/// </summary>
	[System.Serializable]
	public class Reward
	{
		#region Constructors

		/// <summary>
		/// Creates the Reward base instance.
		/// </summary>
		public Reward()
		{
			// Starts as Undefined, so GetCurrencyAmount returns null until a currency setter runs.
			RewardType = Assets.Scripts.Core.Dough.Rewarding.RewardType.ID.Undefined;
		}

		/// <summary>
		/// Creates an instance that holds a currency reward for the specified amount.
		/// </summary>
		/// <param name="currencyID">The ID of the currency to be contained.</param>
		/// <param name="amount">The amount to set for this reward.</param>
		public Reward(CurrencyID currencyID, int amount)
		{
			SetCurrencyReward(currencyID, amount);
		}

		/// <summary>
		/// Creates an instance that holds a currency reward for the specified CurrencyAmount object.
		/// </summary>
		/// <param name="currencyAmount">Instance to be contained as a reward object in this instance.</param>
		public Reward(CurrencyAmount currencyAmount)
		{
			SetCurrencyReward(currencyAmount);
		}

		#endregion Constructors

		#region Reward type check shortcut properties

		public bool IsCurrencyReward
		{
			get { return RewardType == Assets.Scripts.Core.Dough.Rewarding.RewardType.ID.Currency; }
		}


		/// <summary>
		/// No method here sets the Card type; it only appears if RewardType is assigned directly.
		/// </summary>
		public bool IsCardReward
		{
			get { return RewardType == Assets.Scripts.Core.Dough.Rewarding.RewardType.ID.Card; }
		}

		public bool IsUndefined
		{
			get { return RewardType == Assets.Scripts.Core.Dough.Rewarding.RewardType.ID.Undefined; }
		}

		#endregion Reward type check shortcut properties

		#region Setters
		/// <summary>
		/// Sets the reward instance as being a currency reward with the specified amount.
		/// </summary>
		/// <param name="currencyID">The ID of the currency to be contained.</param>
		/// <param name="amount">The amount to set for this reward.</param>
		public void SetCurrencyReward(CurrencyID currencyID, int amount)
		{
			RewardType = Assets.Scripts.Core.Dough.Rewarding.RewardType.ID.Currency;
			CurrencyAmount = CurrencyAmount.GetNew(currencyID, amount);
		}

		/// <summary>
		/// Sets the reward instance as being a currency reward with the specified instance.
		/// </summary>
		/// <param name="currencyAmount">Instance to be contained as a reward object in this instance.</param>
		public void SetCurrencyReward(CurrencyAmount currencyAmount)
		{
			RewardType = Assets.Scripts.Core.Dough.Rewarding.RewardType.ID.Currency;
			// Stores the reference as given, so later changes to that object show here; a null
			// argument still marks this as a currency reward.
			CurrencyAmount = currencyAmount;
		}

		#endregion Setters

		#region Getters

		/// <summary>
		/// Gets this reward instance's currency amount reward object.
		/// </summary>
		/// <returns>this reward's CurrencyAmount instance.</returns>
		public CurrencyAmount GetCurrencyAmount()
		{
			// Only currency rewards expose their amount; any other type returns null even if the
			// public CurrencyAmount field is filled, so callers must null-check.
			if (RewardType != Assets.Scripts.Core.Dough.Rewarding.RewardType.ID.Currency)
				return null;

			return CurrencyAmount;
		}
		#endregion Getters

		#region Static Helpers
		/// <summary>
		/// Gets a new currency reward instance for the specifed currencyID and amount.
		/// </summary>
		/// <param name="currencyID">The ID of the currency to be contained.</param>
		/// <param name="amount">The amount to set for this reward.</param>
		public static Reward GetCurrencyReward(CurrencyID currencyID, int amount)
		{
			return new Reward(currencyID, amount);
		}

		/// <summary>
		/// Gets a new currency reward instance for the specifed CurrencyAmount instance.
		/// </summary>
		/// <param name="currencyAmount">Instance to be contained as a reward object in the return Reward instance.</param>
		public static Reward GetCurrencyReward(CurrencyAmount currencyAmount)
		{
			return new Reward(currencyAmount);
		}

		#endregion Static Helpers
		/// <summary>
		/// Public fields bypass the setters, so writing RewardType or CurrencyAmount directly can
		/// leave them disagreeing.
		/// </summary>
		public RewardType.ID RewardType;
		public Sprite RewardSprite;

		public Color BackgroundColor;
		public CurrencyAmount CurrencyAmount;
	}
}
