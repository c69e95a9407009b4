using System;

namespace Assets.Scripts.Core.Unlockables.Requirements
{
	/// <summary>
	/// Every requirement class should check deeply if the requirement has been unlocked by the
	///  argument deepCheck.
	/// The first step is to check if the requirement has already been unlocked, afterwards 
	///	 the check tells the truth
	/// </summary>
	[Serializable]
	public abstract class AIntRequirement : ARequirement
	{
		public int StartVal;
		public int ActivationVal;

		public NumberActivationRule ActivationRule;

		protected AIntRequirement(NumberActivationRule activationRule, int activationVal = 0, int startVal = 0)
		{
			ActivationRule = activationRule;
			StartVal = startVal;
			ActivationVal = activationVal;
			_unlocked = false;
		}

		public abstract int SourceValue { get; }
		/// <summary>
		/// Progress is measured from StartVal, e.g. SourceValue 12 with StartVal 5 gives 7.
		/// </summary>
		public int CurrentValue
		{
			get { return SourceValue - StartVal; }
		}

		public override float GetUnlockedRatio()
		{
			if (_unlocked)
			{
				return 1f;
			}

			// The cast makes this float division; integer division would give 0 until the goal is
			// reached. For example, 7 of 10 gives 0.7. With ActivationVal 0 the result is infinity
			// or NaN.
			float res = (float)CurrentValue / ActivationVal;

			if (res > 1)
				res = 1;
			if (res < 0)
				res = 0;

			return res;
		}

		/// <summary>
		/// Latches once the rule passes, so later drops in SourceValue do not relock it.
		/// </summary>
		public override bool CheckUnlocked(bool deepCheck = false)
		{
			if (_unlocked)
				return _unlocked;

			int activVal = ActivationVal;
			switch (ActivationRule)
			{
				case NumberActivationRule.EqualsTo:
					if (CurrentValue == activVal)
						_unlocked = true;
					break;
				case NumberActivationRule.GreaterThan:
					if (CurrentValue > activVal)
						_unlocked = true;
					break;
				case NumberActivationRule.LessThan:
					if (CurrentValue < activVal)
						_unlocked = true;
					break;
				case NumberActivationRule.GreaterOrEqualsTo:
					if (CurrentValue >= activVal)
						_unlocked = true;
					break;
				case NumberActivationRule.LessOrEqualsTo:
					if (CurrentValue <= activVal)
						_unlocked = true;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			return _unlocked;
		}
	}
}
