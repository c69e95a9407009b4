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
	public abstract class ABoolRequirement : ARequirement
	{
		public BoolActivationRule ActivationRule;

		public ABoolRequirement(BoolActivationRule activationRule)
		{
			ActivationRule = activationRule;
			_unlocked = false;
		}

		public abstract bool SourceValue { get; }

		/// <summary>
		/// Only ever 0 or 1; there is no partial progress.
		/// </summary>
		public override float GetUnlockedRatio()
		{
			if (_unlocked)
			{
				return 1f;
			}

			return 0;
		}

		/// <summary>
		/// Latches: once the rule passes, _unlocked stays true even if SourceValue changes later.
		/// An undefined rule throws.
		/// </summary>
		public override bool CheckUnlocked(bool deepCheck = false)
		{
			if (_unlocked)
				return _unlocked;

			switch (ActivationRule)
			{
				case BoolActivationRule.IsTrue:
					if (SourceValue)
					{
						_unlocked = true;
					}
					break;
				case BoolActivationRule.IsFalse:
					if (!SourceValue)
					{
						_unlocked = true;
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			return _unlocked;
		}
	}
}
