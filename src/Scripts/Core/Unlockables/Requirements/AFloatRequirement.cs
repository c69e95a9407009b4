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
	public abstract class AFloatRequirement : ARequirement
	{
		public float StartVal;
		public float ActivationVal;

		public NumberActivationRule ActivationRule;

		protected AFloatRequirement(NumberActivationRule activationRule, float activationVal = 0f, float startVal = 0f)
		{
			ActivationRule = activationRule;
			StartVal = startVal;
			ActivationVal = activationVal;
			_unlocked = false;
		}

		public abstract float SourceValue { get; }

		/// <summary>
		/// Progress is measured from StartVal, e.g. SourceValue 130 with StartVal 100 gives 30.
		/// </summary>
		public float CurrentValue
		{
			get { return SourceValue - StartVal; }
		}

		public override float GetUnlockedRatio()
		{
			if (_unlocked)
			{
				return 1f;
			}

			// Clamped to 0..1, e.g. 30 of 40 gives 0.75. With ActivationVal 0, a positive value
			// gives infinity, which clamps to 1, but 0/0 gives NaN, which passes both clamps
			// unchanged.
			float res = CurrentValue / ActivationVal;

			if (res > 1)
				res = 1;
			if (res < 0)
				res = 0;

			return res;
		}

		/// <summary>
		/// Latches once the rule passes. EqualsTo needs exact float equality.
		/// </summary>
		public override bool CheckUnlocked(bool deepCheck = false)
		{
			if (_unlocked)
				return _unlocked;

			float activVal = ActivationVal;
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
